// Stand-in for Unity's UnityEngine.AndroidJavaObject / AndroidJavaClass (engine not available here): there is no Java
// VM, so the few Android members the game reaches are emulated (Environment.getExternalStorageDirectory gives a
// folder under the data root, File.toString its path, UnityPlayer.currentActivity an activity object). Other void
// calls are logged; other calls that should give a value throw AndroidJavaException, as a missing Java method does.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        readonly object[] ctorArgs;
        bool disposed;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            ctorArgs = args ?? new object[0];
        }

        public T Call<T>(string methodName, params object[] args) => (T)Invoke(false, methodName, args, typeof(T));
        public void Call(string methodName, params object[] args) => Invoke(false, methodName, args, null);
        public T CallStatic<T>(string methodName, params object[] args) => (T)Invoke(true, methodName, args, typeof(T));
        public void CallStatic(string methodName, params object[] args) => Invoke(true, methodName, args, null);

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }

        object Invoke(bool isStatic, string method, object[] args, Type result)
        {
            if (disposed) throw new ObjectDisposedException(className);
            string member = className + "." + method;
            if (member == "android.os.Environment.getExternalStorageDirectory")
                return new AndroidJavaObject("java.io.File", Application.externalStoragePath);
            if (member == "java.io.File.toString" && ctorArgs.Length > 0)
                return ctorArgs[0].ToString();
            if (result == null)
            {
                Debug.Log("[AndroidJava] " + member + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null")) + ")");
                return null;
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + (isStatic ? "static " : "") + member);
        }

        // Releases the (emulated) Java reference; later calls on it fail.
        public void Dispose() { disposed = true; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
