/*
 * Holds one integer handle per logging module, each obtained from Logger.RegisterModule with a
 * name and, for most, a second number. All handles are assigned once in the static constructor,
 * and the empty Register method lets callers make that registration happen at a chosen moment.
 */
namespace TabTale {
	public static class LoggerModules {
		/// <summary>
		/// Readonly, so these can only be set in the static constructor below, and C# runs that
		/// constructor before any of them is read.
		/// </summary>
		public static readonly int SceneManager;
		public static readonly int SocialServices;
		public static readonly int BundleManager;
		public static readonly int AssetManager;
		public static readonly int GameApplication;
		public static readonly int Tasks;
		public static readonly int InputSystem;
		public static readonly int Networking;
		public static readonly int Animation;
		public static readonly int DataElements;
		public static readonly int UI;
		public static readonly int Profiling;
		public static readonly int Facebook;
		public static readonly int Watchdog;
		public static readonly int PlayerPrefs;
		public static readonly int LocalNotifications;
		public static readonly int InitSequence;
		public static readonly int PsdkModule;
		public static readonly int Threading;
		public static readonly int FileSystem;

		/// <summary>
		/// This group is registered first in the constructor, ahead of the fields declared above
		/// it.
		/// </summary>
		public static readonly int CityGirl;
		public static readonly int Parties;
		public static readonly int AvatarSystem;
		public static readonly int AvatarPosition;
		public static readonly int Tutorial;
		public static readonly int ConnectionHandler;
		public static readonly int DAL;
		public static readonly int ModelSyncService;
		public static readonly int GameConnector;
		public static readonly int MissionSystem;

		/// <summary>
		/// Runs once, before the first access to any field or to Register. The call order here, not
		/// the field order, is the order in which modules reach the Logger.
		/// </summary>
		static LoggerModules () { 
			// CityGirl, Parties and ConnectionHandler use the one-argument call, so they get
			// whatever the Logger applies when no number is passed.
			CityGirl = Logger.RegisterModule("CityGirl");
			Parties = Logger.RegisterModule("Parties");
			AvatarSystem = Logger.RegisterModule("AvatarSystem", 500);
			// Registered names can differ from field names: AvatarPositioning, FacebookService and
			// Woof Woof are the strings the Logger receives.
			AvatarPosition = Logger.RegisterModule("AvatarPositioning", 500);
			Tutorial = Logger.RegisterModule("Tutorial", 500);
			ConnectionHandler = Logger.RegisterModule("ConnectionHandler");
			DAL = Logger.RegisterModule("DAL", 500);
			ModelSyncService = Logger.RegisterModule("ModelSyncService", 200);
			GameConnector = Logger.RegisterModule("GameConnector", 300);
			MissionSystem = Logger.RegisterModule("MissionSystem", 500);

			SceneManager = Logger.RegisterModule("SceneManager", 500);
			SocialServices = Logger.RegisterModule("SocialServices", 500);
			AssetManager = Logger.RegisterModule("AssetManager", 500);
			GameApplication = Logger.RegisterModule("GameApplication", 300);
			Tasks = Logger.RegisterModule("Tasks", 500);
			InputSystem = Logger.RegisterModule("InputSystem", 500);
			Networking = Logger.RegisterModule("Networking", 500);
			Animation = Logger.RegisterModule("Animation", 500);
			DataElements = Logger.RegisterModule("DataElements", 500);
			UI = Logger.RegisterModule("UI", 500);
			Profiling = Logger.RegisterModule("Profiling", 500);
			Facebook = Logger.RegisterModule("FacebookService", 500);
			Watchdog = Logger.RegisterModule("Woof Woof", 500);
			PlayerPrefs = Logger.RegisterModule("PlayerPrefs", 500);
			LocalNotifications = Logger.RegisterModule("LocalNotifications", 500);
			InitSequence = Logger.RegisterModule("InitSequence", 300);
			BundleManager = Logger.RegisterModule("BundleManager", 500);
			PsdkModule = Logger.RegisterModule("PsdkModule", 300);
			Threading = Logger.RegisterModule("Threading", 300);
			FileSystem = Logger.RegisterModule("FileSystem", 500);
		}

		/// <summary>
		/// The body is empty. Calling it only guarantees that the static constructor has already
		/// run.
		/// </summary>
		public static void Register () {
		}
	}
}
