/*
 * A list row that shows one RelationSharedData entry as level text, a name and a rank icon prefab,
 * plus one of two add buttons chosen by whether the entry is rewarded. SetData stores the id that
 * GetId and Identify compare against. OnClick raises InviteEvent with that id for the owning list
 * to forward.
 */
using System;
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class PhoneAddGirlItemView : View, IIdentifiable<string>, IGenericListData<RelationSharedData>
    {
        #region Properties
        /// <summary>
        /// Starts as a no-op delegate, so OnClick can raise it with no subscribers and no null
        /// check.
        /// </summary>
        public event Action<string> InviteEvent = s => {  };
        #endregion

        #region Members
        public Text levelTxt;
        public Text nameTxt;
        public GameObject rankPlaceHolder;
        public GameObject addRewardBtn;
        public GameObject addNoRewardBtn;

        private string _id;
        #endregion

        #region Public Methods
        #endregion

        #region Private Methods
        #endregion
        
        #region Event Handlers
        #endregion     
        
        #region IGenericListData
        /// <summary>
        /// Any exception while building the row is logged, not rethrown. The rank prefab path joins
        /// a fixed prefix with the rank, so rank 3 loads "Ranks/Rank3". A missing prefab is logged
        /// and ends the method there.
        /// </summary>
        public void SetData(RelationSharedData data)
        {
            try
            {
                _id = data.id;
                levelTxt.text = "Level " + data.level;
                nameTxt.text = data.name;
                
                string rankResourcePath = "Ranks/Rank" + data.rank;
                GameObject rankPref = GameApplication.Instance.AssetManager.GetResource<GameObject>(rankResourcePath);
                if (rankPref == null)
                {
                    Logger.LogError("PhoneAddGirlItemView", "SetData cannot find "+rankResourcePath);
                    return;
                }
                GameObject rank = Instantiate(rankPref);
                rank.transform.SetParent(rankPlaceHolder.transform, false);
                addRewardBtn.gameObject.SetActive(!data.isRewarded);
                addNoRewardBtn.gameObject.SetActive(data.isRewarded);
            }
            catch (Exception e)
            {
                Logger.LogError("PhoneAddGirlItemView", "SetData caught exception: " + e.Message);
            }
    
        }
        
        public string GetId()
        {
            return _id;
        }

        /// <summary>
        /// Plain string equality, so before SetData only a null argument matches.
        /// </summary>
        public bool Identify(string other)
        {
            return other == _id;
        }
        #endregion
    
        public void OnClick()
        {
            InviteEvent(_id);
        }
    }
}
