/*
 * Keeps the HUD's cash, diamond, energy and level counters in step with the state models. On Start
 * it reads the current currency and player state once; injected signals then push each later
 * change to the matching view. A level-up re-reads the level config to reset the energy maximum
 * and the experience bounds. The bar click handlers open the store with the bar's name and "Hud"
 * as arguments, except while a tutorial is active in the scene.
 */
namespace TabTale.CityGirl
{
	public class HudView : GameView
	{
		
		#region members and injection/dependencies
		[Inject]
		public PlayerStateModel playerStateModel{ get; set; }
		
		[Inject]
		public CurrencyStateModel currencyStateModel{ get; set; }

		[Inject]
		public LevelConfigModel levelConfigModel{ get; set; }

		[Inject]
		public UpdateCashSignal updateCashSignal2{ get; set; }
		
		[Inject]
		public UpdateDiamondsSignal updateDiamondsSignal2{ get; set; }

		[Inject]
		public UpdateEnergySignal updateEnergySignal{ get; set; }

		[Inject]
		public UpdateLevelSignal levelUpSignal{ get; set; }
		
		[Inject]
		public UpdateXpSignal updateXpSignal{ get; set; }

		[Inject]
		public UpdateFollowersSignal updateFollowersSignal{ get; set; }		

	    [Inject]
	    public PhoneCloseCompleteSignal phoneCloseCompleteSignal{ get; set; }

		[Inject]
	    public OpenStoreSignal openStoreSignal{ get; set; }

		[Inject]
		public TutorialStateModel tutorialStateModel { get; set; }

	    [Inject]
	    public EnableHudPropertyAnimSignal enableHudPropertyAnim { get; set; }

		/// <summary>
		/// These counter views are assigned in the scene. The handlers below write to them without
		/// null checks, so each must be set.
		/// </summary>
		public HudPropertyView cashView;
		public HudPropertyView diamondsView;
		public HudEnergyView energyView;
		public HudLevelView levelView;
		public HudProfileView profileView;
		
		#endregion
		#region state management
		
		protected override void OnRegister()
		{
			base.OnRegister();
		}
		
		protected override void Start()
		{
			base.Start();
			// Runs after base.Start, so the injected models are read once here. Every later value
			// arrives only through the signals.
			InitFromModel();
		}
		
		
		#endregion
		
		#region signals listeners
		
		/// <summary>
		/// Each AddListener here has a matching RemoveListener below. Adding a signal to only one
		/// of the two lists leaves its handler subscribed.
		/// </summary>
		protected override void AddListeners()
		{		
			updateCashSignal2.AddListener(OnUpdateCash);
			updateDiamondsSignal2.AddListener(OnUpdateDiamonds);
			updateEnergySignal.AddListener(OnUpdateEnergy);
			levelUpSignal.AddListener(OnLevelUp);
			updateXpSignal.AddListener(OnUpdateXp);
			phoneCloseCompleteSignal.AddListener(OnPhoneClose);		
		    enableHudPropertyAnim.AddListener(OnEnableHudPropertyAnim);
		}
		
		protected override void RemoveListeners()
		{
			updateCashSignal2.RemoveListener(OnUpdateCash);
			updateDiamondsSignal2.RemoveListener(OnUpdateDiamonds);
			updateEnergySignal.RemoveListener(OnUpdateEnergy);
			levelUpSignal.RemoveListener(OnLevelUp);
			updateXpSignal.RemoveListener(OnUpdateXp);
            phoneCloseCompleteSignal.RemoveListener(OnPhoneClose);
            enableHudPropertyAnim.RemoveListener(OnEnableHudPropertyAnim);
		}

	    /// <summary>
	    /// Turns animation on or off for the cash, diamond, energy and level counters together; the
	    /// profile view is not touched.
	    /// </summary>
	    void OnEnableHudPropertyAnim(bool val)
	    {
            cashView.IsAnimEnabled = val;
	        diamondsView.IsAnimEnabled = val;
            energyView.IsAnimEnabled = val;
			levelView.IsAnimEnabled = val;
        }

		void OnPhoneClose()
		{
		}
		
		#endregion
		
		#region event handling
		
		void InitFromModel()
		{
			var currencyData = currencyStateModel.GetState ();
			cashView.Value = currencyData.cash;
			diamondsView.Value = currencyData.diamonds;
	        UpdateFromPlayerData(playerStateModel.GetState());		
		}
		
		/// <summary>
		/// Energy max comes from the current level's config. The experience bar spans from
		/// GetLevelStartXp to xpToNext, e.g. start 200, xpToNext 500 and xp 350 show 350 within
		/// 200–500. The bounds are assigned before the current values.
		/// </summary>
		void UpdateFromPlayerData(PlayerStateData playerData)
		{
	        var levelData = levelConfigModel.GetLevelConfig(playerData.level);               
	        energyView.Max = levelData.maxEnergy;
	        energyView.Current = playerData.energy;
	        levelView.MinExpiriance = levelConfigModel.GetLevelStartXp(playerData.level);
	        levelView.MaxExpiriance = levelData.xpToNext;
	        levelView.Expiriance = playerData.xp;
	        levelView.Level = playerData.level;
		}			
		
		void OnUpdateCash(CurrencyStateData data)
		{
			cashView.Value = data.cash;
		}
		
		void OnUpdateDiamonds(CurrencyStateData data)
		{
			diamondsView.Value = data.diamonds;
		}
		
		void OnUpdateEnergy(PlayerStateData data)
		{
			energyView.Current = data.energy;
		}
		
		/// <summary>
		/// A level change also moves the energy maximum and the XP bounds, so the full player
		/// refresh is used.
		/// </summary>
		void OnLevelUp(PlayerStateData data, int energyRewarded)
		{
			UpdateFromPlayerData(data);
		}
		
		void OnUpdateXp(PlayerStateData data)
		{
			// Only the value moves here; the bounds stay as set by the last level refresh.
			levelView.Expiriance = data.xp;			
		}
		
		public void OnCashBarClicked()
		{
			// While a tutorial is active in the current scene, taps on this bar do nothing.
			if (tutorialStateModel.IsTutorialActiveInCurrentScene)
			{
				return;
			}
			openStoreSignal.Dispatch(new OpenStoreData("Cash", "Hud", string.Empty, string.Empty));
		}
		
		public void OnDiamondBarClicked()
		{
			if (tutorialStateModel.IsTutorialActiveInCurrentScene)
			{
				return;
			}
			openStoreSignal.Dispatch(new OpenStoreData("Diamonds","Hud", string.Empty, string.Empty));
		}
		
		public void OnXpBarClicked()
		{
		}
		
		public void OnEnergyBarClicked()
		{
			if (tutorialStateModel.IsTutorialActiveInCurrentScene)
			{
				return;
			}
			openStoreSignal.Dispatch(new OpenStoreData("Energy","Hud", string.Empty, string.Empty));
		}
		
		#endregion
	}
}
