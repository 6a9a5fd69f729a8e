/*
 * Renders one row of the level-up unlock list. SetData picks an icon path by item type under a
 * fixed resource folder, loads the sprite through the application's asset manager, and shows
 * extraParam as amount text only when it is non-empty. If the path or sprite is missing, it logs
 * an error and leaves the current sprite unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class LevelUpUnlockItemView : MonoBehaviour, IGenericListData<UnlockedItemData>
    {
        public Image uiIcon;
        public Text uiAmountText;
        
        /// <summary>
        /// Entry point used by the generic list for each UnlockedItemData item.
        /// </summary>
        public void SetData(UnlockedItemData data)
        {
            SetIcon(data);
            SetAmountText(data);
        }

        private void SetIcon(UnlockedItemData data)
        {
            string path = GetResourcePath(data);
            // Null only for an item type that is not covered by GetResourcePath's switch.
            if (path == null)
            {
                Debug.LogError("LevelUpUnlockItemView, icon resource path is null");
                return;
            }

            Sprite icon = GameApplication.Instance.AssetManager.GetResource<Sprite>(path);
            // When the sprite cannot be loaded, uiIcon keeps whatever sprite it already had.
            if (icon == null)
            {
                Debug.LogError("LevelUpUnlockItemView, sprite for icon is null at: " + path);
            }
            else
            {
                uiIcon.sprite = icon;
            }
        }

        /// <summary>
        /// Maps each type to a file in one folder; for example, Shop gives
        /// "LevelUp/UnlockedIcons/mallIcon".
        /// </summary>
        private static string GetResourcePath(UnlockedItemData data)
        {
            string rootPath = "LevelUp/UnlockedIcons/";
            switch (data.itemType)
            {
                case UnlockedItemData.UnlockedItemType.Building:
                    return rootPath + "cityIcon";
                case UnlockedItemData.UnlockedItemType.Outfit:
                    return rootPath + "shoeIcon";
                case UnlockedItemData.UnlockedItemType.Makeup:
                    return rootPath + "makeupIcon";
                case UnlockedItemData.UnlockedItemType.Shop:
                    return rootPath + "mallIcon";
                case UnlockedItemData.UnlockedItemType.Energy:
                    return rootPath + "energyIcon";
                default:
                    return null;
            }
        }

        private void SetAmountText(UnlockedItemData data)
        {
            // Only Energy entries built by LevelUpPanelView carry extraParam (the new max energy),
            // so the amount text is hidden for every other type.
            if (string.IsNullOrEmpty(data.extraParam))
            {
                uiAmountText.gameObject.SetActive(false);
            }
            else
            {
                uiAmountText.gameObject.SetActive(true);
                uiAmountText.text = data.extraParam;
            }
            
        }
    }
}
