using System;
using System.Collections;
using TabTale.SceneManager;

namespace TabTale.CityGirl.AvatarSystem
{
    /// <summary>
    /// A scene load step that has the local player's avatar built before the scene starts, so the
    /// scene can show it at once.
    /// </summary>
    public class CacheAvatarAction : GameView, ISceneLoadAction
    {
        [Inject]
        public IAvatarEngine avatarEngine { get; set; }

        private float _progress;

        public Func<IEnumerator> Action { get { return Run; } }

        public float Progress { get { return _progress; } }

        public string Name { get { return name; } }

        private IEnumerator Run()
        {
            _progress = 0f;
            var load = Load();
            while (load.MoveNext())
            {
                yield return load.Current;
            }
            _progress = 1f;
        }

        protected virtual IEnumerator Load()
        {
            if (avatarEngine == null)
            {
                yield break;
            }
            avatarEngine.CacheLocalPlayerAvatar();
            yield return null;
        }
    }
}
