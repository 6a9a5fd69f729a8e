// Stand-in for the visit area's prefab assets (see Prefabs.cs): blank placeholders holding the views and the fields
// their code reads.
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildLoadingDialog()
        {
            Prefab(BlockingLoadingDialogView.PATH, typeof(BlockingLoadingDialogView));
        }

        private static void BuildBorrowExpiredModal()
        {
            var p = Prefab(BorrowExpiredModal.PATH, typeof(BorrowExpiredModal));
            var view = p.GetComponent<BorrowExpiredModal>();
            view.uiTitle = Child<Text>(p, "Title");
            view.uiMessage = Child<Text>(p, "Message");
            view.extendButton = Child<Button>(p, "Extend");
            view.extendButtonText = Child<Text>(p, "ExtendText");
            view.okButton = Child<Button>(p, "Ok");
            view.extendCostView = Child<CostBoxView>(p, "ExtendCost");
            view.extendCostView.amountTxt = Child<Text>(view.extendCostView.gameObject, "Amount");
            view.extendCostView.image = Child<Image>(view.extendCostView.gameObject, "Icon");
            var holder = new GameObject("Thumbnail");
            holder.transform.SetParent(p.transform);
            view.thumbnailHolder = holder.transform;
        }

        /// <summary>The thumbnail the expired-borrow modal shows of the item a visit's test borrows (no art).</summary>
        private static void BuildBorrowedItemThumbnail()
        {
            Prefab(TabTale.CityGirl.ItemPropertyData.GetAssetThumb("OutfitItems/Torso/CropTop/CropTop"));
        }
    }
}
