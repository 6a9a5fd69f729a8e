/*
 * A scene-switch button for a shop. On register and on every level update it checks the player
 * against the shop's restrictions from the scene config and shows the lock object when they fail.
 * Tapping a locked shop creates a tooltip once, worded from the shop's first restriction; an
 * unlocked shop proceeds to the base scene switch.
 */
using System;
using strange.extensions.mediation.impl;
using TabTale.SceneManager;
using UnityEngine;

namespace TabTale.CityGirl 
{
    public class ShopEntrance : SwitchSceneBtn
    {
        [Inject] public SceneConfigModel sceneConfigModel { get; set; }
        [Inject] public PlayerStateModel playerStateModel { get; set; }

        [Inject] public UpdateLevelSignal updateLevelSignal { get; set; }

        public GameObject lockGo;
        /// <summary>
        /// The tooltip created on the first locked tap, later shown or hidden by UpdateLock.
        /// </summary>
        GameObject _lockedTooltipRef;

        /// <summary>
        /// False until UpdateLock finds the shop config, so the shop stays locked if the config is
        /// missing.
        /// </summary>
        bool _canEnter;
    
        protected override void AddListeners()
        {
            base.AddListeners();
            updateLevelSignal.AddListener(OnUpdateLevel);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            updateLevelSignal.RemoveListener(OnUpdateLevel);
        }

        /// <summary>
        /// Any level update rechecks the lock; the event's arguments are not used.
        /// </summary>
        private void OnUpdateLevel(PlayerStateData data, int energyRewarded)
        { 
            UpdateLock();
        }

        protected override void OnRegister()
        {
            base.OnRegister();
            UpdateLock();
        }

        void UpdateLock()
        {
            var shopData = sceneConfigModel.GetConfig(goToScene); 
            // If the config is missing, it logs and leaves _canEnter and the lock visuals as they
            // were.
            if(shopData == null)
            {
                Logger.LogError(@"ShopEntrance", "OnRegister cannot find ShopConfigData for shop " + goToScene);
                return;
            }

            _canEnter = playerStateModel.CanPlayerMatchRestrictions(shopData.restrictions);
            lockGo.SetActive(!_canEnter);

            if (_lockedTooltipRef != null)
            {
                // An existing tooltip is hidden once the shop unlocks and shown again if the shop
                // is locked.
                _lockedTooltipRef.SetActive(!_canEnter);
            }
        }

        protected override void TrySwitchScene()
        {
            if(!_canEnter)
            {
                CreateLockTooltip();
                return;
            }

            base.TrySwitchScene();
        }

        void CreateLockTooltip()
        {
            // The tooltip is created only once; later locked taps do nothing while the reference
            // exists, even if the tooltip is hidden.
            if (_lockedTooltipRef != null)
            {
                return;
            }

            var shopData = sceneConfigModel.GetConfig(goToScene); 

            String text = String.Empty;
            // Only the first restriction's type picks the wording, and its value is looked up by
            // type across the whole list. For example, a first type of "Level" gives "Unlocks at
            // level " followed by that value; any other type leaves the text empty.
            var restriction = shopData.restrictions[0];
            switch (restriction.type)
            {
                case "Level":
                    text = "Unlocks at level " + RestrictionData.GetRestrictionValue(shopData.restrictions, "Level");
                    break;
                case "Rank":
                    text = "Unlocks at rank " + RestrictionData.GetRestrictionValue(shopData.restrictions, "Rank");
                    break;
                default:
                    break;
            }
            
            var tooltipResource = assetsManager.GetResource<GameObject>("GenericUI/ToolTipHolder");
            // Instantiated at the origin, then moved to the entrance's world position.
            _lockedTooltipRef = Instantiate(tooltipResource, Vector3.zero, Quaternion.identity) as GameObject;
            _lockedTooltipRef.transform.position = transform.position;

            _lockedTooltipRef.GetComponentInChildren<ToolTipView>()
                .SetText(text);
        }

    }
}
