using UnityEngine;

namespace TabTale.CityGirl
{
    /// <summary>
    /// A user's profile picture texture, keyed by user id.
    /// </summary>
    public class UserPhotoDetails
    {
        public string id;
        public Texture2D texture;
    }
}
