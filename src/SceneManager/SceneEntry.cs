using System.Collections;
using UnityEngine;

namespace TabTale.SceneManager
{
    /// <summary>
    /// A component that prepares its scene. The scene starts only when every entry is Done: an
    /// entry is done once the coroutines it started through StartCoroutine have all ended.
    /// </summary>
    public abstract class SceneEntry : MonoBehaviour, ISceneEntry
    {
        private int _running;

        public bool Done
        {
            get { return _running == 0; }
        }

        protected new Coroutine StartCoroutine(IEnumerator routine)
        {
            _running++;
            return base.StartCoroutine(Track(routine));
        }

        private IEnumerator Track(IEnumerator routine)
        {
            try
            {
                while (routine.MoveNext())
                {
                    yield return routine.Current;
                }
            }
            finally
            {
                _running--;
            }
        }
    }
}
