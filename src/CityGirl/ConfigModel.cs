using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Holds one config table loaded through the DAL, reloads it when a download touches that
	/// table, and hands out clones. Rows made on the client (UpdateLocalConfig) live in memory
	/// only and survive a reload.
	/// </summary>
	public class ConfigModel<TConfigData> where TConfigData : class, IConfigData, new()
	{
		[Inject] public DAL _dal { get; set; }
		[Inject] public SyncConfigsSignal syncConfigsSignal { get; set; }
		[Inject] public ClearConfigsSignal clearConfigsSignal { get; set; }

		protected string _class;
		protected int _loggerModule;
		protected List<TConfigData> _configs = new List<TConfigData>();

		private static readonly Random s_random = new Random();

		[PostConstruct]
		public void Init()
		{
			_class = GetType().Name;
			_loggerModule = Logger.RegisterModule(_class);

			Load();
			ValidateInit();
			syncConfigsSignal.AddListener(OnConfigsSync);
			clearConfigsSignal.AddListener(OnClearConfigs);
		}

		private void Load()
		{
			List<TConfigData> localConfigs = _configs.Where(config => config.IsLocal()).ToList();
			_configs = _dal.LoadConfigs<TConfigData>();
			foreach (TConfigData config in localConfigs)
				UpdateLocalConfig(config);
		}

		protected virtual bool ValidateInit()
		{
			return true;
		}

		private void OnConfigsSync(ICollection<string> affectedTables)
		{
			if (affectedTables.Contains(new TConfigData().GetTableName()))
			{
				Load();
				ValidateInit();
			}
		}

		private void OnClearConfigs()
		{
			_configs.Clear();
			_dal.ClearConfigs(new TConfigData().GetTableName());
		}

		/// <summary>
		/// A clone of the row with this id, or null (logged as an error or a warning) when there
		/// is none.
		/// </summary>
		public TConfigData GetConfig(string id, bool logNullAsError = true)
		{
			TConfigData config = _configs.FirstOrDefault(item => item.GetId() == id);
			if (config == null)
			{
				string message = "GetConfig: id=\"" + id + "\" not found";
				if (logNullAsError)
					Logger.LogError(_loggerModule, message);
				else
					Logger.LogWarning(_loggerModule, message);
				return null;
			}
			return config.Clone() as TConfigData;
		}

		public List<TConfigData> GetAllConfigs()
		{
			return _configs.Select(config => config.Clone() as TConfigData).ToList();
		}

		/// <summary>
		/// A clone of a random row whose id starts with the prefix, or null when none does.
		/// </summary>
		public TConfigData GetRandomConfigByPrefix(string prefix)
		{
			List<TConfigData> matches = _configs.Where(config => config.GetId() != null && config.GetId().StartsWith(prefix)).ToList();
			if (matches.Count == 0)
			{
				Logger.LogWarning(_loggerModule, "GetRandomConfigByPrefix: no id starts with \"" + prefix + "\"");
				return null;
			}
			lock (s_random)
			{
				return matches[s_random.Next(matches.Count)].Clone() as TConfigData;
			}
		}

		/// <summary>
		/// Adds a row made on the client, or replaces the row with the same id. It is not stored.
		/// </summary>
		public void UpdateLocalConfig(TConfigData config)
		{
			int index = _configs.FindIndex(item => item.GetId() == config.GetId());
			if (index >= 0)
				_configs[index] = config;
			else
				_configs.Add(config);
		}
	}
}
