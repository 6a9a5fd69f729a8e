/*
 * Renders avatars with a dedicated camera into a texture. TriggerCapture creates fresh render and
 * readback textures, centres the camera between two avatar holders or on the scene's PlayerAvatar,
 * enables the camera and renders. OnRenderImage, which Unity calls on scripts attached to a
 * rendering camera, skips the first flagged call, then blits through the optional processor
 * material. It then reads the pixels into captureTexture, optionally writes a PNG, disables the
 * camera and raises CaptureTextureEvent. _captureFlag and _isSameFrame carry state from the
 * trigger into those callbacks.
 */
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class CaptureAvatarTexture : GameView
    {
        public bool saveToFile;

        public int defaultTextureSize = 512;

        public Texture2D captureTexture;
        public RenderTexture renderTexture;
        
        public Camera snapshotCamera;

        public Shader processorShader;
        Material processor;

        private const int _depth = 24;

        public Transform avatarLeft;
        public Transform avatarRight;

        private const string _baseAssetPath = "_Game/Resources";
        private const string _baseFilePrefix = "";
        private const string _baseFileSuffix = "_tmp";

        /// <summary>
        /// Flips on each flagged OnRenderImage call: while true, the call is skipped, so pixels are
        /// read on the second call after a trigger.
        /// </summary>
        private bool _isSameFrame = true;

        private bool _captureFlag;

        private event System.Action<Texture2D> _callback = (texture) => { };

        public event System.Action<Texture2D> CaptureTextureEvent
        {
            add { _callback += value; }
            remove { _callback -= value; }
        }

        protected override void Awake() {
            base.Awake ();

            // Builds the processor from the inspector shader unless a material was already
            // assigned.
            if (this.processor == null && this.processorShader != null)
                this.processor = new Material(this.processorShader);
        }

        public Shader ImageProcessorShader
        {
            get {
                return this.processorShader;
            }
            set {
                this.processorShader = value;

                if (value != null)
                    this.processor = new Material(value);
                else
                    this.processor = null;
            }
        }

        public Material ImageProcessor
        {
            get
            {
                return this.processor;
            }
            set {
                this.processor = value;
                this.processorShader = processor.shader;
            }
        }

        public void TriggerCapture(int width=-1, int height=-1)
        {
            _captureFlag = true;

            // Releases the previous render texture so each capture gets one sized to this request.
            if(renderTexture != null)
            {
                renderTexture.Release();
                renderTexture = null;
            }

            // Only width is checked: width -1 uses defaultTextureSize for both sides, e.g.
            // 512x512, whatever height was passed.
            if(width == -1)
            {
                width = defaultTextureSize;
                height = defaultTextureSize;
            }

            renderTexture = new RenderTexture(width, height, _depth, RenderTextureFormat.ARGB32);

            captureTexture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.ARGB32, false);                

            snapshotCamera.targetTexture = renderTexture;
            CenterCameraOnAvatar();
            snapshotCamera.enabled = true;

            snapshotCamera.Render();
        }

        public void TriggerCapture(Transform avatarHolderLeft, Transform avatarHolderRight, int width=-1, int height=-1)
        {
            avatarLeft = avatarHolderLeft;
            avatarRight = avatarHolderRight;

            TriggerCapture(width, height);
        }

        void CenterCameraOnAvatar()
        {
            var cameraPos = snapshotCamera.transform.position;

            if(avatarLeft != null && avatarRight != null)
            {
                var leftPos = avatarLeft.position;

                // Camera x is the holders' midpoint, e.g. holders at x -2 and 4 put it at 1; y is
                // left unchanged.
                cameraPos.x = (leftPos.x + avatarRight.position.x)/2;
            }
            else
            {
                // With either holder missing, the first PlayerAvatar found in the scene is used,
                // so one must exist.
                PlayerAvatar fieldAvatar = null;
                if (avatarLeft == null || avatarRight == null)
                    fieldAvatar = Object.FindObjectOfType<PlayerAvatar>();

                var playerAvatarPos = fieldAvatar.transform.position;

                cameraPos.x = playerAvatarPos.x;
            }

            // Depth is taken from the main camera, so the snapshot camera sits at the same z.
            cameraPos.z = UnityEngine.Camera.main.transform.position.z;

            snapshotCamera.transform.position = cameraPos;
        }

        void Capture()
        {
            captureTexture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            captureTexture.Apply();
        }

        void OnRenderImage(RenderTexture src, RenderTexture dst)
        {
            if (!_captureFlag)
                return;

            if (_isSameFrame)
            {
                _isSameFrame = false;
                return;
            }

            _isSameFrame = true;

            // When set, the processor material post-processes the image on its way to the
            // destination.
            if (processor != null)
                Graphics.Blit(src, dst, processor);
            else
                Graphics.Blit(src, dst);

            Capture();

            if (saveToFile)
                SaveToFile();

            // Clearing the flag and disabling the camera end this capture; subscribers receive the
            // captureTexture instance that the next trigger replaces.
            _captureFlag = false;

            snapshotCamera.enabled = false;

            _callback(this.captureTexture);
            

        }

        void SaveToFile()
        {            
            string filePath = GetFullPath();
            byte[] _bytes = captureTexture.Encode(CaptureEncodingFormat.Png,CaptureEncodingQuality.High);

            Logger.LogError("IconFactory", string.Format("writing to file {0}", filePath));

            var captureFile = System.IO.File.Open(
                    filePath,
                    System.IO.FileMode.Create
                );

            var binaryWriter = new System.IO.BinaryWriter(captureFile);

            binaryWriter.Write(_bytes);

            captureFile.Close();
        }

        string GetFullPath()
        {
            // Name is "test" plus a random 0-999, e.g. test42, giving
            // Application.dataPath/_Game/Resources/test42_tmp.png.
            string name = "test" + Random.Range(0, 1000);

            string fileExtension = "png";

            return string.Format(
                "{0}/{1}/{2}{3}{4}.{5}",
                Application.dataPath,
                _baseAssetPath,
                _baseFilePrefix,
                name,
                _baseFileSuffix,
                fileExtension
            );
        }
    }
}
