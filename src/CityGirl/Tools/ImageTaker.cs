/*
 * Renders a camera through an optional post-processing material and copies each frame into a
 * CPU-side Texture2D, optionally writing one frame to an image file. TakeSnapshot only records the
 * file name, callback and encoding, then calls Render. OnRenderImage blits with or without the
 * material, reads the target texture into captureSurface, writes any pending file, calls the
 * callback and clears the pending name. The material can be set directly or built from a shader,
 * and a once-a-second coroutine reconciles the two fields when they are edited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TabTale.CityGirl.Tools
{
    [RequireComponent(typeof(Camera))]
    public class ImageTaker : MonoBehaviour
    {
        public RenderTexture TargetTexture
        {
            get
            {
                return this.GetComponent<Camera>().targetTexture;
            }
            // Setting releases the previous target texture and sizes a new captureSurface from the
            // new texture's parameters; with null, captureSurface becomes null and OnRenderImage
            // skips both reading and file writing.
            set
            {
                var camera = this.GetComponent<Camera>();

                if (camera.targetTexture != null)
                {
                    camera.targetTexture.Release();
                }

                camera.targetTexture = value;

                if (camera.targetTexture != null)
                {
                    var parameters = new RenderTextureParameters(camera.targetTexture);
                    captureSurface = parameters.CreateTexture2D();
                }
                else
                {
                    captureSurface = null;
                }
            }
        }

        /// <summary>
        /// Overwritten with the pixels of every rendered frame while captureToSurface is true; a
        /// snapshot encodes whatever it holds at that moment.
        /// </summary>
        public Texture2D captureSurface;

        private Action _snapshotHandler;

        /// <summary>
        /// An empty string means no snapshot is pending; OnRenderImage checks only this field.
        /// </summary>
        private string _snapshotFile = string.Empty;

        private CaptureEncodingFormat _format;
        private CaptureEncodingQuality _quality;

        public bool captureToSurface = true;

        public void TakeSnapshot(
            string filename,
            Action handler,
            CaptureEncodingFormat format = CaptureEncodingFormat.Png,
            CaptureEncodingQuality quality = CaptureEncodingQuality.High
        )
        {
            //capture to texture
            _snapshotFile = filename;
            _snapshotHandler = handler;
            this._format = format;
            this._quality = quality;
            // Render invokes OnRenderImage, so the file is written and the handler called within
            // this call when captureSurface exists; otherwise the request stays pending until a
            // frame renders with a surface.
            GetComponent<Camera>().Render();

       }

        public Material processor;

        public Material ImageProcessor
        {
            get
            {
                return processor;
            }
            set
            {
                processor = value;
                // Keeps processorShader in step with the material so the monitor sees no separate
                // shader change.
                processorShader = processor.shader;
            }
        }

        public Shader processorShader;

        public Shader ImageProcessorShader 
        {
            get
            {
                return processorShader;
            }
            set
            {
                processorShader = value;
                if (value != null)
                {
                    // Each assignment builds a new material, even when the same shader is set
                    // again.
                    processor = new Material(value);
                }
                else 
                {
                    processor = null;
                }
            }
        }

        private IEnumerator UpdateMonitor()
        {
            while (true)
            {
                MonitorProcessor();
                yield return new WaitForSeconds(1f);
            }
        }

        private Material _oldProcessor;
        private Shader _oldShader;

        /// <summary>
        /// A changed material wins: if non-null, the shader fields are cleared so the old shader
        /// cannot rebuild over it; if null, it is rebuilt from processorShader when one is set.
        /// This also runs after ImageProcessorShader is set, since that creates a new material, so
        /// the next check keeps the material and nulls processorShader. Otherwise a changed shader
        /// yields a fresh material.
        /// </summary>
        private void MonitorProcessor()
        {
            if (_oldProcessor != processor) 
            {                
                if (processor == null)
                {
                    if (processorShader != null)
                    {
                        processor = new Material(processorShader);
                    }
                }
                else
                {
                    processorShader = null;
                    _oldShader = null;
                }

                _oldProcessor = processor;

            }
            else if (_oldShader != processorShader)
            {
                processor = new Material(processorShader);
                _oldProcessor = processor;
                _oldShader = processorShader;
            }
        }

        void Start()
        {
            // Seeding both snapshots first means only edits made after Start count as changes.
            _oldShader = processorShader;
            _oldProcessor = processor;            
            this.MonitorProcessor();
            StartCoroutine(UpdateMonitor());
        }

        void OnRenderImage(RenderTexture src, RenderTexture dst)
        {
            // Blitting with a material runs its shader from src to dst; without one the frame is
            // copied unchanged.
            if (processor != null)
            {
              Graphics.Blit(src, dst, processor);
            }
            else
            {
                Graphics.Blit(src, dst);
            }

            if (captureSurface != null)
            {
                RenderTexture oldActive = RenderTexture.active;
                // ReadPixels reads from RenderTexture.active, so the camera's target is made
                // active for the read and the previous active texture is restored afterwards.
                RenderTexture.active = this.GetComponent<Camera>().targetTexture;
                
                if (captureToSurface)
                {
                    captureSurface.ReadPixels(new Rect(0, 0, captureSurface.width, captureSurface.height), 0, 0);
                    // Apply uploads the pixels just read, so the texture holds this frame for use
                    // on the GPU as well.
                    captureSurface.Apply();
                }

                if (_snapshotFile != string.Empty)
			    {
                    var bytes = captureSurface.Encode(_format, _quality);
                    Logger.LogError("IconFactory", string.Format("writing to file {0}", _snapshotFile));

                    // FileMode.Create overwrites any existing file at that path.
                    var writer = File.Open(_snapshotFile, FileMode.Create);
                    BinaryWriter binary = new BinaryWriter(writer);               
                    binary.Write(bytes);
                    writer.Close();

                    if (_snapshotHandler != null)
                    {
                        _snapshotHandler();
                    }

                    // Clearing the name limits each TakeSnapshot to one file; later frames only
                    // refresh captureSurface.
                    _snapshotFile = string.Empty;
                }

                RenderTexture.active = oldActive;      
            }
        }
    }
}
