/*
 * Takes a selfie of the guest and host avatars and returns it as a promise. TakeSelfie starts the
 * player's selfie animation and waits for its animation event. On that event both avatars are
 * shifted, captured at the background's size and moved back. After a 0.7 second delay the capture
 * is merged onto the background and the promise is resolved. The avatar references must be set, in
 * the inspector or through SetAvatarHolders, before TakeSelfie runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using RSG;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.CityGirl
{
	public class VisitSelfieController : MonoBehaviour 
	{
		public LocalAvatarZone playerAvatar;
		public Transform hostAvatarTransform;

		public CaptureAvatarTexture captureBoth;
		public Texture2D selfieBGTexture;

		private Texture2D captureTexture;
		private Texture2D mergedTexture;

		public Material mergeTexturesMaterial;
		private Vector3 _orgPosHost;
		private Vector3 _orgPosGuest;
        private Promise<Texture2D> _promise;

		public void FindHostAndGuestInScene()
		{
			// Uses the first LocalAvatarZone and NpcAvatarZone in the scene. An NpcAvatarZone has
			// to exist, because its transform is read.
			LocalAvatarZone localAvatar = GameObject.FindObjectOfType<LocalAvatarZone>();
			NpcAvatarZone npcAvatar = GameObject.FindObjectOfType<NpcAvatarZone>();
		
            SetAvatarHolders(localAvatar, npcAvatar.transform);
		}

		public void SetAvatarHolders(LocalAvatarZone playerZone, Transform hostTransform)
		{
			playerAvatar = playerZone;
			hostAvatarTransform = hostTransform;
		}

        public IPromise<Texture2D> TakeSelfie()
        {
            // Each call replaces _promise, so only the latest request is resolved by the capture
            // chain.
            _promise = new Promise<Texture2D>();

            var animHandler = playerAvatar.GetComponentInChildren<AnimationEventHandler>();
            // Subscribed per call and removed on the first trigger, so each call takes exactly one
            // capture.
            animHandler.selfieTriggerEvent += OnSelfieAnimationTriggered;

            playerAvatar.GetComponentInChildren<LocalPlayerAvatar>().SetSelfie();

            return _promise;
        }

        private void OnSelfieAnimationTriggered()
        {
            var animHandler = playerAvatar.GetComponentInChildren<AnimationEventHandler>();

            animHandler.selfieTriggerEvent -= OnSelfieAnimationTriggered;

            _orgPosHost = hostAvatarTransform.position;
            _orgPosGuest = playerAvatar.transform.position;

            // Moves the host 1 unit left and the guest 0.5 right for the shot, keeping the
            // original positions to restore. Example: host at x 2 and guest at x 0 become 1 and
            // 0.5.
            hostAvatarTransform.transform.position = _orgPosHost + new Vector3(-1f, 0f, 0f);
            playerAvatar.transform.position = _orgPosGuest + new Vector3(.5f, 0f, 0f);

            captureBoth.CaptureTextureEvent += OnSelfieCaptureReady;
            // The capture matches the background's width and height so the two textures can be
            // merged.
            captureBoth.TriggerCapture(playerAvatar.transform, hostAvatarTransform, selfieBGTexture.width, selfieBGTexture.height);
        }

		private void OnSelfieCaptureReady(Texture2D tex)
		{
			captureBoth.CaptureTextureEvent -= OnSelfieCaptureReady;

			captureTexture = tex;
			// Both avatars return to their saved positions right after the capture, before the
			// delayed merge.
			hostAvatarTransform.transform.position = _orgPosHost;
			playerAvatar.transform.position = _orgPosGuest;

			OnTakeSelfieDone();
        }

        private void OnTakeSelfieDone()
        {
            captureBoth.CaptureTextureEvent -= OnSelfieCaptureReady;

            // LeanTween delays the merge and the promise resolution by 0.7 seconds.
            LeanTween.delayedCall(0.7f, () =>
            {
                mergedTexture = TextureUtils.MergeTextures(selfieBGTexture, captureTexture, mergeTexturesMaterial);

                _promise.Resolve(mergedTexture);
            });
        }
    }
}
