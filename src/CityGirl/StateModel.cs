using System.Collections.Generic;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Holds one player state loaded through the DAL (a new one when none is stored). GetState
	/// returns the live object; Save stores it, and the next sync sends it unless the state is
	/// local. A download that touches this state reloads it and runs ValidateInit again, with the
	/// subclass's listeners taken off and put back around it.
	/// </summary>
	public class StateModel<TStateData> where TStateData : class, IStateData, new()
	{
		[Inject] public DAL _dal { get; set; }
		[Inject] public SyncStatesSignal syncStatesSignal { get; set; }
		[Inject] public ModelSyncResumeSignal modelSyncResumeSignal { get; set; }

		protected string _class;
		protected int _loggerModule;
		protected TStateData _data;
		protected bool _isLocalState;

		public StateModel()
		{
		}

		[PostConstruct]
		public void Init()
		{
			_class = GetType().Name;
			_loggerModule = Logger.RegisterModule(_class);

			SetLocalState();
			Load();
			ValidateInit();
			AddListeners();
			syncStatesSignal.AddListener(OnStatesSync);
		}

		private void Load()
		{
			_data = _dal.LoadState<TStateData>() ?? new TStateData();
		}

		protected virtual void SetLocalState()
		{
		}

		protected virtual bool ValidateInit()
		{
			return true;
		}

		protected virtual void AddListeners()
		{
			modelSyncResumeSignal.AddListener(OnResumeSync);
		}

		protected virtual void RemoveListeners()
		{
			modelSyncResumeSignal.RemoveListener(OnResumeSync);
		}

		/// <summary>
		/// After a relogin's download that includes this state.
		/// </summary>
		protected virtual void OnRestartSync()
		{
		}

		/// <summary>
		/// After the game comes back from the background without a relogin.
		/// </summary>
		protected virtual void OnResumeSync()
		{
		}

		/// <summary>
		/// Lets a state settle its timers before it is read.
		/// </summary>
		protected virtual void CheckTimesForGetState()
		{
		}

		private void OnStatesSync(ICollection<string> affectedStates)
		{
			if (!affectedStates.Contains(new TStateData().GetStateName()))
				return;

			RemoveListeners();
			Load();
			ValidateInit();
			AddListeners();
			OnRestartSync();
		}

		public TStateData GetState()
		{
			CheckTimesForGetState();
			return _data;
		}

		protected bool Save()
		{
			return _dal.SaveState(_data, _isLocalState);
		}
	}
}
