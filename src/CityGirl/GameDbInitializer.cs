using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The module that brings up the player's data before the game context is built: it creates
	/// the local store, the server time and the model sync, points the server connection at the
	/// URL the connection settings name, and finishes only once login and the first download are
	/// done, so every model finds its data in the store when it is created.
	/// </summary>
	public class GameDbInitializer : Module
	{
		/// <summary>
		/// The store file, under the persistent data path.
		/// </summary>
		public const string StoreFileName = "gamedb.json";

		public DAL Dal { get; private set; }
		public ServerTimeService ServerTime { get; private set; }
		public ModelSyncService ModelSync { get; private set; }

		protected override IEnumerator ModuleInitializer()
		{
			Dal = new DAL(Path.Combine(Application.persistentDataPath, StoreFileName));
			ServerTime = new ServerTimeService();
			ModelSync = new ModelSyncService();

			ICoroutineFactory coroutineFactory = GameApplication.Instance.CoroutineFactory;
			SetServerUrl(coroutineFactory);
			ModelSync.Init(Dal, coroutineFactory, ServerTime);
			coroutineFactory.StartCoroutine(ModelSync.AsyncLoopCoro);

			IEnumerator waitForData = ModelSync.WaitForStateCoro(ModelSyncService.SyncLoopState.Connected);
			while (waitForData.MoveNext())
				yield return waitForData.Current;

			// Game time follows the server's clock from the download on.
			if (ServerTimeService.lastServerTimeStr != null)
				ServerTimeService.Set(ServerTimeService.lastServerTimeStr);
		}

		/// <summary>
		/// The URL is the connection settings' entry named by their "server" field. A {NAME} in it
		/// is replaced by the environment variable NAME, else by the settings' own NAME entry.
		/// ConnectionHandler keeps the URL in the "ApplicationUrl" pref and picks it up through
		/// VerifyServer; every ConnectionHandler made afterwards starts with it.
		/// </summary>
		private void SetServerUrl(ICoroutineFactory coroutineFactory)
		{
			Data.DataElement connection = GameApplication.Instance.Configuration.GetConfiguration(Configurations.Connection);
			if (connection.IsNull)
			{
				Logger.LogError(LoggerModules.ConnectionHandler, "no connection settings, the server URL stays unset");
				return;
			}

			string server = (string)connection["server"];
			string url = server == null ? null : (string)connection[server];
			if (string.IsNullOrEmpty(url))
			{
				Logger.LogError(LoggerModules.ConnectionHandler, "the connection settings have no URL for server \"" + server + "\"");
				return;
			}

			url = ExpandSettings(url, connection);
			PlayerPrefs.SetValue("ApplicationUrl", url);
			PlayerPrefs.SetValue("Deployment", server);

			ConnectionHandler connectionHandler = new ConnectionHandler();
			connectionHandler.Init(Dal, coroutineFactory);
			connectionHandler.VerifyServer();
		}

		private static string ExpandSettings(string value, Data.DataElement settings)
		{
			return Regex.Replace(value, @"\{(\w+)\}", match =>
			{
				string name = match.Groups[1].Value;
				string setting = Environment.GetEnvironmentVariable(name);
				if (string.IsNullOrEmpty(setting))
					setting = (string)settings[name];
				return setting ?? string.Empty;
			});
		}
	}
}
