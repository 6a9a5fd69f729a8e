/*
 * Test component whose Clone method stores TreeOperations.Clone(original) in copy; with no
 * original set, copy is left unchanged.
 */
using UnityEngine;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale 
{
    public class TreeTest : MonoBehaviour
    {
        public Transform original;
        public Transform copy;
        
        public GameObject minuend;
        public GameObject subtrahend;
        public GameObject difference;

        public void Clone()
        {
            if(original == null)
            {
                return;
            }
            copy = TreeOperations.Clone(original);
        }

        public void Minus()
        {
            if(minuend == null || subtrahend == null)
            {
                return;
            }
        }

    }
}
