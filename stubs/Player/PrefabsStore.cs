// Stand-in for the game's store prefab: a blank placeholder of the store panel, holding StoreView with its tab
// list (Cash, Diamonds, Energy), the ViewToggle of the tabs' panels (the cash, in-app and energy screens, each
// with its item list), a close button and a canvas, and the in-app screen's loading, error and blocking panels.
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildStorePanel()
        {
            var p = Prefab(StoreView.PathToResource, typeof(AppModalView), typeof(Canvas), typeof(ViewToggle), typeof(StoreView));
            var store = p.GetComponent<StoreView>();
            store.panels = p.GetComponent<ViewToggle>();
            store.tabListView = Child<StoreTabListView>(p, "Tabs");
            store.closeButton = Child<Button>(p, "Close").gameObject;
            var screens = new StoreScreenView[] { Child<StoreCashScreenView>(p, "Cash"), Child<StoreIAPScreenView>(p, "Diamonds"), Child<StoreEnergyScreenView>(p, "Energy") };
            store.panels.views = new GameObject[screens.Length];
            for (int i = 0; i < screens.Length; i++)
            {
                var tab = Child<StoreTabView>(store.tabListView.gameObject, screens[i].name);
                tab.id = screens[i].name;
                tab.gameObject.AddComponent<Toggle>();
                store.tabListView.gameObjectList.Add(tab.gameObject);
                store.panels.views[i] = screens[i].gameObject;
                screens[i].itemsList = Child<StoreItemsListView>(screens[i].gameObject, "Items");
                screens[i].itemsList.prefabData.itemPrefab = StoreItem();
                screens[i].content = screens[i].itemsList.gameObject;
            }
            var iap = (StoreIAPScreenView)screens[1];
            iap.loadingPanel = Child<Transform>(iap.gameObject, "Loading").gameObject;
            iap.errorPanel = Child<Transform>(iap.gameObject, "Error").gameObject;
            iap.uiErrorText = Child<Text>(iap.errorPanel, "Text");
            iap.eventBlockerPanel = Child<Transform>(iap.gameObject, "EventBlocker").gameObject;
            foreach (var panel in new[] { iap.loadingPanel, iap.errorPanel, iap.eventBlockerPanel })
                panel.SetActive(false);
        }

        /// <summary>An item of the store's lists: its price, what it gives and its buy button.</summary>
        private static GameObject StoreItem()
        {
            var item = new GameObject("StoreItem", typeof(StoreItemView));
            item.GetComponent<StoreItemView>().uiPrice = Child<Text>(item, "Price");
            item.GetComponent<StoreItemView>().uiProductVarNone = Child<Text>(item, "Product");
            Child<Button>(item, "Buy");
            return item;
        }
    }
}
