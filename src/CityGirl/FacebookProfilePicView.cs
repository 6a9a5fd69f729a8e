/*
 * Shows a social-network profile picture in a UI Image, or a fallback object instead.
 * RequestProfilePic stores the id and, when logged in and verified, asks the service for a 256 by
 * 256 photo. The promise result goes to MyPictureCallback, which drops null textures and replies
 * for any id but the latest one, then builds a sprite from the whole texture and shows it.
 * SetDefaultPhoto hides the image and shows the fallback. Unregistering cancels any LeanTween
 * tweens still running on this object.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using FB = Facebook.Unity.FB;


namespace TabTale.CityGirl
{
    public class FacebookProfilePicView : GameView
    {
        [Inject]
        public ISocialNetworkService facebookService { get; set; }

        [Inject]
        public SocialNetworkPhotoSignal socialNetworkPhotoSignal { get; set; }

        public Image uiPhoto;
        public GameObject defaultPhoto;

        protected override void AddListeners()
        {
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
        }

        protected override void OnUnRegister()
        {
            LeanTween.cancel(gameObject);
            base.OnUnRegister();
        }

        /// <summary>
        /// Starts as "Me" and is replaced on each RequestProfilePic call, so only the newest
        /// request's photo is shown.
        /// </summary>
        private string _id = "Me";
        private void MyPictureCallback(string id, Texture texture)
        {
            if (texture == null)
                return;

            if (id == _id)
            {
                // The rect covers the whole texture and the pivot is its centre; a 256 by 256
                // texture gives the rect (0, 0, 256, 256).
                Sprite photoSprite = Sprite.Create(texture as Texture2D, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                if (photoSprite != null)
                {
                    uiPhoto.gameObject.SetActive(true);
                    uiPhoto.sprite = photoSprite;
                }
            }
        }

        public void RequestProfilePic(string id)
        {
            _id = id;
            if (facebookService.IsLoggedInAndVerified)
            {
                facebookService.RequestPhoto(_id, 256, 256)
                    .Done((result) => MyPictureCallback(result.id, result.texture));
            }
        }

        public void SetDefaultPhoto()
        {
            if (uiPhoto == defaultPhoto)
                return;


            uiPhoto.gameObject.SetActive(false);
            // The fallback object is optional; if none is set, the image is just hidden.
            if (defaultPhoto != null)
            {
                defaultPhoto.SetActive(true);
            }
        }
    }
}
