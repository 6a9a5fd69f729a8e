/*
 * Generic base for models backed by one DAL shared table, chosen by the table name of a throwaway
 * TSharedData. Init runs after injection. It registers the table, loads the items into
 * _sharedItems, lets the subclass adjust them in ValidateInit, and then subscribes to the sync and
 * clear signals. A sync naming the table reloads the items and calls ValidateAfterSync. Subclasses
 * change items in place and persist each one with Save.
 */
using System.Collections.Generic;
using System;
using strange.extensions.context.api;
using System.Linq;

namespace TabTale.CityGirl
{
	public class SharedModel<TSharedData> where TSharedData : class, ISharedData, new()
	{
		[Inject] public DAL		_dal	{ get; set; }
		[Inject] public SyncSharedSignal syncSharedSignal { get; set; }
		[Inject] public ClearSharedSignal clearSharedSignal { get; set; }

		protected string			_class;
		protected int					_loggerModule;
		protected ICollection<TSharedData> 	_sharedItems; 	
		protected bool _shortLoadLog = true;

		public SharedModel()
		{
		}
			
		[PostConstruct]
		public void Init()
		{
			_class = this.GetType().Name;
			_loggerModule = Logger.RegisterModule(_class);

			var shared = new TSharedData();
			_dal.RegisterAndInitShared(shared.GetTableName());

			Load();
			ValidateInit();
			syncSharedSignal.AddListener(OnSharedSync);
			clearSharedSignal.AddListener(OnClearShared);
		}

		protected bool Load()
		{
			// The previous collection is emptied before it is replaced by the newly loaded one.
			if (_sharedItems != null)
			{
				_sharedItems.Clear();
			}

			_sharedItems = _dal.LoadShared<TSharedData>();

			if (!_shortLoadLog)
			{
				var log = "LOAD SHARED got " + _sharedItems.Count + " shared:";
				foreach (var shared in _sharedItems)
					log += "\n" + shared.ToLogString();
			}

			return true;
		}

		protected virtual bool ValidateInit()
		{
			return true;
		}

		protected virtual bool ValidateAfterSync()
		{
			return true;
		}

		protected bool Save(TSharedData shared)
		{
			return _dal.UpdateShared(shared);
		}
		
		protected bool DeleteShared(TSharedData shared)
		{
			// The item is removed from memory before the DAL call, so it is gone locally even if
			// the DAL delete fails.
			_sharedItems.Remove(shared);
			return _dal.DeleteShared(shared);
		}

		protected void OnClearShared()
		{
			if (_sharedItems != null)
			{
				_sharedItems.Clear();
			}
			_dal.ClearSharedData<TSharedData>();
		}

		protected void OnSharedSync(ICollection<string> affectedTables)
		{
			var shared = new TSharedData();
			var tableName = shared.GetTableName();

			// Reloads only when the affected list contains this model's table name.
			if (affectedTables.Where((affectedTable) => { return affectedTable.CompareTo(tableName) == 0; }).Count() > 0)
			{
				Load();
				ValidateAfterSync();
			}
		}
		
		public IEnumerable<TSharedData> GetAllShared()
		{
			// Clones each item lazily, so every enumeration produces new copies of whatever the
			// collection holds at that time.
			return _sharedItems.Select((item) => { return item.Clone() as TSharedData; });
		}

		public TSharedData GetSharedItem(string id)
		{
			var shared = _sharedItems.FirstOrDefault(item => item.GetId() == id);
			if (shared != null)
			{
				return shared.Clone() as TSharedData;
			}
			return null;
		}
	}
}
