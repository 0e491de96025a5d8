// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaProxy): the
// device is not rebuilt. Each call is printed with its arguments and answers a plain new object (or,
// for a string field, the field's name), so that the code that drives the Android plug-ins runs.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string description;

        public AndroidJavaObject(string className, params object[] args) { description = className; }

        public void Call(string methodName, params object[] args) { invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return answer<T>(invoke(methodName, args)); }
        public T CallStatic<T>(string methodName, params object[] args) { return answer<T>(invoke(methodName, args)); }

        public T GetStatic<T>(string fieldName)
        {
            EngineHost.Print("[android] " + description + "." + fieldName);
            return typeof(T) == typeof(string) ? (T)(object)fieldName : answer<T>(description + "." + fieldName);
        }

        string invoke(string methodName, object[] args)
        {
            var call = description + "." + methodName + "(" + string.Join(", ", args.Select(a => Convert.ToString(a))) + ")";
            EngineHost.Print("[android] " + call);
            return call;
        }

        static T answer<T>(string description) { return (T)(object)new AndroidJavaObject(description); }

        public override string ToString() { return description; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        public override string ToString() { return javaInterface; }
    }
}
