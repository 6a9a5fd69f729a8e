/*
 * Describes one task step: a type from the TaskType names plus fields whose meaning depends on
 * that type, a delay before the task becomes available and a notification text id. ToLogString
 * reads the type to decide which fields to print, Clone copies every field, and IsRewardDelay
 * tests the type. It does not implement IConfigData and has no id or table name.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl
{
    [Serializable]
    public class TaskType
    {
        /// <summary>
        /// Several values contain spaces and are compared with case-sensitive ==, so a type string
        /// must match them exactly, e.g. "Shopping Category".
        /// </summary>
        public const string Job = "Job";
        public const string ShoppingCategory = "Shopping Category";
        public const string ShoppingQuantity = "Shopping Quantity";
        public const string ShoppingStyle = "Shopping Style";
        public const string ShoppingTag = "Shopping Tag";
        public const string ShoppingShop = "Shopping Shop";
        public const string MakeupCategory = "Makeup Category";
        public const string MakeupCategoryAndTag = "Makeup CategoryAndTag";
        public const string Dressup = "Dressup";
        public const string Skill = "Skill";
        public const string Meetup = "Meetup";
        public const string CreateParty = "Create Party";
        public const string HostParty = "Host Party";
        public const string RewardDelay  = "Reward Delay";
        public const string TutorialStep = "Tutorial Step";
    }

    [Serializable]
    public class TaskConfigData 
	{
		public int index;
		public int step;
		public string type = string.Empty;
		public int availabilityDelayTimeout;
		public string availabilityNotificationTextId;
        public string jobId;
		public string sceneId;
		/// <summary>
		/// target is reused by type: outfit category for Shopping Category, shop id for Shopping
		/// Shop and Skill, makeup category, meetup target, or a description for Reward Delay.
		/// </summary>
		public string target;
		public string tags;
		/// <summary>
		/// value holds the quantity for Shopping Quantity and the style for Shopping Style.
		/// </summary>
		public int value;
		public string text;

        public string ToLogString()
        {
            var result = "[" + index + "] type=" + type;
			// Each check is independent, but the type constants are distinct, so at most one block
			// adds fields before the common availability and text part.
			if(type == TaskType.Job)
			{
				result += " (" +
				          "  jobId=" + jobId +
				          " )";
			}
			if(type == TaskType.ShoppingCategory)
			{
				result += " (" +
				          "  outfitCategory=" + target +
				          " )";
			}
			if(type == TaskType.ShoppingQuantity)
			{
				result += " (" +
				          "  quantity=" + value +
				          " )";
			}
			if(type == TaskType.ShoppingStyle)
			{
				result += " (" +
				          "  style=" + value +
				          " )";
			}
			if(type == TaskType.ShoppingTag)
			{
				result += " (" +
				          "  tags=" + tags +
				          " )";
			}
			// Shopping Shop and Skill both print target under the shopId label.
			if(type == TaskType.ShoppingShop || type == TaskType.Skill)
			{
				result += " (" +
				          "  shopId=" + target +
				          " )";
			}
			if(type == TaskType.MakeupCategory)
			{
				result += " (" +
				          "  makeupCategory=" + target +
				          " )";
			}
			if(type == TaskType.MakeupCategoryAndTag)
			{
				result += " (" +
				          "  makeupCategory=" + target +
				          " tags=" + tags +
				          " )";
			}
			if(type == TaskType.Meetup)
			{
				result += " (" +
				          "  target=" + target +
				          " sceneId=" + sceneId +
				          " )";
			}
			if(type == TaskType.RewardDelay)
			{
				result += " ( description=" + target;
			}
			result += " availabilityTimeout=" + availabilityDelayTimeout +
					 " availabilityNotificationTextId=" + availabilityNotificationTextId;
			result += " text=" + text;
            return result;
        }

        public TaskConfigData Clone()
        {
            var clone = new TaskConfigData();
            clone.index = this.index;
            clone.step = this.step;
            clone.type = this.type;
            clone.availabilityDelayTimeout = this.availabilityDelayTimeout;
            clone.availabilityNotificationTextId = this.availabilityNotificationTextId;
            clone.jobId = this.jobId;
            clone.tags = this.tags;
            clone.sceneId = this.sceneId;
            clone.target = this.target;
            clone.value = this.value;
            clone.text = this.text;
            
            return clone;
        }

		public bool IsRewardDelay()
		{
			return type == TaskType.RewardDelay;
		}
    }   
}
