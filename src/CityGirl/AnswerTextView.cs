using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	/// <summary>
	/// An answer row with a text and, when the answer names one, an image.
	/// </summary>
	public class AnswerTextView : AnswerBaseView, IGenericListData<AnswerTextData>
	{
		public Text bodyTxt;
		public Image image;

		public void SetData(AnswerTextData data)
		{
			SetData((AnswerBaseData)data);
		}

		public override void SetData(AnswerBaseData data)
		{
			base.SetData(data);
			var textData = data as AnswerTextData;
			if (textData == null)
				return;
			if (bodyTxt != null)
				bodyTxt.text = textData.text;
			if (image == null)
				return;
			Sprite sprite = string.IsNullOrEmpty(textData.pathToImage) ? null : GameApplication.Instance.AssetManager.GetResource<Sprite>(textData.pathToImage);
			image.sprite = sprite;
			image.gameObject.SetActive(sprite != null);
		}
	}
}
