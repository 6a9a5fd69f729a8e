/*
 * Each time the object is enabled, it writes the player id and the current version into two
 * labels.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;

namespace TabTale.CityGirl
{
    public class OptionsDialogInfoTexts : MonoBehaviour
    {
        public Text txtUserId;
        public Text txtVersion;

        void OnEnable()
        {
            string userId = TabTale.PlayerId.Get("0");

            txtUserId.text = "User ID: " + userId;
            txtVersion.text = "v. " + VersionInfo.current;
        }
    }
}
