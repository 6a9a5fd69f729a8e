// Stand-in for the app area's prefab assets (see Prefabs.cs): blank placeholders holding the views and the fields
// their code reads, and the shared UI sounds asset, blank.
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildQuitDialog()
        {
            var p = Prefab("Dialogs/QuitDialogCanvas", typeof(QuitDialogView));
            var view = p.GetComponent<QuitDialogView>();
            view.uiTitle = Child<Text>(p, "Title");
            view.uiMessage = Child<Text>(p, "Message");
        }

        private static void BuildChooseUserNameDialog()
        {
            var p = Prefab("Tutorial/ChooseUserNameDialog", typeof(ChooseUserNameDialogView));
            var view = p.GetComponent<ChooseUserNameDialogView>();
            view.inputField = Child<InputField>(p, "Input");
            view.placeHolder = Child<Text>(p, "Placeholder");
            view.caretText = new GameObject("Caret", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            view.caretText.transform.SetParent(p.transform);
        }

        private static void BuildDailyGiftPanel()
        {
            var p = Prefab("DailyGift/DailyGift_Panel", typeof(DailyGiftView));
            var view = p.GetComponent<DailyGiftView>();
            view.cashIcon = Icon();
            view.diamond = Icon();
            view.energy = Icon();
            view.xp = Icon();
            view.followers = Icon();
            view.closeButton = Child<Button>(p, "Close");
            view.boxContentHelpText = Child<Text>(p, "HelpText");
            view.dayProgressAnimators = new Animator[5];
            for (int i = 0; i < 5; ++i)
                view.dayProgressAnimators[i] = Child<Animator>(p, "Day" + i);
            view.giftButtons = new GiftButton[8];
            for (int i = 0; i < 8; ++i)
            {
                var box = Child<GiftButton>(p, "Gift" + i);
                box.ButtonAnimator = Child<Animator>(box.gameObject, "Box");
                box.ButtonAnimator.gameObject.AddComponent<Button>();
                box.BtnOnTransform = Child<Animator>(box.gameObject, "On").transform;
                box.PrizeIconImage = Child<Image>(box.gameObject, "Prize");
                box.PrizeIconTransform = box.PrizeIconImage.transform;
                box.PrizeIconText = Child<Text>(box.PrizeIconImage.gameObject, "Amount");
                box.DressImageTransform = Child<RectTransform>(box.gameObject, "Dress");
                view.giftButtons[i] = box;
            }
            var buttons = view.collectButtons = Child<CollectButtons>(p, "CollectButtons");
            buttons.CollectButtonTransform = Child<Button>(buttons.gameObject, "Collect").transform;
            buttons.CollectAllButtonTransform = Child<Button>(buttons.gameObject, "CollectAll").transform;
            buttons.CollectAllDoneButtonTransform = Child<Button>(buttons.gameObject, "CollectAllDone").transform;
            buttons.PickMoreOrDoneButtonsTransform = Child<RectTransform>(buttons.gameObject, "PickMoreOrDone");
            buttons.OpenAnotherButtonTransform = Child<Button>(buttons.gameObject, "OpenAnother").transform;
            buttons.OpenAnotherValueText = Child<Text>(buttons.gameObject, "OpenAnotherValue");
        }

        private static void BuildRateUsPanel()
        {
            var p = Prefab("RateUs/RateUsPanel", typeof(RateUsPanelView));
            p.GetComponent<RateUsPanelView>().dontShowAgainToggle = Child<Toggle>(p, "DontShowAgain");
        }

        /// <summary>The shared UI sounds that GameContext binds: blank, with no clips.</summary>
        private static void BuildGlobalSounds()
        {
            Resources.Register("Sounds/GlobalSounds", ScriptableObject.CreateInstance<GlobalSounds>());
        }

        private static Sprite Icon()
        {
            return Sprite.Create(new Texture2D(1, 1, TextureFormat.ARGB32, false), new Rect(0, 0, 1, 1), Vector2.zero);
        }
    }
}
