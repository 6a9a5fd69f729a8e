/*
 * Declares an empty MonoBehaviour whose Start method does nothing.
 */
using System;

using UnityEngine.SceneManagement;

using TabTale.AssetManagement;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace TabTale
{
    using Object = UnityEngine.Object;

    public class DownloadBundles : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
        }
    }
}
