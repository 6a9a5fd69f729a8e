/*
 * Modal that announces a skill level-up with the skill's name, new level and icon. It has no close
 * button, so the OK button is the way out. Clicking OK closes the modal and then dispatches a
 * signal so listeners learn the panel has closed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class SkillLevelUpPanel : BaseModalView, IModalDataReciver<SkillData>
	{
		[Inject]
		public FinishedSkillPanelClosedSignal finishedSkillPanelClosedSignal { get; set; }

		public Text message;

		public Button uiOkButton;

		public Image icon;

		public void SetData(SkillData data)
		{
			message.text = data.GetSkillName() + " improved to level " + data.level;
            IconUtils.SetSkillIcon(icon, data.GetSkillId());
		}

        protected override void AddListeners()
        {
            base.AddListeners();
            uiOkButton.onClick.AddListener(OnButtonClick);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            // RemoveAllListeners clears every click listener on the button, not just the one added
            // here.
            uiOkButton.onClick.RemoveAllListeners();
        }

        private void OnButtonClick()
        {
            // The modal closes before the signal fires, so listeners run after it is gone.
            CloseModalView();
            finishedSkillPanelClosedSignal.Dispatch();
        }
        protected override bool HasCloseButton()
        {
            return false;
        }
	}
}
