/*
 * Shows one skill requirement as a "current/required" count, an icon loaded by cost type from the
 * ResIcons folder, and a checkmark once the requirement is met. SkillItemView builds the data, and
 * the requirement list view passes it in through SetData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class RequirementItemData
	{
		public CostData costData;
		public int current;
	}

	public class RequirementItemView : GameView, IGenericListData<RequirementItemData>
	{
		public Text uiPoints;
		public Image uiIcon;
		public Image uiCheckmark;

		RequirementItemData _data;

		public void SetData(RequirementItemData data)
		{
			_data = data;
			SetText(_data.current, _data.costData.value);
			SetIcon("ResIcons/" + data.costData.type);
			SetCheckMark(_data.current, _data.costData.value);
		}

		void SetText(int current, int total)
		{
			uiPoints.text = current + "/" + total;
		}

		void SetIcon(string path)
		{
			Sprite spr = GameApplication.Instance.AssetManager.GetResource<Sprite>(path);

			// A missing sprite is only logged, and the icon keeps the sprite it already had.
			if (spr == null) 
			{
				Debug.LogError("CostBoxView view, sprite for icon is null at: " + path);
			} 
			else 
			{
				uiIcon.sprite = spr;
			}
		}

		void SetCheckMark(int current, int value)
		{
			// The checkmark shows once current reaches the required value. For example, 5/5 and
			// 7/5 both show it, while 4/5 hides it.
			uiCheckmark.gameObject.SetActive (current >= value);
		}
	}
}
