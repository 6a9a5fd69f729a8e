/*
 * Tracks one task's state: a status string, a progress count, and the job or meetup record that
 * matches the task's config type. Most queries branch on config.type, reading the job for "Job"
 * and the meetup for "Meetup", and return an empty string when nothing applies. Events enter
 * through UpdateAfterEvent, which first advances progress and then checks the success condition,
 * so the check sees the updated count. Many methods read config without a null check, so SetConfig
 * must be called before them.
 */
using System;
using System.Linq;
using TabTale;
using UnityEngine;

namespace TabTale.CityGirl
{
[System.Serializable]
public class TaskData
{
	/// <summary>
	/// Status is a plain string; the code tests for InProgress, Delayed, Success, Failed, Canceled
	/// and Invalid, and IsComplete treats the last four as finished.
	/// </summary>
	public string status = "NotStarted";
	public int index;
	/// <summary>
	/// Only Shopping Quantity tasks move this count, and UpdateProgressAfterEvent caps it at
	/// config.value.
	/// </summary>
	public int progress;
	private TaskConfigData config;
	public JobData job;
	public MeetupData meetup;
	/// <summary>
	/// GetTimeout returns this value only while status is Delayed.
	/// </summary>
	public string availabilityTimeout = "2015-01-01T00:00:00Z";

	private string missionId = string.Empty;

	public TaskData()
	{
	}

	public string GetMisisonId(){
		return missionId;
	}

	public void SetMissionId(string id){
		missionId = id;
	}

	public string ToLogString()
	{
		string log = "{ TaskData [" + this.index + "] status=" + this.status;
		if (this.config != null)
		{
			log += " \nConfig:" + this.config.ToLogString();
			log += "\nJobData: " + (this.config.type == "Job" && this.job != null ? this.job.ToLogString() : "none");
			log += "\nMeetupData: " + (this.config.type == "Meetup" && this.meetup != null ? this.meetup.ToLogString() : "none");
		}
		
		log += "}";
		
		return log;
	}

	/// <summary>
	/// Fields are copied one by one; config, job and meetup are reference assignments, so the clone
	/// shares those objects with the source.
	/// </summary>
	public TaskData Clone()
	{
		TaskData clone = new TaskData();
		clone.index = index;
		clone.status = status;
		clone.progress = progress;
		clone.SetConfig (config);
		clone.job = job;
		clone.meetup = meetup;
		clone.availabilityTimeout = availabilityTimeout;
		clone.missionId = missionId;
		
		return clone;
	}
	
	public void SetConfig(TaskConfigData conf)
	{
		this.config = conf;
	}

	public TaskConfigData GetConfig()
	{
		return this.config;
	}

	/// <summary>
	/// A delayed task returns availabilityTimeout. Otherwise the job or meetup timeout is returned
	/// only when the task is on a timer and that config has a positive timeout; every other case
	/// gives an empty string.
	/// </summary>
	public string GetTimeout()
	{
		if (status == "Delayed")
		{
			return availabilityTimeout;
		}

		if (!this.IsOnTimer()){ 
			return string.Empty;
		}
		
		if (this.config.type == "Job" && this.job != null && this.job.GetConfig().timeout > 0)
		{
			return this.job.timeout;
		}
		
		if (this.config.type == "Meetup" && this.meetup != null && this.meetup.GetConfig().timeout > 0)
		{
			return this.meetup.timeout;
		}
		
		return string.Empty;
	}
	
	public string GetName()
	{
		if (this.config.type == "Job")
		{
			return (this.job != null) ? this.job.GetConfig().name : string.Empty;
		}
		if (this.config.type == "Meetup")
		{
			return (this.meetup != null) ? this.meetup.GetConfig().name : string.Empty;
		}
		return string.Empty;
	}

	public string GetSceneForHud()
	{
		if (this.config.type == "Job")
		{
			return (this.job != null) ? this.job.GetConfig().buildingId : string.Empty;
		}
		if (this.config.type == "Meetup")
		{
			return (this.meetup != null) ? this.meetup.GetConfig().buildingId : string.Empty;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Maps the task type to the scene where the player acts on it; unless ignoreStatus is true,
	/// only in-progress tasks get a scene.
	/// </summary>
	public string GetCallToActionScene(bool ignoreStatus = false)
	{
		if (!ignoreStatus && this.status != "InProgress")
		{
			return string.Empty;
		}
		
		if (this.config == null) {
			return string.Empty;
		}

		switch (this.config.type)
		{
		case "Dressup":
			return "Home";
		case "Job":
			return (this.job != null) ? this.job.GetConfig().buildingId : string.Empty;
		case "Meetup":
			return (this.meetup != null) ? this.meetup.GetConfig().buildingId : string.Empty;
		case "Makeup Category":
		case "Makeup CategoryAndTag":
			return "BeautySalon";
		case "Shopping Category":
		case "Shopping Quantity":
		case "Shopping Shop":
		case "Shopping Style":
		case "Shopping Tag":
			return "Mall";
		case "Skill":
			// Dancing and Fitness both lead to Gym; any other skill target leads to College.
			return this.config.target == "Dancing" ? "Gym" : 
				this.config.target == "Fitness" ? "Gym" : "College";
		case "Create Party":
		case "Host Party":
			return !config.target.IsNullOrEmpty() ? config.target : string.Empty;
		case "Tutorial Step":
			return config.target;
		}
		return string.Empty;
	}
		
	public string GetActiveJobAndMeetupScene()
	{
		if (this.status != "InProgress")
		{
			return string.Empty;
		}
		if (this.config.type == "Job")
		{
			return (this.job != null) ? this.job.GetConfig().buildingId : string.Empty;
		}
		if (this.config.type == "Meetup")
		{
			return (this.meetup != null) ? this.meetup.GetConfig().buildingId : string.Empty;
		}
		return string.Empty;
	}

	public string GetStage()
	{
		if (this.status != "InProgress")
		{
			return string.Empty;
		}
		if (this.config.type == "Job")
		{
			return (this.job != null) ? this.job.stage : string.Empty;
		}
		if (this.config.type == "Meetup")
		{
			return (this.meetup != null) ? this.meetup.stage : string.Empty;
		}
		return string.Empty;
	}

	public bool IsTaskOfSkill(string skill){
		return (config.type == "Skill" && config.target == skill);
	}

	public bool IsComplete()
	{
		return this.status == "Success" || 
			this.status == "Failed" || this.status == "Canceled" || 
			this.status == "Invalid";
	}

	public bool IsDelayed()
	{
		return this.status == "Delayed";
	}

	public bool IsRewardDelay() {
		return config.type == "Reward Delay";
	}

	public bool IsOfStep(int step){
		return (config.step == step);
	}

	public bool IsOfStepOrBelow(int step){
		return (config.step <= step);
	}

	public bool IsInProgress()
	{
		return this.status == "InProgress";
	}

	/// <summary>
	/// Only in-progress Job and Meetup tasks can be on a timer, and the job or meetup record is
	/// dereferenced here without a null check.
	/// </summary>
	public bool IsOnTimer()
	{
		if (this.status != "InProgress")
		{
			return false;
		}
		
		switch (this.config.type)
		{
		case "Job":
			return this.job.IsOnTimer();
		case "Meetup":
			return this.meetup.IsOnTimer();
		}
		return false;
	}

	/// <summary>
	/// Job and Meetup types need their record set; any other type falls back to the same value
	/// availabilityTimeout starts with.
	/// </summary>
	public string GetTaskTimeout()
	{
		if (this.config.type == "Job")
		{
			return this.job.timeout;
		}
		if (this.config.type == "Meetup")
		{
			return this.meetup.timeout;
		}
		return "2015-01-01T00:00:00Z";
	}

	public string GetTaskTimeoutNotificationTextKey()
	{
		switch (this.config.type)
		{
		case "Job":
			if (this.job != null && this.job.GetConfig()!=null)
			{
				return this.job.GetConfig().timeoutNotificationTextId;
			}
			break;
		case "Meetup":
			if (this.meetup != null && this.meetup.GetConfig() != null)
			{
				return this.meetup.GetConfig().timeoutNotificationTextId;
			}
			break;
		// Reward Delay tasks keep their notification text key in config.target.
		case "Reward Delay":
			return config.target;
		}
		return string.Empty;
	}


	//Private methods

	private bool UpdateProgressAfterEvent(string taskType, string target, int value = 0, string[] tags = null)
	{
		// Only Shopping Quantity tracks progress: with config.value 3, progress 2 becomes 3 and
		// returns true, while a further event leaves it at 3 and returns false.
		if (this.config.type != taskType || this.status != "InProgress") {
			return false;
		}
		switch (this.config.type)
		{
		case "Shopping Quantity":
		{
			int beginningProgress = this.progress;
			this.progress = (this.progress >= this.config.value) ? this.config.value : this.progress+1;
			return (beginningProgress != this.progress);
		}
		}
		return false;
	}

	/// <summary>
	/// Decides whether this event completes the task; the event must name the task's own type, and
	/// the task must be in progress.
	/// </summary>
	private bool CheckIfNewSuccessAfterEvent(string taskType, string target, int value = 0, string[] tags = null)
	{
		if (this.config.type != taskType || this.status != "InProgress") {
			return false;
		}

		switch (this.config.type)
		{
		case "Job":
			return this.config.target == target;
		case "Meetup":
			return this.config.target == target;
		case "Dressup":
			return true;
		case "Skill":
			// A Skill task succeeds once the reported level reaches the configured one: with
			// config.value 5, an event value of 5 or 6 succeeds, but 4 does not.
			return this.config.target == target && this.config.value <= value;
		case "Shopping Category":
			return this.config.target == target;
		case "Shopping Shop":
			return this.config.target == target;
		case "Shopping Quantity":
		{
			int beginningProgress = this.progress;
			// Runs after UpdateProgressAfterEvent, which has already counted the event; progress
			// doesn't move here, so this is true once progress reaches config.value.
			return (beginningProgress != this.progress || this.progress == this.config.value);
		}
		case "Shopping Style":
			return value >= this.config.value;

		case "Shopping Tag":
			// Tag tasks need a non-null tags array. The configured tag is lowercased and then
			// matched exactly, so event tags must already be lowercase to match.
			return tags.Contains(this.config.tags.ToLower());
		case "Makeup Category":
			return this.config.target == target;
		case "Makeup CategoryAndTag":
			return this.config.target == target && tags.Contains(this.config.tags.ToLower());
		case "Create Party":
			return true;
		case "Host Party":
			return true;
		case "Tutorial Step":
			return target == "Success";
		}
		return false;
	}

	public bool UpdateAfterEvent(string taskType, string target, int value=0, string[] tags=null)
	{
		// Completed tasks ignore events, so a finished status is never overwritten and no change
		// is reported.
		if (this.IsComplete())
		{
			return false;
		}
		// Progress is updated first: with config.value 3 and progress 2, this step moves progress
		// to 3, and the check below then sees progress equal to value and marks the task Success.
		bool changed = this.UpdateProgressAfterEvent(taskType, target, value, tags);
		if (this.CheckIfNewSuccessAfterEvent(taskType, target, value, tags))
		{
			this.status = "Success";
			changed = true;
		}
		return changed;
	}

}
}
