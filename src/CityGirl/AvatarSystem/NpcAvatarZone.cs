/*
 * Loads an NPC prefab, shows it under a parent transform, and toggles a shadow object with it.
 * SetNpc ignores empty or repeated ids and removes any current NPC. It then registers this zone's
 * conversation view with a ConversationController found in the scene and starts an asynchronous
 * resource load. OnNpcLoad is hooked while listeners are active. It instantiates the prefab, shows
 * the parent and the shadow, and caches the Animator. Start hides the shadow. When autoLoad is set
 * and the daily gift tutorial is not active, Start picks an id from the current scene's config,
 * falling back to defaultNpcId.
 */
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
    public class NpcAvatarZone : GameView
    {
        [Header("Params")]
        public bool autoLoad;
        public string defaultNpcId = string.Empty;

        [Header("References")]
        public ConversationView conversation;
        /// <summary>
        /// Falls back to this object's transform in OnRegister; it is activated on load and
        /// deactivated by RemoveAvatar.
        /// </summary>
        public Transform parentTransform;
        public GameObject shadow;

        private GameObject _npc;
        private Animator _animator;

        /// <summary>
        /// Reports completion through OnLoadEvent, which AddListeners and RemoveListeners hook and
        /// unhook.
        /// </summary>
        private ResourceLoader<GameObject> _npcLoader = new ResourceLoader<GameObject>();

        /// <summary>
        /// Set before the load finishes, so a repeat call with the same id returns early even while
        /// loading or after a failed load.
        /// </summary>
        private string _npcId;

        [Inject]
        public SceneConfigModel sceneConfigModel { get; set; }

        [Inject]
        public TabTale.SceneManager.ISceneManager sceneManager { get; set; }

        [Inject]
        public TabTale.AssetManagement.IAssetManager assetManager { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();

            if (parentTransform == null)
            {
                parentTransform = transform;
            }
        }

        protected override void AddListeners()
        {
            base.AddListeners();

            _npcLoader.OnLoadEvent += OnNpcLoad;
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            _npcLoader.OnLoadEvent -= OnNpcLoad;
        }

        protected override void Start()
        {
            base.Start();

            if (shadow != null)
            {
                shadow.SetActive(false);
            }

            if (autoLoad && !tutorialStateModel.IsDailyGiftTutorialActive)
            {
                AutoLoad();
            }
        }

        /// <summary>
        /// Scene config wins over the field. Example: defaultNpcId "A" with config defaultNpc "B"
        /// gives "B"; a missing config or empty defaultNpc gives "A".
        /// </summary>
        protected string GetDefaultNpcId()
        {
            var npcId = defaultNpcId;

            var sceneConfig = sceneConfigModel.GetConfig(sceneManager.CurrentScene);

            if (sceneConfig != null && !sceneConfig.defaultNpc.IsNullOrEmpty())
            {
                npcId = sceneConfig.defaultNpc;
            }

            return npcId;
        }

        protected virtual void AutoLoad()
        {
            var npcId = GetDefaultNpcId();

            if (npcId.IsNullOrEmpty())
            {
                // Clearing the flag records that auto-loading was tried and found nothing.
                autoLoad = false;

                return;
            }

            SetNpc(npcId);
        }

        public void SetNpc(string npcId)
        {
            if (npcId.IsNullOrEmpty())
            {
                return;
            }

            if (_npcId == npcId)
            {
                return;
            }

            _npcId = npcId;

            if (_npc != null)
            {
                RemoveAvatar();
            }

            // get controller
            var controller = FindObjectOfType<ConversationController>();

            // Without a ConversationController in the scene the NPC still loads, but no
            // conversation view is registered.
            if (controller != null)
            {
                controller.AddConversationView(npcId, conversation);
            }

            autoLoad = false;

            var assetPath = NpcConfigData.GetResourcePath(npcId);

            _npcLoader.Load(assetPath);
        }

        /// <summary>
        /// Called by the loader when the asset request ends. A null asset is logged and leaves the
        /// parent and shadow as they were.
        /// </summary>
        private void OnNpcLoad(ResourceLoader<string, GameObject> loader)
        {
            var prefab = loader.Asset;

            if (prefab == null)
            {
                Logger.LogError("NpcAvatarZone", "SetNpc cannot find prefab " + loader.Data + " ,loading default");

                return;
            }

            parentTransform.gameObject.SetActive(true);

            _npc = Instantiate(prefab);

            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // parent instead of its world values.
            _npc.transform.SetParent(parentTransform, false);

            _animator = _npc.GetComponent<Animator>();

            if (shadow != null)
            {
                shadow.SetActive(true);
            }
        }

        /// <summary>
        /// _npcId is kept, so a later SetNpc with the same id returns early and does not reload.
        /// </summary>
        public void RemoveAvatar()
        {
            parentTransform.gameObject.SetActive(false);

            if (_npc != null)
            {
                Destroy(_npc);

                _npc = null;
            }

            if (shadow != null)
            {
                shadow.SetActive(false);
            }
        }

        public GameObject Npc { get { return _npc; } }

        public string NpcId { get { return _npcId; } }

        /// <summary>
        /// Null until a load finishes; it keeps the last value after RemoveAvatar.
        /// </summary>
        public Animator Animator { get { return _animator; } }
    }
}
