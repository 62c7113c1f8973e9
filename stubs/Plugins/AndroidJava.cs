// Stand-in for Unity's AndroidJavaClass / AndroidJavaObject: a small fake Android phone (normal-size long
// screen, hdpi 240 dpi, like an 800x480 phone) that answers the calls SystemEvent makes; any other call throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string javaClass;

        /// <summary>
        /// Takes only a class name and makes no Java object, unlike Unity's public constructor,
        /// which creates a new Java object of the class from the given constructor arguments.
        /// </summary>
        internal AndroidJavaObject(string javaClass)
        {
            this.javaClass = javaClass;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)FakeAndroid.Call(javaClass, methodName, args);
        }

        public T Get<T>(string fieldName)
        {
            return (T)FakeAndroid.Get(javaClass, fieldName);
        }

        /// <summary>
        /// Does nothing here, unlike Unity's Dispose, which releases the reference held to the Java
        /// object.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : IDisposable
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)FakeAndroid.GetStatic(className, fieldName);
        }

        public void Dispose()
        {
        }
    }

    // The fake phone. Constants have Android's real values.
    static class FakeAndroid
    {
        // android.content.res.Configuration
        const int SCREENLAYOUT_SIZE_MASK = 0x0f;
        const int SCREENLAYOUT_SIZE_NORMAL = 0x02;
        const int SCREENLAYOUT_SIZE_XLARGE = 0x04;
        const int SCREENLAYOUT_LONG_YES = 0x20;

        // android.util.DisplayMetrics
        const int DENSITY_MEDIUM = 160;
        const int DENSITY_DEFAULT = DENSITY_MEDIUM;
        const int DENSITY_TV = 213;
        const int DENSITY_HIGH = 240;
        const int DENSITY_XHIGH = 320;

        internal static object GetStatic(string javaClass, string field)
        {
            switch (javaClass + "." + field)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("android.app.Activity");
                case "android.content.res.Configuration.SCREENLAYOUT_SIZE_MASK": return SCREENLAYOUT_SIZE_MASK;
                case "android.content.res.Configuration.SCREENLAYOUT_SIZE_XLARGE": return SCREENLAYOUT_SIZE_XLARGE;
                case "android.util.DisplayMetrics.DENSITY_DEFAULT": return DENSITY_DEFAULT;
                case "android.util.DisplayMetrics.DENSITY_MEDIUM": return DENSITY_MEDIUM;
                case "android.util.DisplayMetrics.DENSITY_TV": return DENSITY_TV;
                case "android.util.DisplayMetrics.DENSITY_HIGH": return DENSITY_HIGH;
                case "android.util.DisplayMetrics.DENSITY_XHIGH": return DENSITY_XHIGH;
            }
            throw Missing("static field", javaClass, field);
        }

        internal static object Get(string javaClass, string field)
        {
            switch (javaClass + "." + field)
            {
                case "android.content.res.Configuration.screenLayout": return SCREENLAYOUT_SIZE_NORMAL | SCREENLAYOUT_LONG_YES;
                case "android.util.DisplayMetrics.densityDpi": return DENSITY_HIGH;
            }
            throw Missing("field", javaClass, field);
        }

        /// <summary>
        /// A listed method called with other arguments than the ones checked below also throws.
        /// </summary>
        internal static object Call(string javaClass, string method, object[] args)
        {
            bool noArgs = args == null || args.Length == 0;
            bool nullArg = args == null || (args.Length == 1 && args[0] == null);
            switch (javaClass + "." + method)
            {
                case "android.app.Activity.getResources":
                    if (noArgs) return new AndroidJavaObject("android.content.res.Resources");
                    break;
                case "android.app.Activity.getExternalFilesDir":
                    if (nullArg) return new AndroidJavaObject("java.io.File");  // the app's own folder
                    break;
                case "android.content.res.Resources.getConfiguration":
                    if (noArgs) return new AndroidJavaObject("android.content.res.Configuration");
                    break;
                case "android.content.res.Resources.getDisplayMetrics":
                    if (noArgs) return new AndroidJavaObject("android.util.DisplayMetrics");
                    break;
                case "java.io.File.getCanonicalPath":
                    if (noArgs) return Application.persistentDataPath;
                    break;
            }
            throw Missing("method", javaClass, method);
        }

        static Exception Missing(string what, string javaClass, string name)
        {
            return new InvalidOperationException("The fake Android has no " + what + " " + javaClass + "." + name);
        }
    }
}
