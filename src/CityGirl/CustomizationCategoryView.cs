using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	/// <summary>
	/// One category tab of the closet (tops, shoes, ...): it holds the category config and shows
	/// its name.
	/// </summary>
	public class CustomizationCategoryView : MonoBehaviour, IGenericListData<CategoryConfigData>, IIdentifiable<string>
	{
		public Text title;

		private CategoryConfigData _data;

		public CategoryConfigData Data { get { return _data; } }

		public void SetData(CategoryConfigData data)
		{
			_data = data;
			if (title != null && data != null)
				title.text = data.name;
		}

		public string GetId()
		{
			return _data != null ? _data.id : null;
		}
	}

	/// <summary>
	/// The closet's category tabs, one selected at a time.
	/// </summary>
	public class CustomizationCategoryListView : ToggleViewList<CustomizationCategoryView, CategoryConfigData, string>
	{
	}
}
