// Stand-in of Xamarin.Mac's ObjCRuntime: Objective-C messaging done with reflection over the [Export]/[Action] names.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Foundation;

namespace ObjCRuntime
{
    public static class Runtime
    {
        private const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly ConcurrentDictionary<(Type, string), MemberInfo> Selectors = new ConcurrentDictionary<(Type, string), MemberInfo>();
        private static readonly ConcurrentDictionary<string, Type> Classes = new ConcurrentDictionary<string, Type>();

        /// <summary>
        /// The class registered under an Objective-C name ([Register]), or the AppKit/Foundation class of that name.
        /// </summary>
        public static Type GetClass(string name)
        {
            return Classes.GetOrAdd(name, n => AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                .FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>(false)?.Name == n
                                     || (t.Assembly == typeof(NSObject).Assembly && t.Name == n)));
        }

        private static Type[] Types(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        /// <summary>
        /// The method or property that answers the selector, from the most derived class up.
        /// </summary>
        public static MemberInfo FindSelector(Type type, string selector)
        {
            return Selectors.GetOrAdd((type, selector), key =>
            {
                for (var t = key.Item1; t != null; t = t.BaseType)
                {
                    foreach (var member in t.GetMembers(ALL))
                    {
                        var method = member as MethodInfo;
                        var exported = method?.GetBaseDefinition().GetCustomAttribute<ExportAttribute>()?.Selector
                                       ?? member.GetCustomAttribute<ExportAttribute>()?.Selector
                                       ?? member.GetCustomAttribute<ActionAttribute>()?.Selector;
                        if (exported == key.Item2 && (method == null || !method.IsAbstract)) return member;
                    }
                }
                return null;
            });
        }

        public static bool RespondsTo(object target, string selector)
        {
            return target != null && FindSelector(target.GetType(), selector) != null;
        }

        /// <summary>
        /// Sends the message to the target: calls its method with the arguments it takes, or reads its property.
        /// </summary>
        public static object Send(object target, string selector, params object[] args)
        {
            var member = target == null ? null : FindSelector(target.GetType(), selector);
            if (member is PropertyInfo property) return property.GetValue(target);
            if (!(member is MethodInfo method)) return null;

            var parameters = method.GetParameters();
            var values = parameters.Select((p, i) => i < args.Length && (args[i] == null || p.ParameterType.IsInstanceOfType(args[i])) ? args[i] : null).ToArray();
            try
            {
                return method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Key-value coding: follows the keys of the path through exported members and properties.
        /// </summary>
        public static object ValueForKeyPath(object target, string keyPath)
        {
            foreach (var key in keyPath.Split('.'))
            {
                if (target == null || key == "self") continue;
                target = RespondsTo(target, key) ? Send(target, key)
                         : target.GetType().GetProperty(char.ToUpperInvariant(key[0]) + key.Substring(1))?.GetValue(target);
            }
            return target;
        }
    }
}
