/*
 * Shows an amount and an icon for a reward or a cost in a list cell. The amount is baseText
 * followed by the value with thousands separators, and the icon is loaded from the asset manager
 * by path. An empty icon path keeps the current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class RewardBoxView : MonoBehaviour, IGenericListData<RewardItemData>
	{
		public string baseText = string.Empty;
		public Text amountTxt;
		public Image image;

		public void SetCost(CostData cost)
		{
			if (amountTxt != null)
				amountTxt.text = baseText+string.Format("{0:#,###0}", cost.value);
			if(!cost.GetIconPath().IsNullOrEmpty())
			{
				SetIcon(cost.GetIconPath());
			}
		}

		public void SetData(RewardItemData data) 
		{
			SetText(data);

			if(!data.GetIconPath().IsNullOrEmpty())
			{
				SetIcon(data.GetIconPath());
			}
		}

		protected virtual void SetText(RewardItemData data)
		{
			if (amountTxt != null)
				amountTxt.text = baseText+string.Format("{0:#,###0}", data.value);
		}

		public void Hide()
		{
			amountTxt.gameObject.SetActive(false);
			image.gameObject.SetActive(false);
		}

		void SetIcon(string path)
		{
			Sprite sprite = GameApplication.Instance.AssetManager.GetResource<Sprite>(path);
			// A failed load logs an error and keeps the previous sprite.
			if (sprite == null)
				Debug.LogError("RewardBoxView view, sprite for icon is null at: " + path);
			else
				image.sprite = sprite;
		}
	}
}
