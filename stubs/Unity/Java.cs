// Stand-in for Unity's bridge to Java on Android (UnityEngine): AndroidJavaClass, AndroidJavaObject,
// AndroidJavaException. Not Unity's code. A Java class is a C# stand-in marked [JavaClass("java.name")];
// calls reach its public methods, fields and properties by name and argument count, by reflection. An
// unknown class or method throws AndroidJavaException, as on a device without it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public string Name { get; private set; }
        public JavaClassAttribute(string name) { Name = name; }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message, Exception inner = null) : base(message, inner) { }
    }

    // Wraps a C# object (or, for a class, its static side).
    public class AndroidJavaObject : IDisposable
    {
        readonly object target;
        readonly Type type;

        internal AndroidJavaObject(object target, Type type) { this.target = target; this.type = type; }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args, false); }
        public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, args, false)); }
        public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, args, true)); }

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            FieldInfo f = type.GetField(fieldName, flags);
            PropertyInfo p = f == null ? type.GetProperty(fieldName, flags) : null;
            if (f == null && p == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            return Convert<T>(f != null ? f.GetValue(null) : p.GetValue(null));
        }

        public void Dispose() { }

        object Invoke(string name, object[] args, bool isStatic)
        {
            args = args ?? new object[0];
            MethodInfo m = type.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: " + name);
            ParameterInfo[] ps = m.GetParameters();
            object[] a = args.Select((v, i) => Argument(v, ps[i].ParameterType)).ToArray();
            try { return m.Invoke(isStatic ? null : target, a); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.Message, e.InnerException); }
        }

        static object Argument(object v, Type p)
        {
            if (v is AndroidJavaObject j && !typeof(AndroidJavaObject).IsAssignableFrom(p)) return j.target;
            if (v is IConvertible && p.IsPrimitive && v.GetType() != p) return System.Convert.ChangeType(v, p);
            return v;
        }

        static T Convert<T>(object v)
        {
            if (v == null) return default(T);
            if (v is T t) return t;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(v, v.GetType());
            return (T)System.Convert.ChangeType(v, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();

        public AndroidJavaClass(string className) : base(null, Find(className)) { }

        static Type Find(string name)
        {
            if (!classes.ContainsKey(name))
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types)
                        if (t.GetCustomAttribute<JavaClassAttribute>() is JavaClassAttribute j) classes[j.Name] = t;
                }
            return classes.TryGetValue(name, out Type found) ? found : throw new AndroidJavaException("java.lang.ClassNotFoundException: " + name);
        }
    }
}
