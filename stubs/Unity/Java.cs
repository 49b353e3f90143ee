// Stand-in for Unity's bridge to Java on Android (UnityEngine): AndroidJavaClass, AndroidJavaObject,
// AndroidJavaException. Not Unity's code. A Java class is a C# stand-in in this assembly marked
// [JavaClass("java.name")]; calls reach its public methods by name and argument count, and its public
// static fields by name, by reflection. An unknown class, method or field throws AndroidJavaException,
// as on a device without it.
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
        public AndroidJavaException(string message) : base(message) { }
    }

    // Wraps a C# object (or, for a class, its static side).
    public class AndroidJavaObject : IDisposable
    {
        object target;
        Type type;

        internal AndroidJavaObject(object target, Type type) { this.target = target; this.type = type; }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args, false); }
        public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, args, false)); }
        public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, args, true)); }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo f = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static)
                ?? throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            return Convert<T>(f.GetValue(null));
        }

        public void Dispose() { }

        object Invoke(string name, object[] args, bool isStatic)
        {
            MethodInfo m = type.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: " + name);
            return m.Invoke(isStatic ? null : target, args);
        }

        // A Java object comes back wrapped; a void method gives default(T).
        static T Convert<T>(object v)
        {
            if (v == null) return default(T);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(v, v.GetType());
            return (T)v;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static Dictionary<string, Type> classes = new Dictionary<string, Type>();

        public AndroidJavaClass(string className) : base(null, Find(className)) { }

        static Type Find(string name)
        {
            if (classes.Count == 0)
                foreach (Type t in typeof(AndroidJavaClass).Assembly.GetTypes())
                    if (t.GetCustomAttribute<JavaClassAttribute>() is JavaClassAttribute j) classes[j.Name] = t;
            return classes.TryGetValue(name, out Type found) ? found : throw new AndroidJavaException("java.lang.ClassNotFoundException: " + name);
        }
    }
}
