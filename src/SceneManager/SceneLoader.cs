using System;
using UnityEngine;

namespace TabTale.SceneManager
{
    /// <summary>
    /// Sits in a loading scene and reports the progress (0 to 1) of the scene switch under way,
    /// as the application's scene manager measures it.
    /// </summary>
    public class SceneLoader : MonoBehaviour
    {
        private float _progress;

        public event Action<float> ProgressUpdateEvent = p => { };

        public float Progress
        {
            get { return _progress; }
        }

        private void Update()
        {
            var application = GameApplication.Instance;
            var sceneManager = application == null ? null : application.SceneManager as SceneManager;
            if (sceneManager == null)
            {
                return;
            }

            float progress = sceneManager.LoadProgress;
            if (progress != _progress)
            {
                _progress = progress;
                ProgressUpdateEvent(progress);
            }
        }
    }
}
