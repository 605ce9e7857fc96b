// Stands in for Unity's engine (UnityEngine.AndroidJavaClass): there is no Java VM here. The host stands in for the
// Android device, so the one class the game asks of it, android.os.Build$VERSION, answers its API level (SDK_INT);
// making any other fails, as in Unity off Android.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        // The device's Android API level (Android 8.0).
        const int ApiLevel = 26;

        public AndroidJavaClass(string className)
        {
            if (className != "android.os.Build$VERSION")
                throw new Exception("AndroidJavaClass " + className + ": Java is only supported on Android");
        }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName != "SDK_INT")
                throw new Exception("android.os.Build$VERSION." + fieldName + ": Java is only supported on Android");
            return (T)(object)ApiLevel;
        }

        public void Dispose()
        {
        }
    }
}
