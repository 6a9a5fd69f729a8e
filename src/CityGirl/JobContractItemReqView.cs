/*
 * Holds and displays one requirement row of a job contract. JobContractItemReqData carries the
 * description, met flag and type, and the view writes them into its text, toggle and icon. The met
 * state then lives in the toggle, so IsRestrictionMet reads it back and a caller can pick out the
 * unmet rows for DoLockedAnim.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl {
    public class JobContractItemReqData {
        public string description;
        public string type;
        /// <summary>
        /// Defaults to met, but the constructor always overwrites it.
        /// </summary>
        public bool isRestrictionMet = true;

        public JobContractItemReqData(string description, bool isRestrictionMet, string type) {
            this.description = description;
            this.isRestrictionMet = isRestrictionMet;
            this.type = type;
        }
    }

    /// <summary>
    /// Job requirements list individual item view.
    /// </summary>
    public class JobContractItemReqView : GameView, IGenericListData<JobContractItemReqData> {
        #region Instance fields
        
        #region Unity refs
        public Toggle isRestrictionMetToggle;
        public Text descriptionTxt;
        public Image icon;
        #endregion
        
        #region Private fields
        private Animator _anim;
        #endregion

        #endregion

        #region Unity callbacks
        protected override void Awake() {
            base.Awake();
            _anim = GetComponent<Animator>();
        }
        #endregion

        #region Instance methods
        public void SetData(JobContractItemReqData reqData) {
            descriptionTxt.text = reqData.description;
            isRestrictionMetToggle.isOn = reqData.isRestrictionMet;

            Sprite sprite = GetIconSprite(reqData.type);
            // A missing sprite only logs a warning and leaves the icon's previous sprite in place.
            if (sprite != null) icon.sprite = sprite;
            else Logger.LogWarning("JobContractItemReqView", "can't find icon for type: " + reqData.type);
        }

        public bool IsRestrictionMet() {
            return isRestrictionMetToggle.isOn;
        }

        public void DoLockedAnim() {
            _anim.SetTrigger("Locked");
        }

        /// <summary>
        /// Resolves the sprite through the application asset manager, using the path from
        /// GetIconPath.
        /// </summary>
        private Sprite GetIconSprite(string type) {
            string iconPath = GetIconPath(type);
            IResourceLibrary resourceLibrary = GameApplication.Instance.AssetManager;
            return resourceLibrary.GetResource<Sprite>(iconPath);
        }

        /// <summary>
        /// Makeup, outfit, level and rank types get an empty path; any other type string T is
        /// appended to the skill icon folder, giving Skills/SkillIcons/T.
        /// </summary>
        public string GetIconPath(string type) {
            switch (type) {
                case "Makeup":
                case "Outfit":
                case "Specific Outfit": 
                    return "";
                case "Level":
                case "MaxLevel":
                case "Rank": 
                    return "";
                default :
                    return "Skills/SkillIcons/" + type;
            }
        }
        #endregion
    }
}
