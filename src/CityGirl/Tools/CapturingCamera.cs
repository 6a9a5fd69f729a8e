/*
 * Wraps a scene camera with a child clone that carries an ImageTaker, so captures and image
 * processing happen on the clone while the original renders to targetTexture. Start creates the
 * clone, applies the current target texture, and starts a coroutine that checks targetTexture once
 * a second. Each change is set on the camera, and a cloned copy goes to the ImageTaker. The shader
 * and material properties pass through to the ImageTaker and return null or do nothing before
 * Start has created it.
 */
using System.Collections;
using UnityEngine;

namespace TabTale.CityGirl.Tools
{
    [RequireComponent(typeof(Camera))]
    public class CapturingCamera: MonoBehaviour
    {
        public RenderTexture targetTexture;

        private ImageTaker _imageTaker;

        public Texture2D CaptureSurface
        {
            get
            {
                if (_imageTaker == null)
                {
                    return null;
                }

                return _imageTaker.captureSurface;
            }
        }

        private void CloneCamera()
        {
            GameObject cloneObject = new GameObject("clone");
            var clone= cloneObject.AddComponent<Camera>();

            // CopyFrom takes over every camera setting, including position and rotation, from the
            // original.
            clone.CopyFrom(GetComponent<Camera>());
            // With worldPositionStays true the copied placement is kept, and as a child the clone
            // then moves with the original camera.
            cloneObject.transform.SetParent(transform, true);

            var itemAudioListener = clone.GetComponent<AudioListener>();
            if (itemAudioListener != null)
            {
                itemAudioListener.enabled = false;
            }

            _imageTaker = cloneObject.AddComponent<ImageTaker>();
        }

        public ImageTaker ImageTaker 
        {
            get 
            {
                return _imageTaker;
            }
        }

        void Start()
        {
            this.CloneCamera();
            this.OnTargetTextureChanged(null, this.targetTexture);
            StartCoroutine(PropertyMonitor());
        }

        private void OnTargetTextureChanged(RenderTexture oldTexture, RenderTexture newTexture)
        {
            GetComponent<Camera>().targetTexture = newTexture;
            if (newTexture != null)
            {
                // The ImageTaker's setter releases whatever texture it replaces, so it is handed
                // the result of Clone rather than the texture assigned to this camera.
                var targetTextureClone = newTexture.Clone();
                _imageTaker.TargetTexture = targetTextureClone;
            }
            else
            {
                _imageTaker.TargetTexture = null;
            }
        }

        public Material ImageProcessor 
        {
            get 
            {
                if (_imageTaker == null)
                {
                    return null;
                }

                return _imageTaker.ImageProcessor;
            }
            set 
            {
                if (_imageTaker != null)
                {
                    _imageTaker.ImageProcessor = value;
                }
            }
        }

        public Shader ImageProcessorShader 
        {
            get 
            {
                if (_imageTaker == null) 
                {
                    return null;
                }

                return _imageTaker.ImageProcessorShader;
            }
            set 
            {
                if (_imageTaker != null) 
                {
                    _imageTaker.ImageProcessorShader = value;
                }
            }
        }

        private RenderTexture _oldTargetTexture;

        private IEnumerator PropertyMonitor()
        {
            // Seeded with the value Start already applied, so the first pass does not reapply it;
            // later changes are picked up within about a second.
            _oldTargetTexture = this.targetTexture;
            while(true)
            {
                if(_oldTargetTexture != targetTexture)
                {
                    this.OnTargetTextureChanged(_oldTargetTexture, targetTexture);
                    _oldTargetTexture = targetTexture;
                }
                yield return new WaitForSeconds(1f);
            }
        }
    }
}
