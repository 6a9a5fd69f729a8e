namespace TabTale.CityGirl
{
	/// <summary>
	/// String values shared by the state models and the config data they compare against. Its
	/// Currency and MissionType are the game's Currency and MissionType.
	/// </summary>
	public static class ConstStrings
	{
		public class Currency : CityGirl.Currency
		{
		}

		public static class MeetupStages
		{
			public const string NotStarted = MeetupStage.NotStarted;
			public const string PrePay = MeetupStage.PrePay;
			public const string AfterPay = MeetupStage.AfterPay;
			public const string ChatEnded = MeetupStage.ChatEnded;
		}

		public class MissionType : CityGirl.MissionType
		{
		}

		public static class TaskStates
		{
			public const string InProgress = "InProgress";
			public const string Cancled = "Canceled";
			public const string Invalid = "Invalid";
		}

		public static class TaskTypes
		{
			public const string Job = TaskType.Job;
			public const string Meetup = TaskType.Meetup;
			public const string TutorialStep = TaskType.TutorialStep;
		}

		public static class TutorialMissionStep
		{
			public const string Success = "Success";
		}

		public static class ServerTimestamp
		{
			/// <summary>
			/// The "no time set" value that state records start with.
			/// </summary>
			public const string EPOCH = "2015-01-01T00:00:00Z";
		}
	}
}
