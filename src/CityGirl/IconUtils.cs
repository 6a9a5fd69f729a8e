/*
 * Loads sprites by resource path into UI Images. The skill and career helpers only build the path
 * under their own folder. For example, "Skills/SkillIcons/" plus the skill id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public static class IconUtils
    {
        public static void SetSkillIcon(Image img, string skillId)
        {
            var path = "Skills/SkillIcons/" + skillId;
            SetSprite(img, path);
        }

        public static void SetCareerIcon(Image img, string careerId)
        {
            var path = "Career/Icons/" + careerId;
            SetSprite(img, path);
        }

        /// <summary>
        /// On a missing sprite, it logs the path and leaves the image unchanged. With fitContent,
        /// the image is resized to the sprite's native size.
        /// </summary>
        public static void SetSprite(Image img, string path, bool fitContent = false)
        {
            var sprite = GameApplication.Instance.AssetManager.GetResource<Sprite>(path);
            if (sprite == null)
            {
                Logger.LogError("Skill view", " sprite for icon is null at: " + path);
            }
            else
            {
                img.sprite = sprite;
                if (fitContent)
                {
                    img.SetNativeSize();
                }
            }
        }

        /// <summary>
        /// Extension form of SetSprite, callable as img.LoadIcon(path).
        /// </summary>
        public static void LoadIcon(this Image img, string path, bool fitContent = false)
        {
            SetSprite(img, path, fitContent);
        }
    }
}
