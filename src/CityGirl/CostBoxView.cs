/*
 * Fills a cost row: the amount text and an icon loaded from ResIcons/ plus the cost type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class CostBoxView : MonoBehaviour, IGenericListData<CostData>
    {
        public Text amountTxt;
        public Image image;

        public void SetData(CostData data)
        {
            SetAmount(data.value);
            SetIcon("ResIcons/" + data.type);
        }

        /// <summary>
        /// On a missing sprite, it logs the path and keeps the image's previous sprite.
        /// </summary>
        public void SetIcon(string path)
        {
            var sprite = GameApplication.Instance.AssetManager.GetResource<Sprite>(path);
            if (sprite == null)
            {
                Debug.LogError("CostBoxView view, sprite for icon is null at: " + path);
            }
            else
            {
                image.sprite = sprite;
            }
        }

        public void SetAmount(int value)
        {
            amountTxt.text = value.ToString();
        }
    }
}
