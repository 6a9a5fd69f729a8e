/*
 * A side panel list of mission views keyed by mission id. It keeps at most one item expanded and
 * forwards item events to its own listeners. Item events are subscribed when an item is added and
 * unsubscribed when it is removed. Expand and collapse requests go through ExpandView and
 * CollapseView, and removals wait for each item's remove animation before the item leaves the
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class SidePanelMissionList : GenericViewList<SideMissionView, MissionData, string>
    {
        /// <summary>
        /// The item currently treated as expanded, or null; ExpandView sets it and every completed
        /// collapse clears it.
        /// </summary>
        private SideMissionView _expandedItemView;
        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action<string, Vector3> CollectRewardClickEvent = (s, v) => {};
        public event Action<string> FailedClickEvent = s => { };
        public event Action<string> MissionViewExpandedEvent = s => { };
        public event Action<string> MissionViewCollapsedEvent = s => { };

        /// <summary>
        /// Each subscription here has a matching removal in OnItemRemoved; keep the two in step so
        /// removed views stop reaching this panel.
        /// </summary>
        protected override void OnItemAdded(SideMissionView itemView, GameObject itemGo)
        {
            base.OnItemAdded(itemView, itemGo);
            itemView.RequestExpandEvent += HandleExpandRequest;
            itemView.RequestCollapseEvent += HandleCollapseRequest;
            itemView.ExpandCompleteEvent += HandleExpandCompleteEvent;
            itemView.CollapseCompleteEvent += HandleCollapseCompleteEvent;
            itemView.CollectRewardClickEvent += HandleCollectClickEvent;
            itemView.FailedClickEvent += HandleFailedClickEvent;
            itemView.RemoveAnimationCompleteEvent += HandleItemRemoveAnimationComplete;
        }

        private void HandleCollapseCompleteEvent(string missionViewId)
        {
            MissionViewCollapsedEvent(missionViewId);
        }

        private void HandleExpandCompleteEvent(string missionViewId)
        {
            MissionViewExpandedEvent(missionViewId);
        }

        protected override void OnItemRemoved(SideMissionView itemView, GameObject itemGo)
        {
            base.OnItemRemoved(itemView, itemGo);
            itemView.RequestExpandEvent -= HandleExpandRequest;
            itemView.RequestCollapseEvent -= HandleCollapseRequest;
            itemView.ExpandCompleteEvent -= HandleExpandCompleteEvent;
            itemView.CollapseCompleteEvent -= HandleCollapseCompleteEvent;
            itemView.CollectRewardClickEvent -= HandleCollectClickEvent;
            itemView.FailedClickEvent -= HandleFailedClickEvent;
            itemView.RemoveAnimationCompleteEvent -= HandleItemRemoveAnimationComplete;
        }

        public void AddNewMissions(List<MissionData> newMissions)
        {
            AddItems(newMissions);

            // Only the first of the new missions is marked new.
            if (newMissions.Count > 0)
            {
                var mission = newMissions[0];
                var rewardView = GetItemById(mission.id);
                if (rewardView != null)
                {
                    rewardView.SetNew();
                }
            }
            
        }

        public void UpdateItems(List<MissionData> updatedMissions)
        {
            var didExpand = false;
            // Every updated view refreshes and shows its call to action, but only the first
            // collapsed one found is expanded; for example, updates for three collapsed missions
            // expand just the first.
            updatedMissions.ForEach(mission =>
            {
                var rewardView = GetItemById(mission.id);
                if (rewardView != null)
                {
                    rewardView.UpdateViewsWithData();
                    if (rewardView.IsCollapsed() && !didExpand)
                    {
                        ExpandView(rewardView.GetId());
                        didExpand = true;
                    }
                    
                    rewardView.ShowCallToAction();
                }
            });
        }

        private void HandleExpandRequest(string itemId)
        {
            // An expand request from a view is ignored, with a warning, while the tracked expanded
            // item is still animating.
            if (_expandedItemView != null && _expandedItemView.IsAnimating())
            {
                Logger.LogWarning("mission view is still expanding");
                return;
            }

            ExpandView(itemId);
        }

        public void ExpandView(string missionId)
        {
            var view = GetItemById(missionId);
            if (view == null)
            {
                Logger.LogWarning("Trying to expand a non existing mission view with id: " + missionId );
                return;
            }

            // A different expanded item is first collapsed without animation. Asking again for the
            // same item returns early unless that item has collapsed since.
            if (_expandedItemView != null)
            {
                if (_expandedItemView != view)
                {
                    _expandedItemView.Collapse(animate:false);
                }
                else if (!_expandedItemView.IsCollapsed())
                {
                    return;
                }
            }


            _expandedItemView = GetItemById(missionId);
            _expandedItemView.Expand(true);
        }

        public void CollapseView(string itemId, bool animated = true)
        {
            SideMissionView item;
            // A null or empty id means the tracked item. If there is none, the collapsed event is
            // raised at once with that id.
            if (itemId.IsNullOrEmpty())
            {
                if (_expandedItemView == null)
                {
                    MissionViewCollapsedEvent(itemId);
                    return;
                }
                item = _expandedItemView;
            }
            else
            {
                item = GetItemById(itemId);
            }

            if (item == null)
            {
                Logger.LogError("CollapseView: Can't find mission view for id: " + itemId);
                return;
            }

            item.Collapse(animated);
            // The tracked item is cleared whichever item was collapsed.
            _expandedItemView = null;
        }

        private void HandleCollapseRequest(string itemId)
        {
            CollapseView(itemId);
        }

        /// <summary>
        /// Collapses every item without animation and raises the collapsed event with a null id.
        /// </summary>
        public void CollapseAllItems()
        {
            _itemList.ForEach(item =>
            {
                item.Collapse(animate: false);
            });
            
            _expandedItemView = null;

            MissionViewCollapsedEvent(null);
        }

        private void HandleCollectClickEvent(string arg1, Vector3 arg2)
        {
            CollectRewardClickEvent(arg1, arg2);
        }

        private void HandleFailedClickEvent(string arg1)
        {
            FailedClickEvent(arg1);
        }

        /// <summary>
        /// Unknown ids are skipped; items that are found only start their remove animation here.
        /// </summary>
        public void RemoveItems(List<string> toRemoveIds)
        {
            toRemoveIds.ForEach(id =>
            {
                var item = GetItemById(id);
                if (item != null)
                {
                    item.StartRemoveAnimation();
                }
            });
        }

        private void HandleItemRemoveAnimationComplete(string id)
        {
            // The item leaves the list only once its animation ends, with removeGo set to false.
            RemoveItemById(id, removeGo:false);
        }
    }
}
