/*
 * Automates a snapshot of the local player's avatar at a chosen animation frame. Start wires up
 * the capture camera with a preview render texture and an image-processing shader, starts a
 * coroutine that polls the inspector fields once a second, undresses the avatar, and subscribes to
 * outfit and animation events. When the monitor sees autoCaptureActive change, it fires an
 * animator trigger named after captureFrameName and slows the animation. The matching animation
 * event then calls Capture, which clears the flag and asks the camera's ImageTaker for a snapshot
 * file. The snapshot callback restores normal speed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;

namespace TabTale.CityGirl.Tools
{
    public class CaptureCamerasControl : GameView
    {
        [Inject]
        public IAvatarEngine avatarEngine { get; set; }

        [Inject]
        public MakeupStateModel makeupModel { get; set; } 

        public CapturingCamera captureCamera;

        public LocalPlayerAvatar avatar;

        public bool autoCaptureActive;

        /// <summary>
        /// Member names must match the text after "_Capture_" in animation event strings and
        /// animator trigger names; iconPose pairs with "_Capture_iconPose".
        /// </summary>
        public enum CaptureFrame
        {
            mannequin1,            
            mannequin2,
            mannequin3,
            T_Pose,
            hangerPose,
            iconPose,
            shoesPose,
        }        

        public CaptureFrame captureFrameName;

        public CaptureEncodingFormat encodingFormat;

        public Shader imageProcessor;

        public RenderTexture previewTexture;

        private CapturingCamera _oldSelectedCamera;

        /// <summary>
        /// Set through the avatar's OutfitItemSetToDoll event; its asset name becomes the first
        /// part of the capture file name.
        /// </summary>
        private OutfitItemData _currentItem;

        public string filenameFormat = "capture_{0}";

        /// <summary>
        /// Animator speed while waiting for the capture frame; normalSpeed is put back once the
        /// snapshot callback runs.
        /// </summary>
        public float slowMotionSpeed = 0.05f;
        public float normalSpeed = 1f;

        private void OnOutfitItemSet(OutfitItemData item)
        {
            _currentItem = item;
        }

        private void OnAnimationEvent(AnimationEvent animationEvent)
        {
            if(autoCaptureActive == false)
            {
                return;
            }

            if(captureCamera == null)
            {
                return;
            }

            // The 9 characters of "_Capture_" are cut off, so "_Capture_T_Pose" yields "T_Pose".
            // Only a match with captureFrameName captures, and nothing happens while auto capture
            // is off or no camera is set.
            if (animationEvent.stringParameter.StartsWith("_Capture_", StringComparison.Ordinal))
            {
                var length = animationEvent.stringParameter.Length;
                string eventCaptureTriggerName = animationEvent.stringParameter.Substring(9, length - 9);
                string captureFrameId = captureFrameName.ToString();
                if (eventCaptureTriggerName == captureFrameId)
                {
                    Capture();
                }
            }

        }

        private void UndressAvatar(LocalPlayerAvatar avatar)
        {
            avatar.Undress();
            avatar.RemoveCustomizations();
            makeupModel.Clear();
        }

        private void OnAutoCaptureActivated()
        {
            // Built from the same prefix and name that OnAnimationEvent compares against.
            string captureTriggerName = "_Capture_" + captureFrameName.ToString();

            Avatar.AnimationController.SetTrigger(captureTriggerName);

            Avatar.AnimationController.Speed = slowMotionSpeed;
        }

        private bool _oldAutoCapture;
        private IEnumerator ChangeMonitor()
        {
            // The shader is applied again one frame later, once the capture camera has started.
            yield return null;
            if (_capturingCamera != null)
            {
                _capturingCamera.ImageProcessorShader = imageProcessor;
            }

            while(true)
            {
                // Because this loop waits a second between passes, inspector edits to these fields
                // can take up to a second to apply.
                if(captureCamera != _oldSelectedCamera)
                {
                    OnCaptureCameraSet(captureCamera);
                }

                if (_oldImageProcessor != imageProcessor)
                {
                    _oldImageProcessor = imageProcessor;
                    if (_capturingCamera != null)
                    {
                        _capturingCamera.ImageProcessorShader = imageProcessor;
                    }
                }

                // Fires on any change of the flag, switching off as well as on; Capture resets
                // both fields together, so clearing the flag there is not seen as a change.
                if(_oldAutoCapture != autoCaptureActive)
                {
                    OnAutoCaptureActivated();
                    _oldAutoCapture = autoCaptureActive;
                }

                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// The previously selected camera is stripped of its texture and shader and disabled before
        /// the new one is enabled and pointed at previewTexture with the current shader. Passing
        /// null only clears both references.
        /// </summary>
        public void OnCaptureCameraSet(CapturingCamera newSelectedCamera)
        {
            if (_oldSelectedCamera != null)
            {
                _oldSelectedCamera.targetTexture = null;
                _oldSelectedCamera.ImageProcessorShader = null;
                _oldSelectedCamera.enabled = false;                
            }

            _oldSelectedCamera = newSelectedCamera;

            if (newSelectedCamera == null)
            {
                _capturingCamera = null;
                return;
            }

            _capturingCamera = newSelectedCamera.GetComponent<CapturingCamera>();
            if (_capturingCamera == null)
            {
                _oldSelectedCamera = null;
            }

            newSelectedCamera.enabled = true;
            newSelectedCamera.gameObject.SetActive(true);
            _capturingCamera.targetTexture = previewTexture;
            _capturingCamera.ImageProcessorShader = imageProcessor;
        }

        private string GetFilename()
        {
            // Gives "<asset>_<camera parent name>", with "unknown" before any outfit item is set;
            // asset "dress01" under a parent named "Front" gives "dress01_Front".
            var itemAssetName = _currentItem != null ? _currentItem.GetConfig().itemProperty.asset : "unknown";
            var cameraName = captureCamera.transform.parent.name;

            var  result = string.Format("{0}_{1}", itemAssetName, cameraName);

            return result;
        }

        public string baseAssetPath = "_Game/Dressup/Resources";
        public string baseFilePrefix = string.Empty;
        public string baseFileSuffix = "_tmp";
        public CaptureEncodingQuality encodingQuality = CaptureEncodingQuality.High;

        private string GetFullPath()
        {
            var filename = this.GetFilename();
            var extension = CaptureEncodingFormatExtensions.GetFileExtension(encodingFormat);

            // With the defaults this is dataPath + "/_Game/Dressup/Resources/" + filename +
            // "_tmp." + the format's extension; the empty prefix adds nothing.
            var result = string.Format("{0}/{1}/{2}{3}{4}.{5}",
                Application.dataPath,
                baseAssetPath,
                baseFilePrefix,
                filename,
                baseFileSuffix,
                extension
            );

            return result;
        }

        /// <summary>
        /// Falls back to the engine's local player avatar when none is assigned, and stores it in
        /// the avatar field for later calls.
        /// </summary>
        public LocalPlayerAvatar Avatar 
        {
            get 
            {
                if (avatar == null)
                {
                    avatar = avatarEngine.LocalPlayerAvatar;
                }

                return avatar;
            }
        }

        private CapturingCamera _capturingCamera; 

        protected override void Start()
        {
            base.Start();
         
            // Seeding the shader snapshot keeps the monitor from treating the starting shader as
            // an edit.
            _oldImageProcessor = imageProcessor;
            this.OnCaptureCameraSet(captureCamera);
            StartCoroutine(ChangeMonitor());

            if (Avatar != null)
            {
                // UndressAvatar strips clothing, customizations and makeup state, so the doll
                // starts bare before any outfit item is set.
                Avatar.AnimationController.UpdateMode = AnimatorUpdateMode.AnimatePhysics;
                Avatar.OutfitItemSetToDoll += OnOutfitItemSet;
                Avatar.AnimationController.AnimationEventReceived += OnAnimationEvent;
                UndressAvatar(Avatar);
            }
        }

        private Shader _oldImageProcessor;
        
        private void Capture()
        {
            // Clearing both the flag and its snapshot keeps the monitor from firing the trigger
            // again and stops a second capture on the same animation.
            autoCaptureActive = false;
            _oldAutoCapture = false;
            var fullPath = GetFullPath();
            var normalizedTime = Avatar.AnimationController.GetCurrentAnimatorStateInfo(0).normalizedTime;

            Logger.LogError(LoggerModules.AvatarSystem, string.Format("normalizedTime: {0}", normalizedTime));

            // The ImageTaker renders its camera inside this call and writes the file from
            // OnRenderImage; the callback then returns the animation to normal speed.
            _capturingCamera.ImageTaker.TakeSnapshot(fullPath, () =>
            {
                Avatar.AnimationController.Speed = normalSpeed;
            }, encodingFormat, encodingQuality);   
        }

        public void CaptureToFile()
        {
            Capture();
        }        
    }
}
