// Stand-in for the closet and shop area's prefab assets (see Prefabs.cs): the closet panel that OpenClosetCommand pools
// when the scene holds none (tabs, categories, item cells, buttons) and the tooltip a locked shop entrance shows; blank
// placeholders holding the views and the fields their code reads.
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildInventoryPanel()
        {
            var p = Prefab("InventoryPanel/InventoryPanel", typeof(RectTransform), typeof(InnerPopUpOpenClose), typeof(LocalInventoryIdentityView), typeof(InventoryPanelView));
            var panel = p.GetComponent<InventoryPanelView>();
            panel.topTabs = Child<GoToggleViewList>(p, "TopTabs");
            foreach (var tab in new[] { "Clothing", "Accessories" })
                panel.topTabs.gameObjectList.Add(Child<GoToggle>(panel.topTabs.gameObject, tab).gameObject);
            panel.categoriesList = Child<CustomizationCategoryListView>(p, "Categories");
            var category = new GameObject("Category", typeof(CustomizationCategoryView), typeof(Toggle));
            category.GetComponent<CustomizationCategoryView>().title = Child<Text>(category, "Title");
            panel.categoriesList.prefabData.itemPrefab = category;
            panel.closePanelButton = Child<Button>(p, "Close").gameObject;
            panel.saveForPartyButton = Child<Button>(p, "SaveForParty").gameObject;
            panel.bottomButtons = Child<InventoryButtons>(p, "BottomButtons");

            var closet = p.GetComponent<LocalInventoryIdentityView>();
            closet.scrollObj = Child<RectTransform>(p, "Scroll").gameObject;
            closet.inventoryItemList = Child<InventoryItemList>(closet.scrollObj, "Items");
            closet.inventoryItemList.prefabData.itemPrefab = InventoryCell();
            closet.uiButtonUndressAll = Child<Button>(panel.bottomButtons.gameObject, "UndressAll");
            closet.uiButtonGoShopping = Child<Button>(panel.bottomButtons.gameObject, "GoShopping");
            closet.bottomButtons = panel.bottomButtons.gameObject;
            closet.borrowInfoPanel = Child<BorrowedItemInfoPanel>(p, "BorrowInfo");
            closet.loadingAnim = Child<Animator>(p, "Loading").gameObject;
        }

        /// <summary>The closet's item cell: its toggle, thumbnail holder, style points, background and borrow parts.</summary>
        private static GameObject InventoryCell()
        {
            var cell = new GameObject("Item", typeof(RectTransform), typeof(InventoryItemView), typeof(Toggle), typeof(Animator));
            var view = cell.GetComponent<InventoryItemView>();
            view.thumbnailHolder = Child<RectTransform>(cell, "Thumbnail").gameObject;
            view.styleTxt = Child<Text>(cell, "Style");
            view.imgBackground = Child<Image>(cell, "Background");
            view.borrowOfferView = Child<RectTransform>(cell, "BorrowOffer").gameObject;
            view.borrowButton = Child<Button>(view.borrowOfferView, "Borrow");
            view.borrowButtonText = Child<Text>(view.borrowButton.gameObject, "Text");
            view.borrowedView = Child<RectTransform>(cell, "Borrowed").gameObject;
            view.borrowTimeLeft = Child<CountDownView>(view.borrowedView, "TimeLeft");
            view.borrowTimeLeft.uiDefaultText = Child<Text>(view.borrowTimeLeft.gameObject, "Text");
            return cell;
        }

        private static void BuildToolTipHolder()
        {
            var p = Prefab("GenericUI/ToolTipHolder", typeof(RectTransform));
            var tip = Child<ToolTipView>(p, "ToolTip");
            tip.messageText = Child<Text>(tip.gameObject, "Message");
        }
    }
}
