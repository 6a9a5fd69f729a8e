/*
 * Drives one carousel star: its glow, tint, scale, draw order and horizontal position, with scale
 * and x optionally tweened over 0.3 seconds via LeanTween.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class CarouselStarView : MonoBehaviour
    {
        public Image icon;
        public GameObject glow;

        public void ToggleGlow(bool show)
        {
            glow.SetActive(show);
        }

        public void SetColor(Color color)
        {
            icon.color = color;
        }

        public void SetScale(float scale, bool animated)
        {
            // Only x and y scale change; z keeps its current value.
            var vScale = new Vector3(scale, scale, transform.localScale.z);

            if (animated)
            {
                LeanTween.scale(transform.GetRectTransform(), vScale, .3f)
                    .setEase(LeanTweenType.easeInOutSine);
            }
            else
            {
                transform.localScale = vScale;
            }

        }

        public void SetSiblingIndex(int index)
        {
            // Sibling order sets drawing order among the stars, with later siblings drawn on top.
            transform.SetSiblingIndex(index);
        }

        public void SetPosX(int posX, bool animated)
        {
            if (animated)
            {
                LeanTween.moveLocalX(gameObject, posX, .3f);
            }
            else
            {
                // localPosition is a struct copy, so it is edited and then written back.
                var pos = transform.localPosition;
                pos.x = posX;
                transform.localPosition = pos;
            }
        }
    }
}
