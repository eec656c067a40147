// Stand-in for Zenject (Extenject): DiContainer, the container that keeps bindings, resolves
// contracts (falling back to its parents), builds objects with constructor and [Inject] member
// injection, and instantiates prefabs with their scripts injected before Awake.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Keeps each container's bindings and registers a binding statement only at the next call into
    /// the container, resolves a contract from its own bindings or else from the nearest parent
    /// that has some, and builds objects by their constructor and then by [Inject] fields,
    /// properties and methods, base classes first. A per-thread stack of the types under
    /// construction, together with a depth limit, stops cycles. A static weak table marks every
    /// injected object, so scene contexts and InjectOnce skip it. In this stub, start-up
    /// (ResolveRoots) and disposal run on the container itself rather than through separate manager
    /// services as in Zenject.
    /// </summary>
    public class DiContainer
    {
        private const int MaxDepth = 200;

        /// <summary>Objects that some container has injected, so that a scene context does not inject them again.</summary>
        private static readonly ConditionalWeakTable<object, object> s_injected = new ConditionalWeakTable<object, object>();

        [ThreadStatic] private static List<Type> s_constructing;
        [ThreadStatic] private static int s_depth;

        private readonly DiContainer[] m_parents;
        private readonly List<BindInfo> m_pending = new List<BindInfo>();
        private readonly List<BindInfo> m_bindings = new List<BindInfo>();
        private readonly Dictionary<Type, List<BindInfo>> m_byContract = new Dictionary<Type, List<BindInfo>>();
        private readonly Dictionary<Type, object> m_singletons = new Dictionary<Type, object>();
        private readonly HashSet<object> m_initialized = new HashSet<object>(ReferenceEqualityComparer.Instance);

        public DiContainer() : this(Enumerable.Empty<DiContainer>())
        {
        }

        public DiContainer(DiContainer parent) : this(new[] { parent })
        {
        }

        public DiContainer(IEnumerable<DiContainer> parents)
        {
            m_parents = parents.Where(p => p != null).Distinct().ToArray();
        }

        /// <summary>The instances this container's bindings hold so far, in binding order (the host lists them).</summary>
        public IEnumerable<object> Instances
            => m_bindings.Where(b => b.HasValue).Select(b => b.Value).Distinct(ReferenceEqualityComparer.Instance).ToList();

        #region Binding

        public ConcreteBinder<TContract> Bind<TContract>()
            => new ConcreteBinder<TContract>(AddBinding(typeof(TContract), typeof(TContract)));

        public ConcreteBinder<object> Bind(Type type) => new ConcreteBinder<object>(AddBinding(type, type));

        /// <summary>Binds the type and every interface it implements, sharing one binding (so one instance when AsSingle).</summary>
        public ConcreteBinder<T> BindInterfacesAndSelfTo<T>()
            => new ConcreteBinder<T>(AddBinding(typeof(T), new[] { typeof(T) }.Concat(typeof(T).GetInterfaces()).ToArray()));

        public ConcreteBinder<object> BindInterfacesAndSelfTo(Type type)
            => new ConcreteBinder<object>(AddBinding(type, new[] { type }.Concat(type.GetInterfaces()).ToArray()));

        public ConcreteBinder<T> BindInterfacesTo<T>() => new ConcreteBinder<T>(AddBinding(typeof(T), typeof(T).GetInterfaces()));

        public FactoryBinder<TValue, TFactory> BindFactory<TValue, TFactory>()
            where TFactory : PlaceholderFactory<TValue>
            => new FactoryBinder<TValue, TFactory>(AddBinding(typeof(TFactory), typeof(TFactory)));

        public FactoryBinder<TParam1, TValue, TFactory> BindFactory<TParam1, TValue, TFactory>()
            where TFactory : PlaceholderFactory<TParam1, TValue>
            => new FactoryBinder<TParam1, TValue, TFactory>(AddBinding(typeof(TFactory), typeof(TFactory)));

        public FactoryBinder<TParam1, TParam2, TValue, TFactory> BindFactory<TParam1, TParam2, TValue, TFactory>()
            where TFactory : PlaceholderFactory<TParam1, TParam2, TValue>
            => new FactoryBinder<TParam1, TParam2, TValue, TFactory>(AddBinding(typeof(TFactory), typeof(TFactory)));

        public FactoryBinder<TParam1, TParam2, TParam3, TValue, TFactory> BindFactory<TParam1, TParam2, TParam3, TValue, TFactory>()
            where TFactory : PlaceholderFactory<TParam1, TParam2, TParam3, TValue>
            => new FactoryBinder<TParam1, TParam2, TParam3, TValue, TFactory>(AddBinding(typeof(TFactory), typeof(TFactory)));

        public FactoryBinder<TParam1, TParam2, TParam3, TParam4, TValue, TFactory> BindFactory<TParam1, TParam2, TParam3, TParam4, TValue, TFactory>()
            where TFactory : PlaceholderFactory<TParam1, TParam2, TParam3, TParam4, TValue>
            => new FactoryBinder<TParam1, TParam2, TParam3, TParam4, TValue, TFactory>(AddBinding(typeof(TFactory), typeof(TFactory)));

        private BindInfo AddBinding(Type concreteType, params Type[] contracts)
        {
            FlushBindings();
            var info = new BindInfo(this, contracts, concreteType);
            m_pending.Add(info);
            return info;
        }

        /// <summary>
        /// Registers the statements made so far. A statement is only complete once its fluent chain has
        /// run, so this happens at the next call into the container.
        /// </summary>
        private void FlushBindings()
        {
            if (m_pending.Count == 0) return;
            var pending = m_pending.ToList();
            m_pending.Clear();
            foreach (var info in pending)
            {
                info.Contracts = info.Contracts.Where(c => !info.IfNotBound || !Local(c, info.Id).Any()).ToArray();
                if (info.Contracts.Length == 0) continue;
                var produced = info.Source == BindSource.Instance ? info.Instance.GetType() : info.Source == BindSource.New ? info.ConcreteType : null;
                foreach (var contract in info.Contracts)
                {
                    if (produced != null && !contract.IsAssignableFrom(produced))
                    {
                        throw new ZenjectException($"Cannot bind '{TypeName.Of(contract)}' to '{TypeName.Of(produced)}': it does not derive from it.");
                    }
                    if (!m_byContract.TryGetValue(contract, out var list)) m_byContract[contract] = list = new List<BindInfo>();
                    list.Add(info);
                }
                m_bindings.Add(info);
            }
        }

        private IEnumerable<BindInfo> Local(Type contract, object id)
            => m_byContract.TryGetValue(contract, out var list) ? list.Where(b => Equals(b.Id, id)) : Enumerable.Empty<BindInfo>();

        /// <summary>
        /// The bindings of this container for the contract that serve the request, or else those of the
        /// nearest parents that have some; where several serve it, those with a condition win.
        /// </summary>
        private List<BindInfo> FindBindings(Type contract, object id, InjectContext context = null)
        {
            FlushBindings();
            var found = Local(contract, id).Where(b => b.Condition == null || context != null && b.Condition(context)).ToList();
            if (found.Count > 1 && found.Any(b => b.Condition != null)) found = found.Where(b => b.Condition != null).ToList();
            for (int i = 0; found.Count == 0 && i < m_parents.Length; i++) found = m_parents[i].FindBindings(contract, id, context);
            return found;
        }

        private IEnumerable<BindInfo> FindAllBindings(Type contract, object id)
        {
            FlushBindings();
            return Local(contract, id).ToList().Concat(m_parents.SelectMany(p => p.FindAllBindings(contract, id)));
        }

        public bool HasBinding<TContract>() => HasBinding(typeof(TContract));

        public bool HasBinding(Type contract) => contract == typeof(DiContainer) || FindBindings(contract, null).Count > 0;

        #endregion

        #region Resolving

        public TContract Resolve<TContract>() => (TContract)Resolve(typeof(TContract));

        public object Resolve(Type contract) => ResolveCore(new InjectContext(this, contract));

        public TContract ResolveId<TContract>(object id)
            => (TContract)ResolveCore(new InjectContext(this, typeof(TContract), id, false, null, null, null, null));

        /// <summary>The single instance for the contract, or default when nothing is bound.</summary>
        public TContract TryResolve<TContract>()
        {
            var value = ResolveCore(new InjectContext(this, typeof(TContract), null, true, null, null, null, null));
            return value == null ? default : (TContract)value;
        }

        /// <summary>One instance per binding of the contract, from this container and then its parents.</summary>
        public List<TContract> ResolveAll<TContract>()
        {
            var context = new InjectContext(this, typeof(TContract));
            return FindAllBindings(typeof(TContract), null).Select(b => (TContract)b.Container.Provide(b, context)).ToList();
        }

        private object ResolveCore(InjectContext context)
        {
            if (context.MemberType == typeof(DiContainer) && context.Identifier == null) return this;
            var bindings = FindBindings(context.MemberType, context.Identifier, context);
            if (bindings.Count == 0)
            {
                if (context.Optional) return null;
                var id = context.Identifier != null ? $" with ID '{context.Identifier}'" : "";
                var owner = context.ObjectType != null ? $" while building object with type '{TypeName.Of(context.ObjectType)}'" : "";
                throw new ZenjectException($"Unable to resolve '{TypeName.Of(context.MemberType)}'{id}{owner}.\n{context.ObjectGraph()}");
            }
            if (bindings.Count > 1)
            {
                throw new ZenjectException($"Found multiple matches when only one was expected for type '{TypeName.Of(context.MemberType)}'.\n{context.ObjectGraph()}");
            }
            if (++s_depth > MaxDepth)
            {
                s_depth = 0;
                throw new ZenjectException($"Object graph deeper than {MaxDepth} while resolving '{TypeName.Of(context.MemberType)}'; is there a circular dependency?");
            }
            try
            {
                return bindings[0].Container.Provide(bindings[0], context);
            }
            finally
            {
                s_depth = Math.Max(0, s_depth - 1);
            }
        }

        /// <summary>Gets an instance from one of this container's bindings, building or reusing it as its scope says.</summary>
        private object Provide(BindInfo info, InjectContext context)
        {
            if (info.HasValue) return info.Value;
            if (info.Scope == BindScope.Single && info.Source == BindSource.New && m_singletons.TryGetValue(info.ConcreteType, out var shared))
            {
                info.Value = shared;
                info.HasValue = true;
                return shared;
            }

            object value;
            try
            {
                switch (info.Source)
                {
                    case BindSource.Instance:
                        value = info.Instance;
                        info.Value = value;
                        info.HasValue = true;
                        InjectOnce(value);
                        break;
                    case BindSource.Method:
                        value = info.Method(context);
                        break;
                    case BindSource.Resolve:
                        value = ResolveCore(new InjectContext(this, info.ConcreteType, info.Id, false, context.ObjectType, context.ObjectInstance, context.MemberName, context.ParentContext));
                        break;
                    case BindSource.Factory:
                        if (info.FactoryInstance == null) info.FactoryInstance = InstantiateCore(info.FactoryType, new List<TypedArg>(), context, null);
                        value = info.FactoryCreate(info.FactoryInstance);
                        break;
                    default:
                        value = InstantiateCore(info.ConcreteType, TypedArg.From(info.Arguments), context, instance =>
                        {
                            info.OnConstructed?.Invoke(instance);
                            if (!info.Caches) return;
                            // Cached before member injection, so members that lead back here get this instance.
                            info.Value = instance;
                            info.HasValue = true;
                            if (info.Scope == BindScope.Single) m_singletons[info.ConcreteType] = instance;
                        });
                        break;
                }
            }
            catch
            {
                info.HasValue = false;
                info.Value = null;
                if (info.Scope == BindScope.Single && info.Source == BindSource.New) m_singletons.Remove(info.ConcreteType);
                throw;
            }
            if (info.Caches)
            {
                info.Value = value;
                info.HasValue = true;
            }
            info.OnInstantiated?.Invoke(context, value);
            return value;
        }

        /// <summary>
        /// Makes the NonLazy instances, injects the bound instances not yet injected, and initializes
        /// the IInitializable objects this container holds. A context calls this once it has installed.
        /// </summary>
        public void ResolveRoots()
        {
            FlushBindings();
            foreach (var info in m_bindings.Where(b => b.Source == BindSource.Instance).ToList()) Provide(info, new InjectContext(this, info.Contracts[0]));
            foreach (var info in m_bindings.Where(b => b.NonLazy).ToList()) Provide(info, new InjectContext(this, info.Contracts[0]));
            var initializables = new List<IInitializable>();
            // Beyond the bindings whose contracts include IInitializable, this loop also
            // initializes any instance a binding already holds that implements IInitializable,
            // even if it was never bound to that interface. Zenject initializes only objects bound
            // to the IInitializable contract, for example through BindInterfacesAndSelfTo.
            // m_initialized keeps a second ResolveRoots call from initializing the same object
            // twice.
            foreach (var info in m_bindings.ToList())
            {
                if (info.Contracts.Contains(typeof(IInitializable))) initializables.Add((IInitializable)Provide(info, new InjectContext(this, typeof(IInitializable))));
                else if (info.HasValue && info.Value is IInitializable initializable) initializables.Add(initializable);
            }
            foreach (var initializable in initializables)
            {
                if (m_initialized.Add(initializable)) initializable.Initialize();
            }
        }

        /// <summary>Disposes, last bound first, the instances made for this container's IDisposable bindings.</summary>
        internal void DisposeBindings()
        {
            var done = new HashSet<object>(ReferenceEqualityComparer.Instance);
            foreach (var info in Enumerable.Reverse(m_bindings.ToList()))
            {
                if (!info.HasValue || !info.Contracts.Contains(typeof(IDisposable)) || !(info.Value is IDisposable disposable) || !done.Add(disposable)) continue;
                try
                {
                    disposable.Dispose();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        #endregion

        #region Instantiating and injecting

        public T Instantiate<T>(params object[] extraArgs) => (T)Instantiate(typeof(T), extraArgs);

        public object Instantiate(Type concreteType, params object[] extraArgs)
            => InstantiateCore(concreteType, TypedArg.From(extraArgs), null, null);

        internal object InstantiateCore(Type type, List<TypedArg> args, InjectContext parent, Action<object> onConstructed)
        {
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                throw new ZenjectException($"Cannot instantiate '{TypeName.Of(type)}' with new: use InstantiateComponent or InstantiatePrefab.");
            }
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                throw new ZenjectException($"Cannot instantiate abstract or interface type '{TypeName.Of(type)}'.\n{(parent ?? new InjectContext(this, type)).ObjectGraph()}");
            }
            var typeInfo = InjectTypeInfo.Get(type);
            var constructing = s_constructing ?? (s_constructing = new List<Type>());
            if (constructing.Contains(type))
            {
                var cycle = string.Join(" -> ", constructing.Skip(constructing.IndexOf(type)).Append(type).Select(TypeName.Of));
                throw new ZenjectException($"Found circular dependency when creating type '{TypeName.Of(type)}': {cycle}");
            }
            constructing.Add(type);
            object instance;
            try
            {
                if (typeInfo.Constructor == null)
                {
                    instance = Activator.CreateInstance(type);
                }
                else
                {
                    var values = typeInfo.ConstructorParameters.Select(p => ResolveValue(p, args, type, null, parent, out var v) ? v : DefaultOf(p)).ToArray();
                    instance = Invoke(() => typeInfo.Constructor.Invoke(values));
                }
            }
            finally
            {
                constructing.RemoveAt(constructing.Count - 1);
            }
            onConstructed?.Invoke(instance);
            InjectMembers(instance, args, parent);
            CheckAllUsed(args, type);
            return instance;
        }

        /// <summary>Fills the [Inject] fields, properties and methods of an existing object.</summary>
        public void Inject(object injectable) => InjectMembers(injectable, new List<TypedArg>(), null);

        /// <summary>Injects every MonoBehaviour of the object and its children, inactive ones included.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in Behaviours(gameObject)) Inject(behaviour);
        }

        public T InstantiateComponent<T>(GameObject gameObject, params object[] extraArgs) where T : Component
        {
            var component = gameObject.AddComponent<T>();
            var args = TypedArg.From(extraArgs);
            InjectMembers(component, args, null);
            CheckAllUsed(args, typeof(T));
            return component;
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab) => InstantiatePrefab(prefab, null);

        public GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parent)
            => ((Component)InstantiatePrefabCore(prefab, parent, typeof(Transform), new List<TypedArg>())).gameObject;

        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab) => InstantiatePrefabForComponent<T>(prefab, null, null);

        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, Transform parent) => InstantiatePrefabForComponent<T>(prefab, parent, null);

        /// <summary>Instantiates the prefab, injects its scripts (the extra arguments go to the T component) and returns that component.</summary>
        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, Transform parent, IEnumerable<object> extraArgs)
            => (T)InstantiatePrefabCore(prefab, parent, typeof(T), TypedArg.From(extraArgs));

        /// <summary>
        /// Copies the prefab under an inactive holder so that no script wakes, moves the copy under its
        /// parent while still inactive, injects it, then activates it (when the prefab is active), so
        /// Awake runs after injection. Returns the first component of the target type in the copy.
        /// </summary>
        internal object InstantiatePrefabCore(UnityEngine.Object prefab, Transform parent, Type targetType, List<TypedArg> args)
        {
            if (prefab == null) throw new ZenjectException("Null prefab given to InstantiatePrefab.");
            var source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (source == null) throw new ZenjectException($"Prefab '{prefab.name}' is not a GameObject or a component.");

            var holder = new GameObject("Zenject prefab holder");
            holder.SetActive(false);
            GameObject clone;
            bool active;
            try
            {
                clone = UnityEngine.Object.Instantiate(source, holder.transform, false);
                active = clone.activeSelf;
                clone.SetActive(false);
                clone.transform.SetParent(parent, false);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(holder);
            }

            var target = clone.GetComponentsInChildren(targetType, true).FirstOrDefault();
            if (target == null)
            {
                UnityEngine.Object.DestroyImmediate(clone);
                throw new ZenjectException($"Prefab '{source.name}' has no component of type '{TypeName.Of(targetType)}'.");
            }
            foreach (var behaviour in Behaviours(clone))
            {
                InjectMembers(behaviour, ReferenceEquals(behaviour, target) ? args : new List<TypedArg>(), null);
            }
            CheckAllUsed(args, targetType);
            if (active) clone.SetActive(true);
            return target;
        }

        private void InjectMembers(object instance, List<TypedArg> args, InjectContext parent)
        {
            if (instance == null) throw new ZenjectException("Null object given to Inject.");
            var type = instance.GetType();
            s_injected.AddOrUpdate(instance, null);
            var typeInfo = InjectTypeInfo.Get(type);
            foreach (var member in typeInfo.Members)
            {
                if (ResolveValue(member, args, type, instance, parent, out var value)) member.Setter(instance, value);
            }
            foreach (var (method, parameters) in typeInfo.Methods)
            {
                var values = parameters.Select(p => ResolveValue(p, args, type, instance, parent, out var v) ? v : DefaultOf(p)).ToArray();
                Invoke(() => method.Invoke(instance, values));
            }
        }

        /// <summary>Gets a value for one member: a matching extra argument first, then the bindings; false if optional and unbound.</summary>
        private bool ResolveValue(InjectableInfo member, List<TypedArg> args, Type objectType, object instance, InjectContext parent, out object value)
        {
            if (TypedArg.Take(args, member.Type, out value)) return true;
            var context = new InjectContext(this, member.Type, member.Id, member.Optional, objectType, instance, member.Name, parent);
            if (member.Optional && member.Type != typeof(DiContainer) && FindBindings(member.Type, member.Id).Count == 0) return false;
            value = ResolveCore(context);
            return true;
        }

        private static object DefaultOf(InjectableInfo member)
            => member.HasDefault ? member.DefaultValue : member.Type.IsValueType ? Activator.CreateInstance(member.Type) : null;

        private static void CheckAllUsed(List<TypedArg> args, Type type)
        {
            if (args.Count == 0) return;
            throw new ZenjectException($"Passed unnecessary parameters when injecting into type '{TypeName.Of(type)}': {TypeName.OfArgs(args)}.");
        }

        /// <summary>Runs a reflected call, passing on the exception it threw rather than the reflection wrapper.</summary>
        private static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal void InjectOnce(object instance)
        {
            if (instance == null || instance.GetType().IsValueType || instance is string || IsInjected(instance)) return;
            Inject(instance);
        }

        internal static bool IsInjected(object instance) => s_injected.TryGetValue(instance, out _);

        /// <summary>The MonoBehaviours of the object and its children, inactive included, children before their parent.</summary>
        internal static List<MonoBehaviour> Behaviours(GameObject root)
        {
            var result = new List<MonoBehaviour>();
            void Collect(GameObject go)
            {
                for (int i = 0; i < go.transform.childCount; i++) Collect(go.transform.GetChild(i).gameObject);
                result.AddRange(go.GetComponents<MonoBehaviour>());
            }
            Collect(root);
            return result;
        }

        #endregion
    }
}
