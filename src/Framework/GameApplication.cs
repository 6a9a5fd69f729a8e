using System;
using System.Collections;
using System.Collections.Generic;
using TabTale.Data;
using UnityEngine;

namespace TabTale
{
	/// <summary>
	/// The application object. It lives on a GameObject that carries its services and modules as
	/// components (on itself or its children), lasts across scenes, and hosts the framework's
	/// coroutines, dispatcher and events. Init brings it up in phases: the services' initializer
	/// tasks, then the modules' initializers, then the modules' start.
	/// </summary>
	public partial class GameApplication : MonoBehaviour, IGameApplication
	{
		/// <summary>
		/// A step of Init (or of another phased sequence); the sequence yields the same phase
		/// object for as long as the step lasts. A Blocking phase is an Interactive hold point.
		/// </summary>
		public class SequencePhase : ISequencePhase
		{
			private readonly int _index;
			private readonly string _name;
			private readonly BackgroundActivityLevel _level;

			public SequencePhase(int index, string name, BackgroundActivityLevel level)
			{
				_index = index;
				_name = name;
				_level = level;
			}

			public string Name
			{
				get { return _name; }
			}

			public ActivityLevel ActivityLevel
			{
				get { return _level == BackgroundActivityLevel.Blocking ? ActivityLevel.Interactive : ActivityLevel.Background; }
			}

			public override string ToString()
			{
				return string.Format("{0} {1} ({2})", _index, _name, _level);
			}
		}

		private static GameApplication s_instance;
		private static DataElement s_buildStamp;

		private ApplicationEvents _events;
		private Dispatcher _dispatcher;
		private ICoroutineFactory _coroutineFactory;
		private ITaskFactory _taskFactory;
		private IConfigurationService _configuration;
		private ServiceResolver _serviceResolver;
		private ModuleContainer _moduleContainer;
		private string _persistentDataPath;
		private bool _initStarted;
		private DateTime _pausedAt;
		private bool _paused;

		/// <summary>
		/// The live application; null until one has woken.
		/// </summary>
		public static GameApplication Instance
		{
			get { return s_instance; }
		}

		public static IGameInitializer GameInitializer { get; set; }

		/// <summary>
		/// The live application; if there is none, the one the framework resource
		/// "TabTale_Application" makes, or else a bare one.
		/// </summary>
		public static GameApplication CreateOrGet()
		{
			if (s_instance != null)
				return s_instance;
			GameApplication found = FindObjectOfType<GameApplication>();
			if (found != null)
				return found;
			GameObject prefab = FrameworkResources.LoadFrameworkResource<GameObject>(FrameworkResources.ApplicationResourceName);
			GameObject applicationObject = prefab != null ? Instantiate(prefab) : new GameObject(FrameworkResources.ApplicationResourceName);
			GameApplication created = applicationObject.GetComponent<GameApplication>();
			if (created == null)
				created = applicationObject.AddComponent<GameApplication>();
			DontDestroyOnLoad(applicationObject);
			return created;
		}

		/// <summary>
		/// The named settings read straight from the shipped files, with no application needed.
		/// </summary>
		public static DataElement ReadFrameworkConfiguration(string name)
		{
			return ConfigurationService.Read(name);
		}

		/// <summary>
		/// The "version" of the build stamp (the engine's application version without one).
		/// </summary>
		public static string ClientVersion
		{
			get
			{
				if (s_buildStamp == null)
					s_buildStamp = ReadFrameworkConfiguration(Configurations.BuildStamp);
				return (string)s_buildStamp["version"] ?? Application.version;
			}
		}

		/// <summary>
		/// The version the server is told (the clientVersion header, the handshake).
		/// </summary>
		public static string ClientVersionForServer
		{
			get { return ClientVersion; }
		}

		public ApplicationEvents Events
		{
			get { return _events; }
		}

		public Dispatcher Dispatcher
		{
			get { return _dispatcher; }
		}

		public ICoroutineFactory CoroutineFactory
		{
			get { return _coroutineFactory; }
		}

		public ITaskFactory TaskFactory
		{
			get { return _taskFactory; }
		}

		public IConfigurationService Configuration
		{
			get { return _configuration; }
		}

		public ModuleContainer ModuleContainer
		{
			get { return _moduleContainer; }
		}

		public int FrameCount
		{
			get { return Time.frameCount; }
		}

		/// <summary>
		/// The engine's persistent data path, read once on the frame loop's thread, so any thread
		/// may ask.
		/// </summary>
		public string PersistentDataPath
		{
			get { return _persistentDataPath; }
		}

		/// <summary>
		/// The PostLog calls may come from any thread; the line is logged on the frame loop.
		/// </summary>
		public void PostLogDebug(int module, string message)
		{
			PostLog(module, Logger.Debug, message);
		}

		public void PostLogInfo(int module, string message)
		{
			PostLog(module, Logger.Info, message);
		}

		public void PostLogError(int module, string message)
		{
			PostLog(module, Logger.Error, message);
		}

		private void PostLog(int module, int level, string message)
		{
			_dispatcher.Post(() => Logger.Write(module, level, message), 1);
		}

		protected virtual void Awake()
		{
			if (s_instance != null && s_instance != this)
			{
				Logger.LogWarning(LoggerModules.GameApplication, "a second GameApplication woke - it is removed");
				Destroy(gameObject);
				return;
			}
			s_instance = this;
			_persistentDataPath = Application.persistentDataPath;
			_events = new ApplicationEvents();
			_dispatcher = new Dispatcher();
			_coroutineFactory = new CoroutineFactory(this);
			_taskFactory = new TaskFactory(_coroutineFactory);
			_configuration = new ConfigurationService();
			CollectParts();
		}

		protected virtual void OnDestroy()
		{
			if (s_instance == this)
				s_instance = null;
		}

		protected virtual void Update()
		{
			_dispatcher.Execute();
		}

		/// <summary>
		/// The services are the components of this object and its children (those that are
		/// IService are initialised, in component order), then the framework's own; the modules
		/// are the Module components, in the same order.
		/// </summary>
		private void CollectParts()
		{
			_serviceResolver = new ServiceResolver(_taskFactory);
			var modules = new List<Module>();
			foreach (MonoBehaviour component in GetComponentsInChildren<MonoBehaviour>())
			{
				if (component == this)
					continue;
				var module = component as Module;
				if (module != null)
					modules.Add(module);
				else
					_serviceResolver.Add(component);
			}
			_serviceResolver.Add(_configuration);
			_serviceResolver.Add(_coroutineFactory);
			_serviceResolver.Add(_taskFactory);
			_serviceResolver.Add(_dispatcher);
			_serviceResolver.Add(_events);
			_moduleContainer = new ModuleContainer(modules, _serviceResolver);
		}

		/// <summary>
		/// Brings the application up, in three Blocking phases: "InitServices" (each service's
		/// initializer task, one after another), "InitModules" (each module's initializer, one after
		/// another), "StartModules". Each phase is yielded before its work starts and on every step
		/// of it, and a last null follows the last phase (a walker that holds on a phase until the
		/// sequence moves past it would otherwise hold forever). With autoMode false each task runs on the frame
		/// loop and Init yields the phase every frame until it ends (so a walker that drops
		/// everything but phases still waits); with autoMode true each runs at once, in the step.
		/// A task that fails is logged and the next one runs.
		/// </summary>
		public IEnumerator Init(bool autoMode)
		{
			if (_initStarted)
			{
				Logger.LogWarning(LoggerModules.GameApplication, "Init called again - ignored");
				yield break;
			}
			_initStarted = true;
			CollectParts();

			var servicesPhase = new SequencePhase(1, "InitServices", BackgroundActivityLevel.Blocking);
			yield return servicesPhase;
			foreach (IService service in ServicesToInitialise())
			{
				string name = service.GetType().Name;
				DebugLoadingView.SetText("initialising service " + name);
				ITask task;
				try
				{
					task = service.GetInitializer(_serviceResolver);
				}
				catch (Exception e)
				{
					Logger.LogError(LoggerModules.GameApplication, string.Format("service {0} has no initializer: {1}", name, e));
					continue;
				}
				IEnumerator run = RunTask(task, "service " + name, autoMode, servicesPhase);
				while (run.MoveNext())
					yield return run.Current;
			}

			var modulesPhase = new SequencePhase(2, "InitModules", BackgroundActivityLevel.Blocking);
			yield return modulesPhase;
			foreach (Module module in _moduleContainer.Modules)
			{
				string name = module.GetType().Name;
				DebugLoadingView.SetText("initialising module " + name);
				Module current = module;
				ITask task = _taskFactory.FromEnumerableAction(() => current.Initialize(_moduleContainer), name);
				IEnumerator run = RunTask(task, "module " + name, autoMode, modulesPhase);
				while (run.MoveNext())
					yield return run.Current;
			}

			var startPhase = new SequencePhase(3, "StartModules", BackgroundActivityLevel.Blocking);
			yield return startPhase;
			foreach (Module module in _moduleContainer.Modules)
			{
				string name = module.GetType().Name;
				DebugLoadingView.SetText("starting module " + name);
				try
				{
					module.StartModule();
				}
				catch (Exception e)
				{
					Logger.LogError(LoggerModules.GameApplication, string.Format("module {0} failed to start: {1}", name, e));
				}
				yield return startPhase;
			}

			DebugLoadingView.SetText("GameApplication initialised");
			yield return null;
		}

		private IEnumerable<IService> ServicesToInitialise()
		{
			foreach (MonoBehaviour component in GetComponentsInChildren<MonoBehaviour>())
			{
				var service = component as IService;
				if (service != null && !(component is Module))
					yield return service;
			}
		}

		private static IEnumerator RunTask(ITask task, string what, bool autoMode, ISequencePhase phase)
		{
			TaskEnding ending = TaskEnding.Done;
			if (autoMode)
			{
				ending = task.Handle();
			}
			else
			{
				task.Start(result => ending = result);
				while (task.State != TaskState.Done)
					yield return phase;
			}
			if (ending != TaskEnding.Done)
				Logger.LogError(LoggerModules.GameApplication, string.Format("{0} ended with {1}", what, ending));
		}

		/// <summary>
		/// The engine's pause message: Paused, and on the way back Resumed with the seconds spent
		/// paused.
		/// </summary>
		protected virtual void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				if (_paused)
					return;
				_paused = true;
				_pausedAt = DateTime.UtcNow;
				_events.RaisePaused();
			}
			else if (_paused)
			{
				_paused = false;
				_events.RaiseResumed((float)(DateTime.UtcNow - _pausedAt).TotalSeconds);
			}
		}

		protected virtual void OnApplicationFocus(bool focus)
		{
			if (focus)
				_events.RaiseGainedFocus();
			else
				_events.RaiseLostFocus();
		}
	}

	/// <summary>
	/// The application's own events, from the engine's messages to the application object.
	/// </summary>
	public class ApplicationEvents
	{
		public event Action Paused = () => { };
		public event Action<float> Resumed = seconds => { };
		public event Action LostFocus = () => { };
		public event Action GainedFocus = () => { };
		public event Action MemoryWarningReceived = () => { };

		internal void RaisePaused()
		{
			Paused();
		}

		internal void RaiseResumed(float secondsPaused)
		{
			Resumed(secondsPaused);
		}

		internal void RaiseLostFocus()
		{
			LostFocus();
		}

		internal void RaiseGainedFocus()
		{
			GainedFocus();
		}
	}
}
