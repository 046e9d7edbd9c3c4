// Stands in for the engine's Java bridge (AndroidJavaObject/Class/Proxy): a Java class is the C# stand-in
// of the same full name in this assembly (stubs/Android), and its methods are called by name.
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A Java object: calls go by name to the methods of the C# stand-in it wraps.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly Type type;
        private readonly object instance;

        internal AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, BindingFlags.Instance, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return As<ReturnType>(Invoke(methodName, BindingFlags.Instance, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, BindingFlags.Static, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return As<ReturnType>(Invoke(methodName, BindingFlags.Static, args));
        }

        private object Invoke(string methodName, BindingFlags kind, object[] args)
        {
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | kind);
            if (method == null)
            {
                throw new MissingMethodException(type.FullName, methodName);
            }
            object target = kind == BindingFlags.Static ? null : instance;
            return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>
        /// A returned object asked for as a Java object is wrapped; other values are converted.
        /// </summary>
        internal static T As<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (typeof(T).IsAssignableFrom(typeof(AndroidJavaObject)) && !(value is AndroidJavaObject))
            {
                value = new AndroidJavaObject(value.GetType(), value);
            }
            if (value is T)
            {
                return (T)value;
            }
            return (T)System.Convert.ChangeType(value, typeof(T));
        }
    }

    /// <summary>
    /// A Java class, for its static methods.
    /// </summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }

        private static Type FindClass(string className)
        {
            Type type = typeof(AndroidJavaClass).Assembly.GetType(className);
            if (type == null)
            {
                throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
            }
            return type;
        }
    }

    /// <summary>
    /// A C# object that the Java side sees as an implementation of a Java interface.
    /// </summary>
    public class AndroidJavaProxy
    {
        internal readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        /// <summary>
        /// Called by the Java side: runs the proxy's method of that name (private ones too).
        /// </summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                throw new MissingMethodException(GetType().FullName, methodName);
            }
            return AndroidJavaObject.As<AndroidJavaObject>(method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null));
        }
    }
}
