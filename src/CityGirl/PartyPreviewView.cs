/*
 * Shows party previews by swapping a default backdrop for prefab instances of the chosen theme and
 * catering, loaded by name through the asset manager. StartPreviewing and StopPreviewing switch
 * between the default holder and the two preview holders, and StopPreviewing also destroys any
 * current previews. PreviewTheme and PreviewCatering each replace only their own instance. They
 * coordinate through the catering instance's PartyPreviewHolderView: clearing the theme hides the
 * catering's optional children, and loading a theme shows them again.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
	public class PartyPreviewView : GameView
	{
		public GameObject DefaultHolder;
		public GameObject ThemesHolder;
		public GameObject CateringHolder;
	
		/// <summary>
		/// Current preview instances, null until the first successful load; after Destroy, Unity's
		/// overloaded == reports them as null, so later checks skip them even though they are never
		/// reassigned here.
		/// </summary>
		private GameObject _selectedThemeGO;
		private GameObject _selectedCateringGO;
	
		/// <summary>
		/// The option id is appended directly, e.g. "Party/HomeParty/Themes/" + id, so ids must
		/// match prefab names under these folders.
		/// </summary>
		private string _themesPrefabPath = "Party/HomeParty/Themes/";
		private string _cateringPrefabPath = "Party/HomeParty/Catering/";
	
		public void StartPreviewing()
		{
			DefaultHolder.SetActive(false);
			ThemesHolder.SetActive(true);
			CateringHolder.SetActive(true);
		}
	
		public void StopPreviewing()
		{
			DefaultHolder.SetActive(true);
			ThemesHolder.SetActive(false);
			CateringHolder.SetActive(false);
		
			if (_selectedThemeGO != null)
			{
				Destroy(_selectedThemeGO);
			}
		
			if (_selectedCateringGO != null)
			{
				Destroy(_selectedCateringGO);
			}
		}
	
		public void PreviewTheme(string theme)
		{
			// Built before the null check; with a null theme the path is just the prefix and is
			// never used.
			string path = _themesPrefabPath + theme;
		
			if (_selectedThemeGO != null)
			{
				Destroy(_selectedThemeGO);
			}
		
			// A null theme clears the theme preview; the catering keeps only its essential child
			// because it has no theme to match.
			if (theme == null)
			{
				if (_selectedCateringGO != null)
				{
					_selectedCateringGO.GetComponent<PartyPreviewHolderView>().Show(false);
				}
			
				return;
			}
		
			GameObject themePrefab = GameApplication.Instance.AssetManager.GetResource<GameObject>(path);
			// If the prefab fails to load, the old theme is already destroyed and nothing replaces
			// it.
			if (themePrefab != null)
			{
				GameObject themeItem = (GameObject) Instantiate(themePrefab);
				themeItem.transform.SetParent(ThemesHolder.transform, false);
			
				_selectedThemeGO = themeItem;
			
				// HasMore false means the catering was last shown without extras, so a newly
				// loaded theme restores them.
				if (_selectedCateringGO != null && !_selectedCateringGO.GetComponent<PartyPreviewHolderView>().HasMore)
				{
					_selectedCateringGO.GetComponent<PartyPreviewHolderView>().Show(true);
				}
			}
		}
	
		public void PreviewCatering(string catering, bool themeSelected)
		{
			string path = _cateringPrefabPath + catering;
		
			if (_selectedCateringGO != null)
			{
				Destroy(_selectedCateringGO);
			}
		
			// A null id only clears the catering preview.
			if (catering == null)
			{
				return;
			}

			GameObject cateringPrefab = GameApplication.Instance.AssetManager.GetResource<GameObject>(path);
			if (cateringPrefab != null)
			{
				GameObject cateringItem = (GameObject) Instantiate(cateringPrefab);
				cateringItem.transform.SetParent(CateringHolder.transform, false);
			
				_selectedCateringGO = cateringItem;
				// The caller's themeSelected flag decides whether the non-essential children
				// appear.
				_selectedCateringGO.GetComponent<PartyPreviewHolderView>().Show(themeSelected);
			}
		}
	}
}
