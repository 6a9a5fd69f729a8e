/*
 * Makes a scene object clickable to open a shop price tag. A click on its collider dispatches
 * placeHolderId through OpenShopPriceTagSignal. The click is ignored when a UGUI element is under
 * the pointer, while a background drag is in progress, or after Disable. The drag state arrives
 * from DragChangedSignal, which is subscribed only while listeners are registered.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale.AssetManagement;

namespace TabTale.CityGirl
{
    public class ShopItemView : GameView
    {
        public string shopName;
        public string placeHolderId; 
       
        [Inject]
        public OpenShopPriceTagSignal openTagSignal { get; set; }
        [Inject]
        public DragChangedSignal dragSignal { get; set; }
        [Inject]
        public SfxChannel sfxChannel { get; set; }
        [Inject]
        public GlobalSounds globalSounds { get; set; }
		[Inject]
        public OutfitItemConfigModel itemConfigModel { get; set; }
        [Inject]
        public IAssetManager assetManager { get; set; }

        private bool _isScrolling;
        private bool _disabled = false;

        protected override void OnRegister()
        {
            base.OnRegister();
            _isScrolling = false;
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            dragSignal.AddListener(OnDragBackground);
        }

        protected override void RemoveListeners()
        {
            dragSignal.RemoveListener(OnDragBackground);
            base.RemoveListeners();
        }

        /// <summary>
        /// Set true while the background is being dragged, so a release that ends a scroll does not
        /// count as a click.
        /// </summary>
        private void OnDragBackground(bool isDrag)
        {
            _isScrolling = isDrag;
        }

        /// <summary>
        /// Unity calls this when the mouse is released over the same collider it was pressed on.
        /// The checks below filter out UI touches, scrolls and disabled views.
        /// </summary>
        private void OnMouseUpAsButton()
        {
            if (TouchUtils.IsTouchingUGUI())
                return;

            if (_isScrolling)
                return;

            if (_disabled)
                return;

            // Sends placeHolderId, not shopName; ShopTagView.OnOpenTag receives it as the item id.
            openTagSignal.Dispatch(placeHolderId);
        }
        public void Disable() 
        {
            _disabled = true;
        }
        public void Enable()
        {
            _disabled = false;
        }
    }
}
