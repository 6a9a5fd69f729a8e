// Stand-in for Unity's AndroidJavaObject: there is no Java VM here; the object holds nothing.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public void Dispose() { }
    }
}
