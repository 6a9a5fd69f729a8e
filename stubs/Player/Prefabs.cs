// Stand-in for the game's prefab assets (Unity builds them in its editor; none are shipped here): blank placeholder
// prefabs, registered under the resource paths the code loads, holding only the view components and the fields
// that their code reads. Each area adds a partial file with static methods named Build*; all run at the start.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static partial class Prefabs
    {
        /// <summary>Runs every Build* method of this class while new objects are assets.</summary>
        public static void RegisterAll()
        {
            using (EngineLoop.BuildingAssets())
            {
                foreach (var method in typeof(Prefabs).GetMethods(BindingFlags.Static | BindingFlags.NonPublic))
                {
                    if (method.Name.StartsWith("Build", StringComparison.Ordinal) && method.GetParameters().Length == 0)
                        method.Invoke(null, null);
                }
            }
        }

        /// <summary>A blank prefab with the given components, loadable by path.</summary>
        private static GameObject Prefab(string path, params Type[] components)
        {
            var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), components);
            Resources.Register(path, prefab);
            return prefab;
        }

        /// <summary>A blank child object with the given components.</summary>
        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name, typeof(T));
            child.transform.SetParent(parent.transform);
            return child.GetComponent<T>();
        }
    }
}
