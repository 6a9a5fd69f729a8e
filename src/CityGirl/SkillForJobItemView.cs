/*
 * Fills one list row for a skill a job requires. It shows the skill's name and the player's level
 * against the required level. When the requirement is met, it turns the ready toggle on and
 * colours the level text green. The go button dispatches a signal that opens the skills dialog.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{

	public class SkillForJobItemView : GameView, IGenericListData<SkillData>
	{
	    [Inject] public SkillStateModel SkillStateModel { get; set; }
	    [Inject] public SkillConfigModel SkillConfigModel { get; set; }
	    [Inject] public JobStateModel JobStateModel { get; set; }
	    [Inject] public OpenSkillsDialogSignal OpenSkillsDialogSignal { get; set; }
	    
		[Header("Components")]
		
        public Image uiSkillIcon;
		public Text  uiSkillName;
		public Text  uiSkillLevel;
		public GoToggle uiSkillReadyToggle;

        public void SetData(SkillData data)
        {
            
            uiSkillName.text = SkillConfigModel.GetConfig(data.id, true).name;

            // data.level is treated as the level the job requires, not the player's level.
            var levelInNeed = data.level;
            var userLevel = SkillStateModel.GetLevelOfSkill(data.id);
            // For example, a player at level 2 against a requirement of 3 sees "2/3".
            uiSkillLevel.text = userLevel + "/" + levelInNeed;

            // Meeting the requirement exactly counts as ready, so 3/3 turns green.
            if (userLevel >= levelInNeed)
            {
                uiSkillReadyToggle.IsOn = true;
                uiSkillLevel.color = Color.green;
            }
            else
            {
                uiSkillReadyToggle.IsOn = false;
                uiSkillLevel.color = Color.white;
            }
        }

	    public void OnGoButtonPressed()
	    {
	        OpenSkillsDialogSignal.Dispatch();
	    }
	}
}
