/*
 * Exposes the Unity Java object for Android interop.
 */
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public interface IPsdkAndroidService
    {
        AndroidJavaObject GetUnityJavaObject();
    }
}
