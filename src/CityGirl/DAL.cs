using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The local store of config tables, shared lists, player states and sync info. It is held
	/// in memory and kept in one JSON file. The server thread and the game thread both call it,
	/// so every member takes the same lock. Writes between ConnectDB and DisconnectDB reach the
	/// file once, at DisconnectDB; any other write reaches it at once.
	/// </summary>
	public class DAL
	{
		/// <summary>
		/// Updated: as the server has it. Outdated: changed here, not sent yet. InProgress: sent,
		/// not yet confirmed.
		/// </summary>
		public enum SyncStatus
		{
			Updated,
			Outdated,
			InProgress
		}

		/// <summary>
		/// One stored record, as kept in the file.
		/// </summary>
		public class Row
		{
			public string id;
			public string json;
			public int status;
			public bool local;
		}

		/// <summary>
		/// The file's content. Tables keep their rows in arrival order.
		/// </summary>
		public class StoreFile
		{
			public Dictionary<string, string> syncInfo = new Dictionary<string, string>();
			public Dictionary<string, List<Row>> configs = new Dictionary<string, List<Row>>();
			public Dictionary<string, Row> states = new Dictionary<string, Row>();
			public Dictionary<string, List<Row>> shared = new Dictionary<string, List<Row>>();
		}

		private class Table
		{
			public readonly List<Row> rows = new List<Row>();
			public readonly Dictionary<string, Row> byId = new Dictionary<string, Row>();

			public void Put(string id, string json, SyncStatus status)
			{
				Row row;
				if (!byId.TryGetValue(id, out row))
				{
					row = new Row { id = id };
					byId[id] = row;
					rows.Add(row);
				}
				row.json = json;
				row.status = (int)status;
			}

			public bool Remove(string id)
			{
				Row row;
				if (!byId.TryGetValue(id, out row))
					return false;
				byId.Remove(id);
				rows.Remove(row);
				return true;
			}
		}

		private readonly object _lock = new object();
		private readonly string _filePath;
		private readonly Dictionary<string, string> _syncInfo = new Dictionary<string, string>();
		private readonly Dictionary<string, Table> _configs = new Dictionary<string, Table>();
		private readonly Dictionary<string, Row> _states = new Dictionary<string, Row>();
		private readonly Dictionary<string, Table> _shared = new Dictionary<string, Table>();
		private int _connections;
		private bool _dirty;

		/// <summary>
		/// Reads the store file when it exists. An unreadable file is logged and the store
		/// starts empty, so the next GetData fills it again.
		/// </summary>
		public DAL(string filePath)
		{
			_filePath = filePath;
			if (_filePath == null || !File.Exists(_filePath))
				return;

			try
			{
				StoreFile file = JsonMapper.ToObject<StoreFile>(File.ReadAllText(_filePath));
				Import(file);
			}
			catch (Exception e)
			{
				Logger.LogError(LoggerModules.DAL, "cannot read " + _filePath + ", starting empty: " + e.Message);
				_syncInfo.Clear();
				_configs.Clear();
				_states.Clear();
				_shared.Clear();
			}
		}

		private void Import(StoreFile file)
		{
			if (file.syncInfo != null)
				foreach (var pair in file.syncInfo)
					_syncInfo[pair.Key] = pair.Value;
			ImportTables(file.configs, _configs);
			ImportTables(file.shared, _shared);
			if (file.states != null)
				foreach (var pair in file.states)
					_states[pair.Key] = pair.Value;
		}

		private static void ImportTables(Dictionary<string, List<Row>> source, Dictionary<string, Table> target)
		{
			if (source == null)
				return;
			foreach (var pair in source)
			{
				Table table = GetTable(target, pair.Key);
				foreach (Row row in pair.Value)
					table.Put(row.id, row.json, (SyncStatus)row.status);
			}
		}

		private static Table GetTable(Dictionary<string, Table> tables, string name)
		{
			Table table;
			if (!tables.TryGetValue(name, out table))
			{
				table = new Table();
				tables[name] = table;
			}
			return table;
		}

		#region Connection

		/// <summary>
		/// Opens a batch: writes are kept in memory until the matching DisconnectDB.
		/// </summary>
		public void ConnectDB()
		{
			lock (_lock)
			{
				_connections++;
			}
		}

		/// <summary>
		/// Closes a batch and writes the file if anything changed. Called without a ConnectDB
		/// (on pause) it only writes pending changes.
		/// </summary>
		public void DisconnectDB()
		{
			lock (_lock)
			{
				if (_connections > 0)
					_connections--;
				if (_connections == 0 && _dirty)
					WriteFile();
			}
		}

		private void Changed()
		{
			_dirty = true;
			if (_connections == 0)
				WriteFile();
		}

		private void WriteFile()
		{
			_dirty = false;
			if (_filePath == null)
				return;

			StoreFile file = new StoreFile();
			foreach (var pair in _syncInfo)
				file.syncInfo[pair.Key] = pair.Value;
			foreach (var pair in _configs)
				file.configs[pair.Key] = pair.Value.rows;
			foreach (var pair in _states)
				file.states[pair.Key] = pair.Value;
			foreach (var pair in _shared)
				file.shared[pair.Key] = pair.Value.rows;

			try
			{
				string folder = Path.GetDirectoryName(_filePath);
				if (!string.IsNullOrEmpty(folder))
					Directory.CreateDirectory(folder);
				string temp = _filePath + ".tmp";
				File.WriteAllText(temp, JsonMapper.ToJson(file));
				File.Copy(temp, _filePath, true);
				File.Delete(temp);
			}
			catch (Exception e)
			{
				_dirty = true;
				Logger.LogError(LoggerModules.DAL, "cannot write " + _filePath + ": " + e.Message);
			}
		}

		#endregion

		#region Sync info

		/// <summary>
		/// Null when the key was never saved.
		/// </summary>
		public string LoadSyncInfo(string key)
		{
			lock (_lock)
			{
				string value;
				return _syncInfo.TryGetValue(key, out value) ? value : null;
			}
		}

		public void SaveSyncInfo(string key, string value)
		{
			lock (_lock)
			{
				_syncInfo[key] = value;
				Changed();
			}
		}

		#endregion

		#region Configs

		/// <summary>
		/// Stores a config row as the server sent it. The flag of the download path is not
		/// needed: batching follows ConnectDB.
		/// </summary>
		public void SaveConfig(string table, string id, string json, bool b)
		{
			lock (_lock)
			{
				GetTable(_configs, table).Put(id, json, SyncStatus.Updated);
				Changed();
			}
		}

		/// <summary>
		/// Every row of T's table, in the order the server sent them.
		/// </summary>
		public List<T> LoadConfigs<T>() where T : class, IConfigData, new()
		{
			return LoadRows<T>(_configs, new T().GetTableName());
		}

		public void ClearConfigs(string table)
		{
			lock (_lock)
			{
				if (_configs.Remove(table))
					Changed();
			}
		}

		private List<T> LoadRows<T>(Dictionary<string, Table> tables, string name)
		{
			List<string> jsons;
			lock (_lock)
			{
				Table table;
				if (!tables.TryGetValue(name, out table))
					return new List<T>();
				jsons = table.rows.Select(row => row.json).ToList();
			}

			List<T> result = new List<T>(jsons.Count);
			foreach (string json in jsons)
			{
				try
				{
					result.Add(JsonMapper.ToObject<T>(json));
				}
				catch (Exception e)
				{
					Logger.LogError(LoggerModules.DAL, "cannot read a row of " + name + ": " + e.Message + " " + json);
				}
			}
			return result;
		}

		#endregion

		#region States

		/// <summary>
		/// The stored state of T, or null when there is none.
		/// </summary>
		public T LoadState<T>() where T : class, IStateData, new()
		{
			string name = new T().GetStateName();
			string json;
			lock (_lock)
			{
				Row row;
				if (!_states.TryGetValue(name, out row))
					return null;
				json = row.json;
			}
			return JsonMapper.ToObject<T>(json);
		}

		/// <summary>
		/// Stores a state changed on this device. It is sent at the next sync unless it is local.
		/// </summary>
		public bool SaveState(IStateData state, bool isLocal)
		{
			string json = JsonMapper.ToJson(state);
			lock (_lock)
			{
				Row row;
				if (!_states.TryGetValue(state.GetStateName(), out row))
				{
					row = new Row { id = state.GetStateName() };
					_states[row.id] = row;
				}
				row.json = json;
				row.local = isLocal;
				row.status = (int)(isLocal ? SyncStatus.Updated : SyncStatus.Outdated);
				Changed();
			}
			return true;
		}

		/// <summary>
		/// Stores a state as the server sent it.
		/// </summary>
		public void SyncState(string stateName, string json, bool b)
		{
			lock (_lock)
			{
				Row row;
				if (!_states.TryGetValue(stateName, out row))
				{
					row = new Row { id = stateName };
					_states[stateName] = row;
				}
				row.json = json;
				row.status = (int)SyncStatus.Updated;
				Changed();
			}
		}

		#endregion

		#region Shared

		public void RegisterAndInitShared(string table)
		{
			lock (_lock)
			{
				GetTable(_shared, table);
			}
		}

		public ICollection<T> LoadShared<T>() where T : class, ISharedData, new()
		{
			return LoadRows<T>(_shared, new T().GetTableName());
		}

		/// <summary>
		/// Stores a shared row as the server sent it.
		/// </summary>
		public void SaveShared(string table, string id, string json, bool b)
		{
			lock (_lock)
			{
				GetTable(_shared, table).Put(id, json, SyncStatus.Updated);
				Changed();
			}
		}

		/// <summary>
		/// Stores a shared row changed on this device; it is sent at the next sync.
		/// </summary>
		public bool UpdateShared(ISharedData shared)
		{
			string json = JsonMapper.ToJson(shared);
			lock (_lock)
			{
				GetTable(_shared, shared.GetTableName()).Put(shared.GetId(), json, SyncStatus.Outdated);
				Changed();
			}
			return true;
		}

		public bool DeleteShared(ISharedData shared)
		{
			lock (_lock)
			{
				Table table;
				if (!_shared.TryGetValue(shared.GetTableName(), out table) || !table.Remove(shared.GetId()))
					return false;
				Changed();
				return true;
			}
		}

		public void ClearSharedData<T>() where T : class, ISharedData, new()
		{
			lock (_lock)
			{
				_shared[new T().GetTableName()] = new Table();
				Changed();
			}
		}

		#endregion

		#region Sync

		/// <summary>
		/// Collects every state and shared row not yet confirmed by the server and marks it
		/// InProgress. Rows of a sync that failed are still InProgress, so they are sent again.
		/// Local states are never sent.
		/// </summary>
		public SyncUpdates GetOutdatedData()
		{
			SyncUpdates updates = new SyncUpdates();
			lock (_lock)
			{
				foreach (var pair in _states)
				{
					Row row = pair.Value;
					if (row.local || row.status == (int)SyncStatus.Updated)
						continue;
					row.status = (int)SyncStatus.InProgress;
					updates.playerData[pair.Key] = row.json;
				}

				foreach (var pair in _shared)
				{
					foreach (Row row in pair.Value.rows)
					{
						if (row.status == (int)SyncStatus.Updated)
							continue;
						row.status = (int)SyncStatus.InProgress;
						List<string> rows;
						if (!updates.sharedData.TryGetValue(pair.Key, out rows))
						{
							rows = new List<string>();
							updates.sharedData[pair.Key] = rows;
						}
						rows.Add(row.json);
					}
				}
				if (updates.playerData.Count > 0 || updates.sharedData.Count > 0)
					Changed();
			}
			return updates;
		}

		/// <summary>
		/// Moves every state and shared row in one status to another, e.g. InProgress to Updated
		/// once the server confirmed a sync. Rows changed again meanwhile are Outdated and stay so.
		/// </summary>
		public void SetSyncStatus(SyncStatus from, SyncStatus to)
		{
			lock (_lock)
			{
				bool moved = false;
				foreach (Row row in _states.Values.Concat(_shared.Values.SelectMany(table => table.rows)))
				{
					if (row.status == (int)from)
					{
						row.status = (int)to;
						moved = true;
					}
				}
				if (moved)
					Changed();
			}
		}

		#endregion
	}
}
