/*
 * Defines meetup stage names, the serialized per-meetup record (id, stage, progress, timeout
 * string), and the state holding the active meetups. The config reference is attached at runtime
 * and shared by clones. IsOnTimer reports a running cooldown only when the config has a nonzero
 * timeout and the stage is neither ChatEnded nor NotStarted.
 */
using System.Linq;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
	public class MeetupStage
	{
		public const string NotStarted = "NotStarted";
		public const string PrePay = "PrePay";
		public const string AfterPay = "AfterPay";
		public const string ChatEnded = "ChatEnded";
		public const string Canceled = "Canceled";

	}
	[System.Serializable]
	public class MeetupData
	{
		public string id = string.Empty;
		public string stage = MeetupStage.NotStarted;
		public int progress = 0;
		public string timeout = "2015-01-01T00:00:00Z";

		MeetupConfigData config;

		public void SetConfig(MeetupConfigData conf)
		{
			config = conf;
		}

		public MeetupConfigData GetConfig()
		{
			return config;
		}

		public string ToLogString()
		{
			return "{ JobData [Id=\"" + id + "\" stage=" + stage + " progress=" + progress +
				"] timeout=" + timeout + "] }";
		}

		public MeetupData Clone()
		{
			var ret = new MeetupData();
			ret.id = id;
			ret.progress = progress;
			ret.stage = stage;
			ret.timeout = timeout;
			// The config is passed by reference, so a clone and its source share one config
			// object.
			ret.SetConfig(config);
			return ret;
		}

		public bool IsOnTimer()
		{
			if (config == null || config.timeout == 0) return false;
			
			// Timer valid only if we suppose to wait for cool down
			if (stage == MeetupStage.ChatEnded || stage == MeetupStage.NotStarted)
			{
				return false;
			}
			return true;
		}
	}

	[System.Serializable]
	public class MeetupStateData : IStateData
	{
		public List<MeetupData> activeMeetups= new List<MeetupData>();

		public static string StateName = "meetupState";
		public string GetStateName()
		{
			return StateName;
		}

		public string ToLogString()
		{
			string str = "{ Active meetups: [";
			if (this.activeMeetups == null)
			{
				str += "no jobs";
			}
			else
			{
				// Each meetup's log text is followed by a newline inside the brackets.
				str += activeMeetups.Aggregate(string.Empty, (text, next) => text + next.ToLogString() + "\n");
			}
			return str + "] }";
		}

		public IStateData Clone()
		{
			MeetupStateData ret = new MeetupStateData();
			// activeMeetups must be non-null here; Select would throw on null.
			ret.activeMeetups = activeMeetups.Select(m => m.Clone()).ToList();
			return ret;
		}
	}
}
