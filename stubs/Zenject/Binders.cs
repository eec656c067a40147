// Stand-in for Zenject (Extenject): the fluent binding statements (Bind, BindInterfacesAndSelfTo,
// BindFactory) and what each one records.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    internal enum BindScope { Unset, Transient, Cached, Single }

    internal enum BindSource { New, Instance, Method, Resolve, Factory }

    /// <summary>What one binding statement says, and the instance it has produced when it caches one.</summary>
    internal sealed class BindInfo
    {
        public BindInfo(DiContainer container, Type[] contracts, Type concreteType)
        {
            Container = container;
            Contracts = contracts;
            ConcreteType = concreteType;
        }

        public DiContainer Container { get; }
        public Type[] Contracts;
        public Type ConcreteType;
        public object Id;
        public BindScope Scope;
        public BindSource Source;
        public object Instance;
        public Func<InjectContext, object> Method;
        public Type FactoryType;
        public Func<object, object> FactoryCreate;
        public object FactoryInstance;
        public object[] Arguments;
        public bool NonLazy;
        public bool IfNotBound;

        /// <summary>When set, the binding serves only the requests it accepts.</summary>
        public Func<InjectContext, bool> Condition;
        public Action<InjectContext, object> OnInstantiated;

        /// <summary>Runs on a new instance right after its constructor, before member injection.</summary>
        public Action<object> OnConstructed;

        public bool HasValue;
        public object Value;

        /// <summary>Whether every contract of this binding gets the same instance each time.</summary>
        public bool Caches => Source == BindSource.Instance || Scope == BindScope.Single || Scope == BindScope.Cached;
    }

    /// <summary>
    /// A binding statement for one or more contracts: where instances come from (To, From...), how
    /// many there are (AsSingle, AsCached, AsTransient) and when they are made (NonLazy).
    /// </summary>
    public class ConcreteBinder<TContract>
    {
        internal ConcreteBinder(BindInfo info)
        {
            Info = info;
        }

        internal BindInfo Info { get; }

        /// <summary>Builds this type instead of the contract type.</summary>
        public ConcreteBinder<TContract> To<TConcrete>() where TConcrete : TContract
        {
            Info.ConcreteType = typeof(TConcrete);
            return this;
        }

        public ConcreteBinder<TContract> WithId(object id)
        {
            Info.Id = id;
            return this;
        }

        public ConcreteBinder<TContract> FromInstance(TContract instance)
        {
            if (instance == null) throw new ZenjectException($"Null instance given to FromInstance for '{TypeName.Of(Info.ConcreteType)}'.");
            Info.Source = BindSource.Instance;
            Info.Instance = instance;
            return this;
        }

        public ConcreteBinder<TContract> FromMethod(Func<InjectContext, TContract> method)
        {
            Info.Source = BindSource.Method;
            Info.Method = context => method(context);
            return this;
        }

        /// <summary>Gets instances from a factory that the container builds once for this binding.</summary>
        public ConcreteBinder<TContract> FromFactory<TFactory>() where TFactory : IFactory<TContract>
        {
            Info.Source = BindSource.Factory;
            Info.FactoryType = typeof(TFactory);
            Info.FactoryCreate = factory => ((TFactory)factory).Create();
            return this;
        }

        public ConcreteBinder<TContract> AsSingle() => SetScope(BindScope.Single);

        public ConcreteBinder<TContract> AsCached() => SetScope(BindScope.Cached);

        public ConcreteBinder<TContract> AsTransient() => SetScope(BindScope.Transient);

        /// <summary>Makes the instance when the context installs instead of on first use.</summary>
        public ConcreteBinder<TContract> NonLazy()
        {
            Info.NonLazy = true;
            return this;
        }

        /// <summary>Skips the contracts that already have a binding (with the same id) in this container.</summary>
        public ConcreteBinder<TContract> IfNotBound()
        {
            Info.IfNotBound = true;
            return this;
        }

        /// <summary>Serves only the objects of these types (or derived ones) being injected.</summary>
        public ConcreteBinder<TContract> WhenInjectedInto(params Type[] targets)
        {
            Info.Condition = context => context.ObjectType != null && targets.Any(t => t.IsAssignableFrom(context.ObjectType));
            return this;
        }

        /// <summary>Called with each new instance once it is built and injected.</summary>
        public ConcreteBinder<TContract> OnInstantiated(Action<InjectContext, object> callback)
        {
            Info.OnInstantiated += callback;
            return this;
        }

        public ConcreteBinder<TContract> OnInstantiated<T>(Action<InjectContext, T> callback)
            => OnInstantiated((context, instance) => callback(context, (T)instance));

        private ConcreteBinder<TContract> SetScope(BindScope scope)
        {
            Info.Scope = scope;
            return this;
        }
    }

    /// <summary>
    /// A BindFactory statement: binds the factory class, whose Create builds the value through the
    /// container (extra arguments matched by type), or through the custom IFactory named with
    /// FromFactory, which the container builds once.
    /// </summary>
    public abstract class FactoryBinderBase
    {
        private readonly Type m_valueType;
        private Type m_customType;
        private Func<object, object[], object> m_customCreate;
        private object m_custom;
        private UnityEngine.Object m_prefab;

        internal FactoryBinderBase(BindInfo info, Type valueType)
        {
            Info = info;
            m_valueType = valueType;
            info.Scope = BindScope.Cached;
            info.OnConstructed = factory => ((PlaceholderFactoryBase)factory).Setup(Create);
        }

        internal BindInfo Info { get; }

        /// <summary>Each Create instantiates the prefab, injected, and returns its value component.</summary>
        public FactoryBinderBase FromComponentInNewPrefab(UnityEngine.Object prefab)
        {
            m_prefab = prefab;
            return this;
        }

        internal FactoryBinderBase UseCustom(Type customType, Func<object, object[], object> create)
        {
            m_customType = customType;
            m_customCreate = create;
            m_custom = null;
            return this;
        }

        private object Create(List<TypedArg> args)
        {
            if (m_prefab != null) return Info.Container.InstantiatePrefabCore(m_prefab, null, m_valueType, args);
            if (m_customType == null) return Info.Container.InstantiateCore(m_valueType, args, null, null);
            if (m_custom == null) m_custom = Info.Container.Instantiate(m_customType);
            return m_customCreate(m_custom, args.Select(a => a.Value).ToArray());
        }
    }

    public sealed class FactoryBinder<TValue, TFactory> : FactoryBinderBase
    {
        internal FactoryBinder(BindInfo info) : base(info, typeof(TValue))
        {
        }

        public FactoryBinderBase FromFactory<TCustom>() where TCustom : IFactory<TValue>
            => UseCustom(typeof(TCustom), (f, a) => ((TCustom)f).Create());
    }

    public sealed class FactoryBinder<TParam1, TValue, TFactory> : FactoryBinderBase
    {
        internal FactoryBinder(BindInfo info) : base(info, typeof(TValue))
        {
        }

        public FactoryBinderBase FromFactory<TCustom>() where TCustom : IFactory<TParam1, TValue>
            => UseCustom(typeof(TCustom), (f, a) => ((TCustom)f).Create((TParam1)a[0]));
    }

    public sealed class FactoryBinder<TParam1, TParam2, TValue, TFactory> : FactoryBinderBase
    {
        internal FactoryBinder(BindInfo info) : base(info, typeof(TValue))
        {
        }

        public FactoryBinderBase FromFactory<TCustom>() where TCustom : IFactory<TParam1, TParam2, TValue>
            => UseCustom(typeof(TCustom), (f, a) => ((TCustom)f).Create((TParam1)a[0], (TParam2)a[1]));
    }

    public sealed class FactoryBinder<TParam1, TParam2, TParam3, TValue, TFactory> : FactoryBinderBase
    {
        internal FactoryBinder(BindInfo info) : base(info, typeof(TValue))
        {
        }

        public FactoryBinderBase FromFactory<TCustom>() where TCustom : IFactory<TParam1, TParam2, TParam3, TValue>
            => UseCustom(typeof(TCustom), (f, a) => ((TCustom)f).Create((TParam1)a[0], (TParam2)a[1], (TParam3)a[2]));
    }

    public sealed class FactoryBinder<TParam1, TParam2, TParam3, TParam4, TValue, TFactory> : FactoryBinderBase
    {
        internal FactoryBinder(BindInfo info) : base(info, typeof(TValue))
        {
        }

        public FactoryBinderBase FromFactory<TCustom>() where TCustom : IFactory<TParam1, TParam2, TParam3, TParam4, TValue>
            => UseCustom(typeof(TCustom), (f, a) => ((TCustom)f).Create((TParam1)a[0], (TParam2)a[1], (TParam3)a[2], (TParam4)a[3]));
    }
}
