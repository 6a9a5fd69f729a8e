/*
 * Splash service contract with a bool-returning setup.
 */
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public interface IPsdkSplash : IPsdkService
    {
        bool SetupSplash();

        IPsdkSplash GetImplementation();
    }
}
