/*
 * Tutorial step that walks the player through buying an outfit. It points the hand at the buy
 * button and hides the conversation. A completed buy disables shop items, shows the tooltip, stops
 * scrolling and ends the step after two seconds. Closing the popup before any buy request steps
 * back instead.
 */
using UnityEngine;

namespace TabTale.CityGirl {
    // =======================================================================
    public class TutorialBuyOutfitCommand : TutorialStepCommand {
        [Inject] public OutfitItemBuyCompleteSignal outfitItemBuyCompleteSignal { get; set; }
        [Inject] public OutfitItemBuySignal outfitItemBuySignal { get; set; }
        [Inject] public InnerPopupToggleSignal toggleTagSignal { get; set; }

        private TouchToRotate _touchToRotate;

        public override void DoExecute() {
            base.DoExecute();

            ShowHand(TutorialHand.Location.BuyButton);
            HideConversation();

            // AddOnce handlers drop themselves after one dispatch. The toggle listener stays until
            // a buy request or a close removes it.
            outfitItemBuySignal.AddOnce(OnBuyOutfitRequest);
            outfitItemBuyCompleteSignal.AddOnce(OnBuyItemComplete);
            toggleTagSignal.AddListener(OnToggleTag);
        }

        private void OnBuyOutfitRequest(string id) {
            // Once a buy is requested, closing the popup no longer steps back.
            toggleTagSignal.RemoveListener(OnToggleTag);
        }

        private void OnBuyItemComplete(OutfitItemConfigData data) {
            Object.FindObjectOfType<TutorialToggleShopItems>().DisableShopItems();
            ShowTooltip();

            DisableScrolling();
            // The two-second delay keeps the tooltip visible before Finish hides it.
            LeanTween.delayedCall(2f, Finish);
        }

        private void Finish() {
            HideTooltip();
            ExecuteFinalStep();
        }

        private void OnToggleTag(bool isOpen, Vector3 tagPos) {
            if (isOpen == false) {
                toggleTagSignal.RemoveListener(OnToggleTag);
                outfitItemBuySignal.RemoveListener(OnBuyOutfitRequest);
                outfitItemBuyCompleteSignal.RemoveListener(OnBuyItemComplete);
                StepBack();
            }
        }
    }
}
