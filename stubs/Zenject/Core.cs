// Stand-in for Zenject (Extenject): the injection attributes, the exception, the context handed to
// binding callbacks, the installer and start-up interfaces, and the cached reflection the container
// injects with.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    /// <summary>Base of the attributes that mark a constructor, field, property, method or parameter for injection.</summary>
    public abstract class InjectAttributeBase : Attribute
    {
        /// <summary>Only bindings made with the same <c>WithId</c> match.</summary>
        public object Id { get; set; }

        /// <summary>When nothing is bound the member keeps its value instead of failing.</summary>
        public bool Optional { get; set; }
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class InjectAttribute : InjectAttributeBase
    {
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class InjectOptionalAttribute : InjectAttributeBase
    {
        public InjectOptionalAttribute()
        {
            Optional = true;
        }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }

        public ZenjectException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>Binds the services of a context; MonoInstaller is the scene form.</summary>
    public interface IInstaller
    {
        void InstallBindings();
    }

    /// <summary>Bound objects that implement this are initialized once their context has installed.</summary>
    public interface IInitializable
    {
        void Initialize();
    }

    /// <summary>
    /// What is being resolved and for whom: the requested type and id, the object being built and the
    /// member being filled, and the request that caused that object to be built.
    /// </summary>
    public class InjectContext
    {
        public InjectContext(DiContainer container, Type memberType)
            : this(container, memberType, null, false, null, null, null, null)
        {
        }

        internal InjectContext(DiContainer container, Type memberType, object identifier, bool optional,
            Type objectType, object objectInstance, string memberName, InjectContext parentContext)
        {
            Container = container;
            MemberType = memberType;
            Identifier = identifier;
            Optional = optional;
            ObjectType = objectType;
            ObjectInstance = objectInstance;
            MemberName = memberName;
            ParentContext = parentContext;
        }

        /// <summary>The container the request was made to.</summary>
        public DiContainer Container { get; }

        /// <summary>The type asked for.</summary>
        public Type MemberType { get; }

        public object Identifier { get; }

        public bool Optional { get; }

        /// <summary>The type of the object being injected into, or null for a direct Resolve.</summary>
        public Type ObjectType { get; }

        /// <summary>The object being injected into, once it exists (null while its constructor arguments are resolved).</summary>
        public object ObjectInstance { get; }

        /// <summary>The field, property or parameter being filled.</summary>
        public string MemberName { get; }

        /// <summary>The request that made the container build <see cref="ObjectType"/>.</summary>
        public InjectContext ParentContext { get; }

        /// <summary>The chain of objects being built, outermost first, ending at the requested type.</summary>
        internal string ObjectGraph()
        {
            var chain = new List<string>();
            for (var c = this; c != null; c = c.ParentContext)
            {
                if (c.ObjectType != null) chain.Insert(0, TypeName.Of(c.ObjectType));
            }
            chain.Add(TypeName.Of(MemberType));
            return "Object graph:\n" + string.Join("\n", chain.Select((name, i) => new string(' ', 2 * i) + name));
        }
    }

    /// <summary>An extra argument for Instantiate or a factory, with the type it was given as.</summary>
    internal sealed class TypedArg
    {
        public TypedArg(Type type, object value)
        {
            Type = type;
            Value = value;
        }

        public Type Type { get; }

        public object Value { get; }

        public static List<TypedArg> From(IEnumerable<object> values)
            => (values ?? Enumerable.Empty<object>()).Select(v => new TypedArg(v?.GetType(), v)).ToList();

        /// <summary>Takes the first argument that fits the type out of the list.</summary>
        public static bool Take(List<TypedArg> args, Type type, out object value)
        {
            for (int i = 0; args != null && i < args.Count; i++)
            {
                var a = args[i];
                bool fits = a.Value == null
                    ? !type.IsValueType || Nullable.GetUnderlyingType(type) != null
                    : (a.Type != null && type.IsAssignableFrom(a.Type)) || type.IsInstanceOfType(a.Value);
                if (!fits) continue;
                args.RemoveAt(i);
                value = a.Value;
                return true;
            }
            value = null;
            return false;
        }
    }

    internal static class TypeName
    {
        public static string Of(Type type)
        {
            if (type == null) return "null";
            if (!type.IsGenericType) return type.IsNested ? Of(type.DeclaringType) + "." + type.Name : type.Name;
            var name = type.Name.Substring(0, type.Name.IndexOf('`') < 0 ? type.Name.Length : type.Name.IndexOf('`'));
            return name + "<" + string.Join(", ", type.GetGenericArguments().Select(Of)) + ">";
        }

        public static string OfArgs(IEnumerable<TypedArg> args) => string.Join(", ", args.Select(a => Of(a.Type ?? typeof(object))));
    }

    /// <summary>One value the container has to supply: a constructor or method parameter, a field or a property.</summary>
    internal sealed class InjectableInfo
    {
        public Type Type;
        public object Id;
        public bool Optional;
        public string Name;
        public bool HasDefault;
        public object DefaultValue;
        public Action<object, object> Setter;

        public static InjectableInfo ForParameter(ParameterInfo p)
        {
            var attribute = p.GetCustomAttribute<InjectAttributeBase>(true);
            return new InjectableInfo
            {
                Type = p.ParameterType,
                Id = attribute?.Id,
                Optional = (attribute?.Optional ?? false) || p.HasDefaultValue,
                Name = p.Name,
                HasDefault = p.HasDefaultValue,
                DefaultValue = p.HasDefaultValue ? p.DefaultValue : null,
            };
        }
    }

    /// <summary>How a type is built and injected: its constructor, then [Inject] fields and properties, then [Inject] methods, base classes first.</summary>
    internal sealed class InjectTypeInfo
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly ConcurrentDictionary<Type, InjectTypeInfo> s_cache = new ConcurrentDictionary<Type, InjectTypeInfo>();

        public ConstructorInfo Constructor;
        public InjectableInfo[] ConstructorParameters = new InjectableInfo[0];
        public readonly List<InjectableInfo> Members = new List<InjectableInfo>();
        public readonly List<(MethodInfo Method, InjectableInfo[] Parameters)> Methods = new List<(MethodInfo, InjectableInfo[])>();

        public static InjectTypeInfo Get(Type type) => s_cache.GetOrAdd(type, Analyze);

        private static InjectTypeInfo Analyze(Type type)
        {
            var info = new InjectTypeInfo();
            if (!type.IsAbstract && !type.IsInterface && !typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public);
                if (constructors.Length == 0) constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic);
                info.Constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true))
                                   ?? constructors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
                if (info.Constructor != null)
                {
                    info.ConstructorParameters = info.Constructor.GetParameters().Select(InjectableInfo.ForParameter).ToArray();
                }
            }

            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
            {
                foreach (var field in t.GetFields(Declared))
                {
                    var attribute = field.GetCustomAttribute<InjectAttributeBase>(true);
                    if (attribute == null) continue;
                    info.Members.Add(new InjectableInfo
                    {
                        Type = field.FieldType, Id = attribute.Id, Optional = attribute.Optional, Name = field.Name,
                        Setter = field.SetValue,
                    });
                }
                foreach (var property in t.GetProperties(Declared))
                {
                    var attribute = property.GetCustomAttribute<InjectAttributeBase>(true);
                    if (attribute == null) continue;
                    var setter = property.GetSetMethod(true);
                    var backing = setter == null ? t.GetField($"<{property.Name}>k__BackingField", Declared) : null;
                    if (setter == null && backing == null)
                    {
                        throw new ZenjectException($"[Inject] property '{TypeName.Of(t)}.{property.Name}' has no setter.");
                    }
                    info.Members.Add(new InjectableInfo
                    {
                        Type = property.PropertyType, Id = attribute.Id, Optional = attribute.Optional, Name = property.Name,
                        Setter = setter != null ? (o, v) => setter.Invoke(o, new[] { v }) : (Action<object, object>)backing.SetValue,
                    });
                }
            }
            foreach (var t in chain)
            {
                foreach (var method in t.GetMethods(Declared))
                {
                    if (method.IsGenericMethodDefinition || !method.IsDefined(typeof(InjectAttribute), true)) continue;
                    info.Methods.Add((method, method.GetParameters().Select(InjectableInfo.ForParameter).ToArray()));
                }
            }
            return info;
        }
    }
}
