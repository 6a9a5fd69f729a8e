/*
 * Shows one style meter tweet: the name, workplace and comment text, plus a photo loaded through
 * the asset manager.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale.AssetManagement;

namespace TabTale.CityGirl
{
	public class StyleMeterTweetView : GameView, IGenericListData<StyleMeterTweetData>
	{
	    [Inject] public IAssetManager assetManager {get;set;}

		public StyleMeterTweetListView sm;
		[HeaderAttribute("UI")]
		public Image uiPhoto;
		public Text uiName;
		public Text uiMagazine;
		public Text uiMessage;

		public void SetData (StyleMeterTweetData data)
		{
			uiName.text = data.npcName;
			uiMagazine.text = data.workplaceName;
			uiMessage.text = data.comment;
			// When the asset path yields no sprite, the photo keeps whatever sprite it already
			// has.
			Sprite sprite = assetManager.GetResource<Sprite> (data.assetPath);
			if (sprite != null) {
				uiPhoto.sprite = sprite;
			}
		}
	}
}
