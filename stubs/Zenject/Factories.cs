// Stand-in for Zenject (Extenject): factory interfaces, the PlaceholderFactory classes that
// BindFactory wires to the container, and PrefabFactory.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public interface IFactory
    {
    }

    public interface IFactory<TValue> : IFactory
    {
        TValue Create();
    }

    public interface IFactory<TParam1, TValue> : IFactory
    {
        TValue Create(TParam1 param1);
    }

    public interface IFactory<TParam1, TParam2, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2);
    }

    public interface IFactory<TParam1, TParam2, TParam3, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2, TParam3 param3);
    }

    public interface IFactory<TParam1, TParam2, TParam3, TParam4, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4);
    }

    /// <summary>
    /// Base of the factories bound with BindFactory; the binding sets how values are made when the
    /// container builds the factory.
    /// </summary>
    public abstract class PlaceholderFactoryBase : IFactory
    {
        [NonSerialized] private Func<List<TypedArg>, object> m_create;

        internal void Setup(Func<List<TypedArg>, object> create) => m_create = create;

        private protected object CreateInternal(List<TypedArg> args)
        {
            if (m_create == null)
            {
                throw new ZenjectException($"Factory '{TypeName.Of(GetType())}' was not made by a container from a BindFactory binding.");
            }
            return m_create(args);
        }
    }

    public class PlaceholderFactory<TValue> : PlaceholderFactoryBase, IFactory<TValue>
    {
        public virtual TValue Create() => (TValue)CreateInternal(new List<TypedArg>());
    }

    public class PlaceholderFactory<TParam1, TValue> : PlaceholderFactoryBase, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param1)
            => (TValue)CreateInternal(new List<TypedArg> { new TypedArg(typeof(TParam1), param1) });
    }

    public class PlaceholderFactory<TParam1, TParam2, TValue> : PlaceholderFactoryBase, IFactory<TParam1, TParam2, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2)
            => (TValue)CreateInternal(new List<TypedArg> { new TypedArg(typeof(TParam1), param1), new TypedArg(typeof(TParam2), param2) });
    }

    public class PlaceholderFactory<TParam1, TParam2, TParam3, TValue> : PlaceholderFactoryBase, IFactory<TParam1, TParam2, TParam3, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3)
            => (TValue)CreateInternal(new List<TypedArg>
            {
                new TypedArg(typeof(TParam1), param1), new TypedArg(typeof(TParam2), param2), new TypedArg(typeof(TParam3), param3),
            });
    }

    public class PlaceholderFactory<TParam1, TParam2, TParam3, TParam4, TValue> : PlaceholderFactoryBase, IFactory<TParam1, TParam2, TParam3, TParam4, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4)
            => (TValue)CreateInternal(new List<TypedArg>
            {
                new TypedArg(typeof(TParam1), param1), new TypedArg(typeof(TParam2), param2),
                new TypedArg(typeof(TParam3), param3), new TypedArg(typeof(TParam4), param4),
            });
    }

    /// <summary>Instantiates the given prefab through the container and returns its TValue component.</summary>
    public class PrefabFactory<TValue> : IFactory<UnityEngine.Object, TValue>
    {
        [Inject] private DiContainer m_container;

        /// <summary>
        /// Real Zenject's PrefabFactory also has a Create overload that takes a resource path; this
        /// stub only accepts a prefab object.
        /// </summary>
        public virtual TValue Create(UnityEngine.Object prefab)
            => (TValue)(object)m_container.InstantiatePrefabCore(prefab, null, typeof(TValue), new List<TypedArg>());
    }

    /// <summary>
    /// Instantiates the given prefab through the container, passing the three arguments to the
    /// TValue component it returns.
    /// </summary>
    public class PrefabFactory<TParam1, TParam2, TParam3, TValue> : IFactory<UnityEngine.Object, TParam1, TParam2, TParam3, TValue>
    {
        [Inject] private DiContainer m_container;

        public virtual TValue Create(UnityEngine.Object prefab, TParam1 param1, TParam2 param2, TParam3 param3)
        {
            var args = new List<TypedArg>
            {
                new TypedArg(typeof(TParam1), param1), new TypedArg(typeof(TParam2), param2), new TypedArg(typeof(TParam3), param3),
            };
            return (TValue)(object)m_container.InstantiatePrefabCore(prefab, null, typeof(TValue), args);
        }
    }
}
