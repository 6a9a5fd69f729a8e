/*
 * Popup offering a discounted outfit pack for the current party. SetData stores the pack and fills
 * prices, the discount label, the dress-code title and the item rows. Open plays the panel's open
 * animation, moves the camera to the player's avatar and registers for back-button presses. Buying
 * dispatches the buy signal; a positive response closes the panel and dispatches the outfit-saved
 * message. Every close dispatches the completion signal with the purchase result. When the close
 * animation ends, the mask is hidden and the view's game object is destroyed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

using TabTale;

namespace TabTale.CityGirl {
    public class SuggestedOutfitView : GameView, IBackButtonListener {

        [Inject]
        public OutfitPackConfigModel    suggestedOutfitModel			{ get; set; }

        [Inject]
        public PartyCreateService       partyService	                { get; set; }

        [Inject]
        public BuySuggestedOutfitSignal buySuggestedOutfitSignal		{ get; set; }

        [Inject]
        public BuySuggestedOutfitResponse  buySuggestedOutfitResponseSignal  { get; set; }

        [Inject]
        public EventFeatureConfigModel eventFeatureConfigModel                  { get; set; }

        [Inject]
        public PartyOutfitSavedMsgSignal partyOutfitSavedMsgSignal				{ get; set; }

        [Inject]
        public SuggestedOutfitCompleteSignal    suggestedOutfitCompleteSignal	{ get; set; }

        [Inject]
        public TutorialStateModel        tutorialStateModel                      { get; set; }

        [Inject]
        public IBackButtonService            IBackButtonService                      { get; set; }

        [Inject]
        public OpenQuitDialogSignal      openQuitDialogSignal                    { get; set; }

        public Text                         uiBuyButtonText;
        public Text                         uiPartyName;
        public Text                         uiPriceBeforeDiscount;
        public Text                         uiPriceAfterDiscount;
        public Text                         uiDiscountPercent;

        public InnerPopUpOpenClose          popUp;

        public Button                       closeButton;

        public List<SuggestedOutfitItemView> itemViews = new List<SuggestedOutfitItemView>();

        /// <summary>
        /// Pack shown in the popup; until SetData runs, RefreshViews does nothing.
        /// </summary>
        private OutfitPackConfigData       _data;

        protected override void OnUnRegister ()
        {
            base.OnUnRegister ();

            // The listener is also removed in ClosePanel. Removing it here covers views torn down
            // without going through ClosePanel.
            IBackButtonService.RemoveListener (this);
        }

        protected override void AddListeners() {
            base.AddListeners();

            buySuggestedOutfitResponseSignal.AddListener (HandleBuyOutfitResponse);
            popUp.OnToggleAnimCompleteEvent += OnToggleAnimComplete;
        }
        
        protected override void RemoveListeners() {
            base.RemoveListeners();
            
            buySuggestedOutfitResponseSignal.RemoveListener (HandleBuyOutfitResponse);
            popUp.OnToggleAnimCompleteEvent -= OnToggleAnimComplete;
        }

        /// <summary>
        /// A false response leaves the panel open, so the player can still buy or close it.
        /// </summary>
        private void HandleBuyOutfitResponse (bool didBuy) {
            if (didBuy) {
                ClosePanel (didBuy);

                partyOutfitSavedMsgSignal.Dispatch ();
            }
        }

        /*============================================================================*/
        // Public Methods

        public void SetData(OutfitPackConfigData data) {
            _data = data;

            RefreshViews();
        }

        public void SetMask(GameObject mask) {
            popUp.maskGameObject = mask;
        }

        public void Open () {
            popUp.OpenPanel ();

            AdjustCamera();

            IBackButtonService.AddListener (this);
        }

        private void AdjustCamera () {
            // The camera target is the first AvatarHolder-tagged object that has a LocalAvatarZone
            // component. Without one, a warning is logged and both the camera and the panel are
            // left as they are.
            GameObject[] allObjs = GameObject.FindGameObjectsWithTag ("AvatarHolder");

            GameObject defaultObj = null;

            if (allObjs.Length == 0) {
                Debug.LogWarning ("AdjustCamera : Could not find AvatarHolder");
                return;
            }

            int i;
            for (i = 0; i < allObjs.Length; ++i) {
                if (allObjs[i].GetComponent<AvatarSystem.LocalAvatarZone>() != null) {
                    defaultObj = allObjs[i];
                    break;
                }
            }

            if (defaultObj == null) {
                Debug.LogWarning ("AdjustCamera : Could not find AvatarHolder of the Player");
                return;
            }

            // The camera aims 1.4 units to the right of the player's avatar.
            var target1 = defaultObj.transform.position.x + 1.4f;


            var moveCameraToPoint = GameObject.FindObjectOfType<MoveCameraToPoint> ();
            // With a MoveCameraToPoint in the scene, that component moves the camera. Otherwise,
            // running tweens on the main camera are cancelled and it is tweened directly over 0.5
            // seconds. In both branches AdjustInFocus runs first, so the panel is shifted for the
            // clamped position.
            if (moveCameraToPoint != null) {
                AdjustInFocus (target1);
                moveCameraToPoint.MoveCameraX (defaultObj.transform.position + new Vector3 (1.4f, 0, 0), true);
            } else {
                var camera = Camera.main.gameObject;
                
                LeanTween.cancel(camera);

                AdjustInFocus (target1);
                LeanTween.moveLocalX (camera, target1, 0.5f).setEase(LeanTweenType.easeInOutSine);
            }
        }

        /// <summary>
        /// When a FixCameraToBoundaries exists, clamps the target x between its left-most and
        /// right-most camera positions. If the right-most bound lowered the target by more than
        /// 0.01, both panel anchors move right by 0.113 times the difference. Example: target 10
        /// clamped to 8 gives diff 2 and shifts the anchors by 0.226. Raising the target via the
        /// left bound gives a negative diff and no shift.
        /// </summary>
        void AdjustInFocus (float target) {
            float originalTarget = target;
            
            var boundaries = GameObject.FindObjectOfType<FixCameraToBoundaries> ();
            if (boundaries) {
                target = Mathf.Max (boundaries.GetLeftMostCameraPosition (Mathf.Infinity), target);
                target = Mathf.Min (boundaries.GetRightMostCameraPosition (Mathf.Infinity), target);
            }

            float diff = originalTarget - target;
            Debug.LogWarning("diff = " + diff);

            if (diff > 0.01f) {
                float amount = 0.113f * diff;
                GetComponent<RectTransform>().anchorMax = new Vector2(GetComponent<RectTransform>().anchorMax.x + amount, GetComponent<RectTransform>().anchorMax.y);
                GetComponent<RectTransform>().anchorMin = new Vector2(GetComponent<RectTransform>().anchorMin.x + amount, GetComponent<RectTransform>().anchorMin.y);
            }
        }

        private void RefreshViews() {
            if (_data == null) {
                return;
            }

            // Only the first entry of each cost list is shown, so both lists must be non-empty.
            uiPriceAfterDiscount.text  = _data.costsAfterDiscount [0].value.ToString();
            uiPriceBeforeDiscount.text = _data.costsBeforeDiscount[0].value.ToString();
            uiDiscountPercent.text = _data.discount + "%\nOFF!";
            // A 100 percent discount labels the button FREE instead of Buy.
            uiBuyButtonText.text = _data.discount == 100 ? "FREE" : "Buy";

            SetDressCodeTitle (partyService.PartyData.dressCode);
            SetItemViewsData(_data.itemsInfo);

            // During an active tutorial in this scene, the close button is hidden.
            if (tutorialStateModel.IsTutorialActiveInCurrentScene) {
                closeButton.gameObject.SetActive (false);
            }
        }

        private void SetItemViewsData(List<OutfitItemConfigData> itemsInfo ) {
            for (int i = 0; i < itemViews.Count; i++) {
                // Rows beyond the pack's item count are hidden, and items beyond the number of
                // rows are not shown.
                if (itemsInfo.Count <= i) {
                    itemViews[i].gameObject.SetActive(false);
                } else {
                    var itemInfo = itemsInfo[i];
                    // Each row gets the item's rate points, name, first cost value and thumbnail
                    // asset path.
                    itemViews[i].SetData (itemInfo.ratePoints, itemInfo.name, itemInfo.costs[0].value, itemInfo.itemProperty.GetAssetThumb ());
                }
            }
        }
        
        private void SetDressCodeTitle(string dresscodeId) {
            string title = eventFeatureConfigModel.GetConfig (dresscodeId, true).name;
            uiPartyName.text = title;
        }

        public void BuySuggestedOutfit() {
            buySuggestedOutfitSignal.Dispatch(_data);
        }

        private void ClosePanel(bool didBuy) {
            // Completion is dispatched before the close animation starts. The mask turned on here
            // is switched off again in OnToggleAnimComplete after the animation finishes.
            suggestedOutfitCompleteSignal.Dispatch (didBuy);

            popUp.ClosePanel();

            if (popUp.maskGameObject != null) {
                popUp.maskGameObject.SetActive(true);
            }

            IBackButtonService.RemoveListener (this);
        }

        public void OnCloseButtonPressed() {
            ClosePanel(false);
        }

        /*============================================================================*/
        // Event Handlers

        private void OnToggleAnimComplete(bool isOpen) {
            // Open completions are ignored. A finished close hides the mask and destroys this
            // view, so a closed popup is never reopened.
            if (isOpen != true) {
                if (popUp != null && popUp.maskGameObject != null) {
                    popUp.maskGameObject.SetActive(false);
                }

                Destroy(this.gameObject);
            }
        }

        #region IBackButtonListener implementation

        public bool HandleBackButtonPress () {
            // During the party tutorial, the back button opens the quit dialog instead of closing
            // the popup. Returning true reports the press as handled in both cases.
            if (tutorialStateModel.IsPartyTutorialActive) {
                openQuitDialogSignal.Dispatch ();
            } else {
                OnCloseButtonPressed();
            }

            return true;
        }

        #endregion
    }

}
