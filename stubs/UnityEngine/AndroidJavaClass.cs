// Stands in for Unity's engine (UnityEngine.AndroidJavaClass): there is no Java VM here, as in Unity off
// Android, so making one fails.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className)
        {
            throw new Exception("AndroidJavaClass " + className + ": Java is only supported on Android");
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new Exception("Java is only supported on Android");
        }

        public void Dispose()
        {
        }
    }
}
