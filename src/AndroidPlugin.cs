/*
 * Calls Java code from C# through Unity's JNI wrappers. Instance calls get the Java object once
 * per class name by invoking that class's static GetInstance method, then cache it. Static calls
 * cache the AndroidJavaClass per class name. RegisterCallback hands Java a proxy whose OnCallback
 * forwards a string to a C# delegate.
 */
using UnityEngine;
using System.Collections.Generic;


public sealed class AndroidPlugin
{
    /// <summary>
    /// Private, so the static instance field is the only AndroidPlugin.
    /// </summary>
    private AndroidPlugin() { }

    public static AndroidPlugin Instance
    {
        get
        {
            return instance;
        }
    }

    public delegate void Callback(string message);

    /// <summary>
    /// Name of the Java interface the proxy implements; Java reaches the proxy by calling the
    /// method name OnCallback.
    /// </summary>
    public static string JAVA_CALLBACK_INTERFACE = "com.veltano.android.ICallback";
    public static string REGISTER_CALLBACK_FUNCTION = "RegisterCallback";
    public static string JAVA_INSTANCE = "GetInstance";

    /// <summary>
    /// Both pools are static and nothing removes from them, so each Java object and class is looked
    /// up once and reused afterwards.
    /// </summary>
    static Dictionary<string, AndroidJavaObject> objectPool = new Dictionary<string, AndroidJavaObject>();
    static Dictionary<string, AndroidJavaClass> classPool = new Dictionary<string, AndroidJavaClass>();

    private class CallbackListener : AndroidJavaProxy
    {
        private Callback callback;

        public CallbackListener(Callback processor) : base(JAVA_CALLBACK_INTERFACE)
        {
            callback = processor;
        }

        /// <summary>
        /// With a null delegate the call only logs.
        /// </summary>
        public void OnCallback(string result)
        {
            Debug.Log("Universal callback!!!");

            if (callback != null)
            {
                callback.Invoke(result);
            }
        }
    }

    /// <summary>
    /// Makes a new AndroidJavaClass on every registration instead of taking one from classPool.
    /// </summary>
    public void RegisterCallback(string androidClass, Callback processor)
    {
        AndroidJavaClass jClass = new AndroidJavaClass(androidClass);
        jClass.CallStatic(REGISTER_CALLBACK_FUNCTION, new CallbackListener(processor));
    }

    /// <summary>
    /// The first call for a class also fills classPool, because GetInstance is reached through
    /// CallStatic. This overload discards the return value; Call&lt;ResultType&gt; returns it.
    /// </summary>
    public void Call(string className, string methodName, params object[] args)
    {
        AndroidJavaObject jObject = null;
        if (objectPool.ContainsKey(className))
        {
            jObject = objectPool[className];
        }
        else
        {
            jObject = CallStatic<AndroidJavaObject>(className, JAVA_INSTANCE);
            objectPool.Add(className, jObject);
        }

        jObject.Call(methodName, args);
    }

    public ResultType Call<ResultType>(string className, string methodName, params object[] args)
    {
        AndroidJavaObject jObject = null;
        if (objectPool.ContainsKey(className))
        {
            jObject = objectPool[className];
        }
        else
        {
            jObject = CallStatic<AndroidJavaObject>(className, JAVA_INSTANCE);
            objectPool.Add(className, jObject);
        }

        return jObject.Call<ResultType>(methodName, args);
    }

    public void CallStatic(string className, string methodName, params object[] args)
    {
        AndroidJavaClass jClass = null;
        if (classPool.ContainsKey(className))
        {
            jClass = classPool[className];
        }
        else
        {
            jClass = new AndroidJavaClass(className);
            classPool.Add(className, jClass);
        }

        jClass.CallStatic(methodName, args);
    }

    public ResultType CallStatic<ResultType>(string className, string methodName, params object[] args)
    {
        AndroidJavaClass jClass = null;
        if (classPool.ContainsKey(className))
        {
            jClass = classPool[className];
        }
        else
        {
            jClass = new AndroidJavaClass(className);
            classPool.Add(className, jClass);
        }

        return jClass.CallStatic<ResultType>(methodName, args);
    }

    static readonly AndroidPlugin instance = new AndroidPlugin();
}
