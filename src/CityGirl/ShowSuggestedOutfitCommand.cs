/*
 * Shows a loading dialog with no close button, then finds or creates a mask holder and turns its
 * mask on. Next it builds the suggested-outfit panel, hidden, under the overlay UI root, and
 * dispatches the pack's item ids so they are previewed on the avatar. The command retains itself
 * until one of two avatar signals answers. On success the dialog closes, the panel opens and
 * avatar rotation is shown. On failure the panel is destroyed, the dialog closes and completion is
 * dispatched with false. Either path releases the command.
 */
namespace TabTale.CityGirl
{
    using TabTale.CityGirl.AvatarSystem;
    using TabTale.AssetManagement;
    using strange.extensions.command.impl;
    using TabTale;
    using UnityEngine;
    using UnityEngine.UI;

    public class ShowSuggestedOutfitCommand : RetainableCommand
    {
        [Inject]
        public OutfitItemPreviewSignal outfitPreviewSignal { get; set; }

        [Inject]
        public IAssetManager assetsManager { get; set; }

        [Inject]
        public PartyService partyService { get; set; }

        [Inject]
        public OutfitPackConfigData outfitPackConfig { get; set; }

        [Inject]
        public IGeneralDialogService generalDialog { get; set; }

        [Inject]
        public AvatarOutfitChangesApplied avatarOutfitChangesApplied { get; set; }

        [Inject]
        public AvatarOutfitChangesFailed avatarOutfitChangesFailed { get; set; }

        [Inject]
        public TextConfigModel textConfigModel { get; set; }

        [Inject]
        public ShowAvatarRotateSignal showAvatarRotateSignal { get; set; }

        [Inject]
        public SuggestedOutfitCompleteSignal suggestedOutfitCompleteSignal { get; set; }

        [Inject]
        public SuggestedOutfitPanelVisibleSignal suggestedOutfitVisibleSignal { get; set; }

        [Inject]
        public bool disableHudToggling { get; set; }

        private IModalHandle _modalgHnd;
        private SuggestedOutfitView _suggestedOutfitView;
        private GameObject maskHolderGO;

        public override void Execute()
        {
            // The result arrives later through the avatar signals, so the command must outlive
            // Execute; each handler calls Release to end it.
            Retain();

            var data = new GeneralDialogData
            {
                title = textConfigModel.GetText("SuggestedOutfitLoadTitle", "Styling"),
                message = textConfigModel.GetText("SuggestedOutfitLoadMessage", "Searching for the prefect outfit for this party...."),
                hasCloseButton = false
            };
            // The handle is kept so that whichever signal handler runs can close this dialog.
            _modalgHnd = generalDialog.Show(data);

            SetupMask();
            maskHolderGO.GetComponent<MaskHolder>().mask.SetActive(true);

            // The panel is built before the preview is dispatched, so _suggestedOutfitView is
            // already set when either handler uses it.
            InitSuggestedOutfitPanel(outfitPackConfig);
            PreviewItemsOnAvatar(outfitPackConfig);
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            avatarOutfitChangesApplied.AddListener(OnAvatarOutfitChangesApplied);
            avatarOutfitChangesFailed.AddListener(OnAvatarOutfitChangesFailed);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            avatarOutfitChangesFailed.RemoveListener(OnAvatarOutfitChangesFailed);
            avatarOutfitChangesApplied.RemoveListener(OnAvatarOutfitChangesApplied);
        }

        void InitSuggestedOutfitPanel(OutfitPackConfigData outfitPackConfigData)
        {
            var prefab = assetsManager.GetResource<GameObject>("Party/SuggestedOutfitPanel");
            var view = GameObject.Instantiate(prefab);
            // The panel stays inactive until OnAvatarOutfitChangesApplied calls Open on it.
            view.SetActive(false);

            GameObject topCanvasRootPanel = GameObject.FindGameObjectWithTag("OverlayUIRoot");
            view.transform.SetParent(topCanvasRootPanel.transform, false);
            // Index 0 makes it the first child of the overlay root, so later siblings draw on top
            // of it.
            view.transform.SetSiblingIndex(0);

            _suggestedOutfitView = view.GetComponent<SuggestedOutfitView>();
            // Only when the flag is true is the popup told to leave HUD elements visible;
            // otherwise the prefab's setting stands.
            if (disableHudToggling == true)
            {
                view.GetComponent<InnerPopUpOpenClose>().hideHudElements = false;
            }

            _suggestedOutfitView.SetData(outfitPackConfigData);
        }

        void PreviewItemsOnAvatar(OutfitPackConfigData outfitPackConfigData)
        {
            outfitPreviewSignal.Dispatch(outfitPackConfigData.itemsIds);
        }

        void OnAvatarOutfitChangesApplied()
        {
            _modalgHnd.Close();
            _suggestedOutfitView.Open();
            showAvatarRotateSignal.Dispatch(true);
            Release();
        }

        void OnAvatarOutfitChangesFailed()
        {
            // On failure the panel was never opened, so it is destroyed rather than left inactive
            // in the overlay.
            GameObject.Destroy(_suggestedOutfitView.gameObject);
            _modalgHnd.Close();
            suggestedOutfitCompleteSignal.Dispatch(false);
            Release();
        }

        void SetupMask()
        {
            // Attempt to find it in the scene and if not, instanciate from prefab.
            var maskHolderInScene = GameObject.FindObjectOfType<MaskHolder>();
            // An existing holder is reused, so repeated runs do not create more mask objects.
            if (maskHolderInScene != null)
            {
                maskHolderGO = maskHolderInScene.gameObject;
            }
            else
            {
                maskHolderGO = Object.Instantiate(Resources.Load("MaskHolder", typeof(GameObject))) as GameObject;
                var mask = Object.Instantiate(Resources.Load("MaskCanvas", typeof(GameObject))) as GameObject;
                // The mask is stretched to ten times its width and twice its height, so a 100 by
                // 50 rect becomes 1000 by 100.
                mask.GetComponent<RectTransform>().SetSize(new Vector2(mask.GetComponent<RectTransform>().GetSize().x * 10f,
                                                                       mask.GetComponent<RectTransform>().GetSize().y * 2f));
                // A clear colour keeps the mask invisible while it is still present in the UI.
                mask.GetComponentInChildren<Image>().color = Color.clear;
                // It starts inactive; Execute turns it on right after SetupMask returns.
                mask.SetActive(false);

                // The new mask is stored on the holder, so Execute reaches it through
                // MaskHolder.mask in both branches.
                maskHolderGO.GetComponent<MaskHolder>().mask = mask;
            }
        }
    }
}
