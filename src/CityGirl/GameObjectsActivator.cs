/*
 * Turns on every listed GameObject when this component wakes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class GameObjectsActivator : MonoBehaviour
    {
        public List<GameObject> gameObjectsList;

        private void Awake()
        {
            // The loop variable shadows the component's own gameObject property; a null entry
            // throws.
            foreach (var gameObject in gameObjectsList)
            {
                gameObject.SetActive(true);
            }
        }
    }
}
