// Stand-in for Unity, not Unity itself: only the members the plug-in calls. Debug.Log writes to standard
// output, Application.platform is the host's platform until the host sets it, and the JNI bridge reaches the
// Java side stand-in (JavaSdk.cs) by class, method and field names, as Unity's bridge reaches Java.
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } =
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// A Java object: calls go to the stand-in Java class of the same full name. AndroidJavaObject
    /// arguments are unwrapped, proxies stay proxies, and returned Java objects come back wrapped.
    /// </summary>
    public class AndroidJavaObject
    {
        internal object javaObject;

        internal AndroidJavaObject()
        {
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            javaObject = Activator.CreateInstance(javaClass(className), unwrap(args));
        }

        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return invoke<T>(javaObject.GetType(), javaObject, methodName, args);
        }

        internal static Type javaClass(string className)
        {
            return typeof(AndroidJavaObject).Assembly.GetType(className, true);
        }

        internal static T invoke<T>(Type type, object target, string methodName, object[] args)
        {
            BindingFlags flags = BindingFlags.InvokeMethod | BindingFlags.Public
                | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            return wrap<T>(type.InvokeMember(methodName, flags, null, target, unwrap(args)));
        }

        internal static T wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && value != null)
            {
                return (T)(object)new AndroidJavaObject { javaObject = value };
            }

            return (T)value;
        }

        private static object[] unwrap(object[] args)
        {
            object[] javaArgs = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                javaArgs[i] = args[i] is AndroidJavaObject o ? o.javaObject : args[i];
            }

            return javaArgs;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = javaClass(className);
        }

        public T GetStatic<T>(string fieldName)
        {
            return wrap<T>(type.GetField(fieldName).GetValue(null));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            CallStatic<object>(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return invoke<T>(type, null, methodName, args);
        }
    }

    /// <summary>
    /// A C# object handed to Java as an implementation of the named Java interface.
    /// </summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        /// <summary>
        /// How the Java side calls the proxy: the C# method of that name whose parameters take the
        /// arguments in their order, Java objects wrapped. A name no method has delivers nothing.
        /// </summary>
        public void Invoke(string methodName, params object[] args)
        {
            object[] csArgs = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                object arg = args[i];
                csArgs[i] = arg == null || arg is string || arg.GetType().IsPrimitive
                    ? arg
                    : new AndroidJavaObject { javaObject = arg };
            }

            try
            {
                GetType().InvokeMember(methodName,
                    BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, this, csArgs);
            }
            catch (MissingMethodException)
            {
            }
        }
    }
}
