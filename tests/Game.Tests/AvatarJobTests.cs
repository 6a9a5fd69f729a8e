/*
 * Tests for the avatar's jobs, each run against a GameRun that starts the game into Home: the
 * closet, the leave-home check, the shop's try-on and purchase, buying without enough cash, makeup
 * and hair purchases, and the diamond store. Each test builds only the scene objects a view reads,
 * using JobScenes.Part on a bare GameObject. It then acts by dispatching a signal or calling a
 * view's click handler directly. GameRun.RunUntil pumps the game until a condition holds or a step
 * limit runs out. A condition of false simply advances that many steps. Persistence is checked
 * either by Restart and reading the new run's models, or by ForceImmediateSync and polling the
 * server's stored player state.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.CityGirl;
using TabTale.SceneManager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Avatar jobs (closet, leaving home, shop, makeup, store), each from the game started into Home.</summary>
    [Collection("Engine")]
    public class AvatarJobTests
    {
        /// <summary>
        /// Dresses the avatar from the closet, then checks that the outfit survives a restart and
        /// that UndressAll strips it.
        /// </summary>
        [Fact]
        public void TheClosetListsItsCategoriesAndOwnedItemsATapOnACellWearsItItIsThereAfterARestartAndUndressAllTakesAllOff()
        {
            using (var run = new GameRun())
            {
                var outfit = run.Get<OutfitStateModel>();
                // Owning CanvasShoes gives the shoe category a second cell beside BasicSneakers;
                // the count of two and the sorted ids below depend on this.
                run.Get<InventoryStateModel>().AddItemToInventory(run.Get<OutfitItemConfigModel>().GetConfig("CanvasShoes"));
                // Home's pieces the closet reads: her avatar's holder, the UI root, the mask, the rotate control and the camera.
                var home = new GameObject("Home");
                JobScenes.Part<TabTale.CityGirl.AvatarSystem.LocalAvatarZone>(home, "AvatarHolder").gameObject.tag = "AvatarHolder";
                JobScenes.Part<RectTransform>(home, "UI").gameObject.tag = "OverlayUIRoot";
                // The MaskHolder's mask is the Mask part's GameObject, not the RectTransform
                // itself.
                JobScenes.Part<MaskHolder>(home, "MaskHolder").mask = JobScenes.Part<RectTransform>(home, "Mask").gameObject;
                JobScenes.Part<AvatarRotateController>(home, "Rotate").gameObject.AddComponent<TouchToRotate>();
                JobScenes.Part<Camera>(home, "Camera").gameObject.tag = "MainCamera";

                // The closet (the scene holds none: the command makes it from its prefab); the closet door's animation opens it.
                run.Get<OpenClosetSignal>().Dispatch();
                // The command instantiates the closet, so the test has no reference to it and
                // finds it by type.
                var closet = Object.FindObjectOfType<InventoryPanelView>();
                var door = home.AddComponent<HomeClosetAnimationListener>();
                door.openClosePanel = closet.GetComponent<InnerPopUpOpenClose>();
                // Calling OnAnimationEnd directly stands in for the door animation's end event,
                // which opens openClosePanel.
                door.OnAnimationEnd();
                var cells = closet.GetComponent<LocalInventoryIdentityView>().inventoryItemList;
                // Her clothing's categories, shoes first, and her shoes, each cell with its thumbnail.
                Assert.True(GameRun.RunUntil(() => cells.ItemList.Count == 2 && cells.ItemList.All(c => c.thumbnailHolder.transform.childCount == 1), 100));
                Assert.Equal(new[] { "Feet", "Legs", "Skirt", "Torso", "Body" }, closet.categoriesList.ItemList.Select(c => c.GetId()));
                // The cells are sorted before comparing, so only which items are listed is
                // checked, not their order.
                Assert.Equal(new[] { "BasicSneakers", "CanvasShoes" }, cells.ItemList.Select(c => c.GetId()).OrderBy(id => id));

                // A null pointer event is enough to fire the Toggle's click. The asserts show that
                // CanvasShoes replace BasicSneakers in the shoe slot while BasicJeans stay on.
                cells.ItemList.Single(c => c.GetId() == "CanvasShoes").GetComponent<Toggle>().OnPointerClick(null);

                Assert.True(outfit.IsWearingItem("CanvasShoes"));
                Assert.False(outfit.IsWearingItem("BasicSneakers"));
                Assert.True(outfit.IsWearingItem("BasicJeans"));

                // Left on its accessories tab and closed, the closet opens again on her clothing.
                closet.topTabs.gameObjectList[1].GetComponent<GoToggle>().OnPointerClick(null);
                // Feet disappearing from the categories proves the tab switch actually changed the
                // list.
                Assert.DoesNotContain("Feet", closet.categoriesList.ItemList.Select(c => c.GetId()));
                // Closing and then ending the door animation again reopens the closet. The
                // asserted category list shows it came back on the clothing tab.
                closet.CheckValidityAndClose();
                door.OnAnimationEnd();
                Assert.Equal(new[] { "Feet", "Legs", "Skirt", "Torso", "Body" }, closet.categoriesList.ItemList.Select(c => c.GetId()));

                run.Restart();

                // The model is fetched again after the restart, so the checks read the restarted
                // run's state.
                outfit = run.Get<OutfitStateModel>();
                Assert.True(outfit.IsWearingItem("CanvasShoes"));
                Assert.False(outfit.IsWearingItem("BasicSneakers"));

                // UndressAll is dispatched straight on the restarted run; IsNaked must then hold.
                run.Get<UndressAllSignal>().Dispatch();

                Assert.True(outfit.IsNaked());
            }
        }

        /// <summary>
        /// Leaving Home while undressed shows a dialog and keeps the scene. Leaving after dressing
        /// loads Map and leaves no modal open.
        /// </summary>
        [Fact]
        public void LeaveHomeShowsTheDialogWhenUndressedAndLoadsTheNextSceneWhenDressed()
        {
            using (var run = new GameRun())
            {
                var scenes = run.Get<ISceneManager>();
                var modals = run.Get<IModalityManager>();
                var button = new GameObject("LeaveHomeBtn").AddComponent<LeaveHomeBtn>();
                button.goToScene = "Map";
                run.Get<UndressAllSignal>().Dispatch();

                button.OnClick();
                // A condition that never holds just pumps 40 steps, which gives the dialog time to
                // open.
                GameRun.RunUntil(() => false, 40);

                // The dialog is looked up by its modal id and cast to AppModalHandle to reach its
                // view.
                var dialog = ((AppModalHandle)modals.GetById("GeneralDialog")).View.GetComponent<GeneralDialogView>();
                Assert.Equal("Get dressed before you go out.", dialog.message.text);
                Assert.Equal("Home", scenes.CurrentScene);

                // The OK button is picked by the text of its child Text label; Single fails if
                // there is not exactly one.
                dialog.GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.GetComponentInChildren<UnityEngine.UI.Text>()?.text == "OK").OnPointerClick(null);
                // Wearing these three basic items is what lets the second click leave.
                foreach (var item in new[] { "BasicSneakers", "BasicJeans", "BasicTee" })
                    run.Get<InventoryItemSelectedSignal>().Dispatch(item, false);
                button.OnClick();

                // Loading a scene spans many steps, so the wait needs both the name Map and the
                // ready flag, within 400 steps.
                Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "Map" && scenes.IsCurrentSceneReady, 400));
                // No open modal shows that OK really closed the dialog.
                Assert.False(modals.IsOpen);
            }
        }

        /// <summary>
        /// Tapping a shop item tries it on without buying it. The tag's Buy then charges its price
        /// of 100 once and makes the item owned. A second tap shows it sold out.
        /// </summary>
        [Fact]
        public void ATapOnAShopItemTriesItOnAndOwnsNothingAndTheTagsBuyLowersCashByItsCostAndOwnsIt()
        {
            using (var run = new GameRun())
            {
                var currency = run.Get<CurrencyStateModel>();
                var inventory = run.Get<InventoryStateModel>();
                int cash = currency.GetQuantity("Cash");
                var outfit = run.Get<OutfitStateModel>();
                // The shop's pieces: her avatar on its stand, the canvas shoes on display and the price tag.
                var shop = new GameObject("Shop");
                // Awake and OnEnable on an inactive GameObject's components wait until it is
                // activated. Keeping the shop inactive lets every tag field be wired before they
                // run.
                shop.SetActive(false);
                JobScenes.Part<TabTale.CityGirl.AvatarSystem.LocalAvatarZone>(shop, "Avatar").gameObject.AddComponent<TabTale.CityGirl.AvatarSystem.AvatarStand>();
                var item = JobScenes.Part<ShopItemView>(shop, "CanvasShoes");
                item.placeHolderId = "CanvasShoes";
                var tag = JobScenes.Part<InnerPopUpOpenClose>(shop, "Tag").gameObject.AddComponent<ShopTagView>();
                tag.nameTxt = JobScenes.Part<Text>(tag.gameObject, "Name");
                tag.icon = JobScenes.Part<RectTransform>(tag.gameObject, "Icon").gameObject;
                tag.buyBtn = JobScenes.Part<Button>(tag.gameObject, "Buy");
                // With no prefab wiring, the Buy button's click has to be hooked to OnBuyClick
                // here.
                tag.buyBtn.onClick.AddListener(tag.OnBuyClick);
                tag.discountBtn = JobScenes.Part<Button>(tag.gameObject, "Discount");
                tag.soldout = JobScenes.Part<RectTransform>(tag.gameObject, "SoldOut").gameObject;
                tag.price = JobScenes.Part<PriceUI>(tag.gameObject, "Price");
                tag.price.amountTxt = JobScenes.Part<Text>(tag.price.gameObject, "Amount");
                tag.price.currencyIcon = JobScenes.Part<GoToggle>(tag.price.gameObject, "Currency");
                tag.stylePointsTxt = JobScenes.Part<Text>(tag.gameObject, "Style");
                tag.lockedPanel = JobScenes.Part<RectTransform>(tag.gameObject, "Locked").gameObject;
                tag.lockedTxt = JobScenes.Part<Text>(tag.lockedPanel, "Text");
                tag.loading = JobScenes.Part<RectTransform>(tag.gameObject, "Loading").gameObject;
                shop.SetActive(true);
                // OnMouseUpAsButton is non-public, so the tap on the item is invoked through
                // reflection.
                System.Action tap = () => typeof(ShopItemView).GetMethod("OnMouseUpAsButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(item, null);

                // The tag opens on her in the shoes, with their icon and price; Buy waits for both.
                tap();
                Assert.True(GameRun.RunUntil(() => tag.buyBtn.interactable, 200));
                // The displayed price of 100 is the amount later taken from cash.
                Assert.Equal("100", tag.price.amountTxt.text);
                Assert.Equal(1, tag.icon.transform.childCount);
                Assert.True(outfit.IsWearingItem("CanvasShoes"));
                // Trying the shoes on must leave them unowned and the cash untouched.
                Assert.False(inventory.HasOwnedItem("CanvasShoes"));
                Assert.Equal(cash, currency.GetQuantity("Cash"));

                // The click is synchronous here: cash and ownership change before any step is
                // pumped.
                tag.buyBtn.OnPointerClick(null);

                Assert.Equal(cash - 100, currency.GetQuantity("Cash"));
                Assert.True(inventory.HasOwnedItem("CanvasShoes"));
                // Tapped again, the tag shows them sold out, with no Buy.
                GameRun.RunUntil(() => false, 5);
                tap();
                Assert.True(tag.soldout.activeSelf);
                Assert.False(tag.buyBtn.gameObject.activeSelf);
                // Cash is still 100 lower, so the second tap charged nothing.
                Assert.Equal(cash - 100, currency.GetQuantity("Cash"));
            }
        }
        /// <summary>
        /// Buying shoes that cost more than the cash held changes nothing and asks the store to
        /// open for Cash.
        /// </summary>
        [Fact]
        public void WithTooLittleCashNothingIsChargedAndTheStoreIsAsked()
        {
            using (var run = new GameRun())
            {
                var currency = run.Get<CurrencyStateModel>();
                // Removing the current cash minus 50 leaves exactly 50. For example, 300 in hand
                // means 250 are removed.
                currency.DecreaseCash(currency.GetQuantity("Cash") - 50);
                OpenStoreData asked = null;
                // The listener keeps the OpenStoreData it is dispatched with. If the store is
                // never asked, asked stays null and the costType check throws.
                run.Get<OpenStoreSignal>().AddListener(d => asked = d);

                // The buy signal is dispatched directly, without the shop tag, for shoes that cost
                // 100 against 50 held.
                run.Get<OutfitItemBuySignal>().Dispatch("CanvasShoes");

                Assert.Equal(50, currency.GetQuantity("Cash"));
                Assert.False(run.Get<InventoryStateModel>().HasOwnedItem("CanvasShoes"));
                Assert.Equal("Cash", asked.costType);
            }
        }

        /// <summary>
        /// Approving two makeup purchases takes their combined 160 cash, wears each one on its
        /// target and saves both to the server.
        /// </summary>
        [Fact]
        public void BuyingMakeupAndHairLowersCashByTheirCostsAndTheyAreWornAndSaved()
        {
            using (var run = new GameRun())
            {
                var currency = run.Get<CurrencyStateModel>();
                var makeup = run.Get<MakeupStateModel>();
                int cash = currency.GetQuantity("Cash");
                var configs = run.Get<MakeupItemConfigModel>();

                // The salon's makeup panel (not in src) dispatches this when the player approves the purchase.
                run.Get<ApprovePurchaseSignal>().Dispatch(configs.GetConfig("SoftGlow", true));
                run.Get<ApprovePurchaseSignal>().Dispatch(configs.GetConfig("HighPonytail", true));

                Assert.Equal(cash - 160, currency.GetQuantity("Cash"));
                // Each target holds exactly one item: SoftGlow on EyeShade and HighPonytail on
                // Hair.
                Assert.Equal(new[] { "SoftGlow" }, makeup.GetState().items.Where(i => i.IsOfTarget("EyeShade")).Select(i => i.id));
                Assert.Equal(new[] { "HighPonytail" }, makeup.GetState().items.Where(i => i.IsOfTarget("Hair")).Select(i => i.id));
                // ForceImmediateSync starts the upload. The server copy is then polled for up to
                // 400 steps, and must show both items in makeupState and the lowered cash in
                // currencyState.
                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => server.State("makeupState").ToJsonString().Contains("HighPonytail") && server.State("makeupState").ToJsonString().Contains("SoftGlow") && (int)server.State("currencyState")["cash"] == cash - 160, 400));
            }
        }

        /// <summary>
        /// Diamonds buy an energy pack and a cash pack. Collecting the resulting pickups twice
        /// credits them once, and an unaffordable purchase charges nothing.
        /// </summary>
        [Fact]
        public void DiamondsBuyEnergyAndCashOnce()
        {
            using (var run = new GameRun())
            {
                var currency = run.Get<CurrencyStateModel>();
                var player = run.Get<PlayerStateModel>();
                // Ten energy is spent first, so energy starts below its starting value when the
                // pack adds 5.
                player.UseEnergy(10);
                int diamonds = currency.GetQuantity("Diamonds");
                int energy = player.GetState().energy;
                int cash = currency.GetQuantity("Cash");

                var modals = run.Get<IModalityManager>();
                var hud = JobScenes.Hud();

                // +Energy opens the store on its energy tab; the pack's buy button spends its diamonds and closes the store.
                hud.OnEnergyBarClicked();
                var pack = JobScenes.StoreItem(modals, "Energy", "EnergyPack1");
                // The pack's texts read its diamond price of 2 and its 5 energy.
                Assert.Equal(new[] { "2", "5" }, new[] { pack.uiPrice.text, pack.uiProductVarNone.text });
                pack.GetComponentInChildren<UnityEngine.UI.Button>().OnPointerClick(null);
                // The buy closes the store: the wait passes when the store's modal is gone.
                Assert.True(GameRun.RunUntil(() => modals.GetById(StoreView.PathToResource) == null, 100));
                hud.OnCashBarClicked();
                var sale = JobScenes.StoreItem(modals, "Cash", "CashPack1");
                // The sale costs 5 diamonds for 500 cash.
                Assert.Equal(new[] { "5", "500" }, new[] { sale.uiPrice.text, sale.uiProductVarNone.text });
                sale.GetComponentInChildren<UnityEngine.UI.Button>().OnPointerClick(null);
                GameRun.RunUntil(() => false, 100);
                // The pickups land on the HUD: each pending reward is collected (twice here: credited once).
                var pending = run.Get<PendingRewardsStateModel>().GetState().items.ToList();
                // The same snapshot of pending rewards is collected twice. The totals below prove
                // the second collect adds nothing.
                run.Get<CollectPendingRewardsSignal>().Dispatch(pending);
                run.Get<CollectPendingRewardsSignal>().Dispatch(pending);

                // The two purchases took 2 + 5 = 7 diamonds in all.
                Assert.Equal(diamonds - 2 - 5, currency.GetQuantity("Diamonds"));
                Assert.Equal(energy + 5, player.GetState().energy);
                Assert.Equal(cash + 500, currency.GetQuantity("Cash"));
                // 3 diamonds are too few for the sale: nothing is charged or credited and the diamonds tab opens.
                sale.GetComponentInChildren<UnityEngine.UI.Button>().OnPointerClick(null);
                Assert.Equal(diamonds - 2 - 5, currency.GetQuantity("Diamonds"));
                // Finding a product on the Diamonds tab shows that tab was opened.
                Assert.NotNull(JobScenes.StoreItem(modals, "Diamonds", "com.example.citygirl.pack1"));
                Assert.Equal(cash + 500, currency.GetQuantity("Cash"));
                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                // The server must end with the same +500 cash and +5 energy as the client.
                Assert.True(GameRun.RunUntil(() => (int)server.State("currencyState")["cash"] == cash + 500 && (int)server.State("playerState")["energy"] == energy + 5, 400));
            }
        }
    }
}
