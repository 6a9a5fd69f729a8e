/*
 * A Strange IoC view that works as an in-game debug menu. Buttons and input fields call its public
 * methods, which read values from the UI and then change player, currency, inventory, tutorial,
 * mission or party state through injected models and services, or dispatch signals. Each method
 * then rewrites the stat labels it touched. Start hides the optional sub-menu, fills the logger
 * server fields, fills in the default outfit index range and subscribes RefreshData to the
 * model-sync completion signal, so the labels are rebuilt after every sync. Most actions end with
 * ToggleDebugPanel, which flips the panel and refreshes the labels only when the panel becomes
 * visible.
 */
namespace TabTale.CityGirl {
	using System;
	using System.Linq;
	using strange.extensions.command.api;
	using strange.extensions.mediation.impl;
	using TabTale;
	using PlayerPrefs = TabTale.PlayerPrefs;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;
	using System.Collections.Generic;

	public class DebugPanel : View {

		/// <summary>
		/// PlayerPrefs key for the current player id. RefreshData and EndTutorial both read it with
		/// "0" as the fallback.
		/// </summary>
		private const string _keyPlayerId = "playerId";

		/// <summary>
		/// Optional. When it is assigned, Start hides it, and the level label gets an extra "Lvl "
		/// prefix in RefreshData, ChangeLevel and ChangeXp.
		/// </summary>
		public GameObject debugMenu;
		public InputField ipInput;
		public InputField portInput;
		public InputField playerIdInput;
		public InputField outfitMinIndexInput;
		public InputField outfitMaxIndexInput;
		public InputField missionInput;
		public InputField templateJobInput;
		public InputField sceneInput;
		public InputField playerNameInput;
		public InputField expirtyTimeInput;

		public Text connectStatusText;
		public Text versionText;
		public Text playerIdText;
		public Text selectedServer;
		public Text levelText;
		public Text xpText;
		public Text followersText;
		public Text energyText;
		public Text cashText;
		public Text diamondsText;
		public Text selectServerText;
		public Text selectedStatAmmountText;
		public Text selectedStatTypeText;
		public Text selectShopText;
		public Text debugButtonText;

		public Toggle partyForeverToggle;

		/// <summary>
		/// Set in Start only when the global logger provider is a ServerLoggerProvider. While it
		/// stays null, Connect returns at once and the ip and port fields are never filled.
		/// </summary>
		private ServerLoggerProvider _loggerProvider;

		/// <summary>
		/// Used only by RandomizeAvatar to decide whether the avatar wears a dress.
		/// </summary>
		private System.Random random = new System.Random();

		[Inject]
		public DAL dal {get;set;}

		[Inject]
		public ModelSyncService modelSync {get;set;}

		[Inject]
		public SocialSyncService socialSync {get;set;}

		[Inject]
		public PartyService _partyService {get;set;}

		[Inject]
		public StyleMeterService _styleMeterService {get;set;}

		[Inject]
		public ServerTimeService serverTime {get;set;}

		[Inject]
		public LevelConfigModel levelConfigModel { get; set; }

		[Inject]
		public CategoryConfigModel categoryConfigModel { get; set; }

		[Inject]
		public MakeupItemConfigModel makeupItemConfigModel { get; set; }

		[Inject]
		public OutfitItemConfigModel outfitItemConfigModel { get; set; }

		[Inject]
		public RewardConfigModel rewardConfigModel { get; set; }

		[Inject]
		public CollectibleConfigModel collectibleConfigModel { get; set; }

		[Inject]
		public NpcConfigModel npcConfigModel { get; set; }

		[Inject]
		public ConversationConfigModel conversationConfigModel { get; set; }

		[Inject]
		public JobConfigModel jobConfigModel { get; set; }

		[Inject]
		public OutfitStateModel outfitStateModel { get; set; }

		[Inject]
		public MakeupStateModel makeupStateModel { get; set; }

		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		[Inject]
		public PlayerStateModel playerStateModel { get; set; }

		[Inject]
		public SocialStateModel socialStateModel { get; set; }

		[Inject]
		public CurrencyStateModel currencyStateModel { get; set; }

		[Inject]
		public CollectibleStateModel collectibleStateModel { get; set; }

		[Inject]
		public SkillStateModel skillStateModel { get; set; }

		[Inject]
		public ConversationTopicConfigModel conversationTopicModel { get; set; }

		[Inject]
        public SkillConfigModel skillConfigModel { get; set; }

		[Inject]
		public SkillLevelConfigModel skillLevelConfigModel { get; set; }

		[Inject]
		public GotoPartySignal gotoPartySignal { get; set; }

		[Inject]
		public JobStateModel jobStateModel { get; set; }

		[Inject]
		public MeetupStateModel meetupStateModel { get; set; }

		[Inject]
		public MissionStateModel missionStateModel { get; set; }

		[Inject]
		public TutorialStateModel tutorialStateModel { get; set; }

		[Inject]
		public TutorialStepConfigModel tutorialStepConfigModel { get; set; }

		[Inject]
		public UserChangeStopTutorialSignal userChangeStopTutorialSignal { get; set; }

		[Inject]
		public RelationSharedModel relationSharedModel { get; set; }

		[Inject]
		public PartyInvitationSharedModel partyInvitationSharedModel { get; set; }

		[Inject]
		public ISocialNetworkService socialNetworkService { get; set; }

		[Inject]
		public ModelSyncGetDataCompletedSignal modelSyncCompletedSignal { get; set; }

		[Inject]
		public IGeneralDialogService generalDialogService { get; set; }

		[Inject]
		public IModalityManager modalityManager { get; set; }

		[Inject]
		public ToggleLoadingDialogSignal ToggleLoadingDialogSignal { get; set; }

		[Inject]
		public RateUsSatisfactionPointSignal rateUsSatisfactionPointSignal { get; set; }

		[Inject]
		public ResetRateUsSignal resetRateUsSignal { get; set; }

		[Inject]
		public CleanTutorialUISignal cleanTutorialUISignal { get; set; }

		[Inject]
		public TabTale.SceneManager.ISceneManager sceneManager { get; set; }

		[Inject]
		public OpenStyleMeterSignal openStyleMeterSignal { get; set; }

		[Inject]
		public OpenPhoneCallSignal openPhoneCallSignal { get; set; }

		[Inject]
		public ICommandBinder commandBinder { get; set; }

		[Inject]
		public StartTutorialSignal startTutorialSignal { get; set; }

		[Inject]
		public UnlockBuildingSignal UnlockBuildingSignal { get; set; }

		[Inject]
		public SelectOutfitForPartySignal selectOutfitForPartySignal { get; set; }

		[Inject]
		public LoseFollowersRequestSignal loseFollowersRequestSignal {get;set;}

		[Inject]
		public ConnectionAllowUserToSwitchUserSignal connectionAllowUserToSwitchUserSignal {get;set;}

		protected override void Start() {
			base.Start();

			if (debugMenu != null) {
				debugMenu.SetActive(false);
			}

			// The `as` cast yields null for any other provider type, so the server fields and the
			// status text then keep their inspector values.
			_loggerProvider = Logger.Provider as ServerLoggerProvider;
			if (_loggerProvider != null) {
				ServerAddress address = _loggerProvider.GetServerAddress();
				ipInput.text = address.ip;
				portInput.text = address.port.ToString();

				if (_loggerProvider.IsConnected()) {
					connectStatusText.text = "Connected";
				} else {
					connectStatusText.text = "Disconnected";
				}
			}
			// Default index range that RobOutfitItems uses unless the user edits the fields.
			outfitMinIndexInput.text = "1000";
			outfitMaxIndexInput.text = "1999";

			// The listener is added before the first manual refresh, so each later sync completion
			// also rebuilds the labels.
			modelSyncCompletedSignal.AddListener(RefreshData);
			RefreshData();

			// The toggle writes its state to PlayerPrefs. RefreshData sets isOn from the same key,
			// which fires this listener again when the value changes and writes the same value
			// back.
			partyForeverToggle.onValueChanged.AddListener(UpdateToggleData);
			
		}
		
		[Inject]
		public VisitService visitService { get; set; }

		/// <summary>
		/// Turns on the visit debug flag, shows the first OpenVisitLogButton found in the scene and
		/// closes the panel.
		/// </summary>
		public void EnableVisitButton() {
			visitService.DebugEnableVisit = true;
			FindObjectOfType<OpenVisitLogButton>().Show();
			ToggleDebugPanel();
		}

		/// <summary>
		/// Toggles the log panel on the first DebugLoadingView in the scene, if one exists. The
		/// debug panel is toggled either way.
		/// </summary>
		public void TogglLogPanel() {
			DebugLoadingView debugLoadingView = FindObjectOfType<DebugLoadingView>();
			if (debugLoadingView != null) {
				debugLoadingView.ToggleLogPanel();
			}
			ToggleDebugPanel();
		}


		/// <summary>
		/// Builds a fixed fake Facebook player (id "111", level 10, name "Test Player") and hands
		/// it to the switch-user signal.
		/// </summary>
		public void ShowSwitchUserDialog() {
			NewSocialPlayerData newSocialPlayerData = new NewSocialPlayerData();
			newSocialPlayerData.id = "111";
			newSocialPlayerData.level = 10;
			newSocialPlayerData.name = "Test Player";
			newSocialPlayerData.socialType = SocialStateData.Network.Facebook;
			connectionAllowUserToSwitchUserSignal.Dispatch(newSocialPlayerData);
		}
		public string GetSelectedServerLine() {
			return modelSync.GetServerName();
		}

		public string GetVersionLine() {
			// Produces text such as " Server=<server version> Client=<client version>", with a
			// leading space.
			return " Server=" + VersionInfo.server +
				" Client=" + VersionInfo.current;
		}

		public string GetDebugButtonText() {
			return "Debug\n" +
				modelSync.GetShortServerName();
		}

		/// <summary>
		/// Rebuilds every label from the current player, currency and social state. The level and
		/// XP values are looked up in the level config for the player's current level.
		/// </summary>
		public void RefreshData() {
			PlayerStateData player = playerStateModel.GetState();
			CurrencyStateData currency = currencyStateModel.GetState();
			SocialStateData social = socialStateModel.GetState();

			// Shows the stored player id, or "0" when none is stored.
			playerIdInput.text = PlayerPrefs.GetValue(_keyPlayerId, "0");
			playerNameInput.text = player.name;
			// The scene field is cleared on every refresh, so GotoScene needs a fresh entry each
			// time the panel opens.
			sceneInput.text = string.Empty;

			selectedServer.text = GetSelectedServerLine();
			versionText.text = GetVersionLine();
			debugButtonText.text = GetDebugButtonText();
			playerIdText.text = "Player: " + player.name + "(PID=" + PlayerPrefs.GetValue(_keyPlayerId, "0") + ") (FBID=" + social.facebookId + ")";

			levelText.text = player.level.ToString();
			// Format is "xp (levelStartXp-xpToNext)". For example, 120 XP at a level that starts
			// at 100 with xpToNext 250 shows "120 (100-250)".
			xpText.text = player.xp.ToString() + " (" + levelConfigModel.GetLevelStartXp(player.level) + "-" + levelConfigModel.GetLevelConfig(player.level).xpToNext + ")";
			energyText.text = player.energy.ToString() + "/" + levelConfigModel.GetLevelConfig(player.level).maxEnergy.ToString();
			cashText.text = currency.cash.ToString();
			diamondsText.text = currency.diamonds.ToString();

			levelText.text = "Level: " + levelText.text;
			energyText.text = "Eenrgy: " + energyText.text;
			cashText.text = "Cash: " + cashText.text;
			diamondsText.text = "Diamonds: " + diamondsText.text;

			// The followers label gets no prefix, unlike the other stats.
			followersText.text = player.followers.ToString();
			if(debugMenu != null)
			{
				levelText.text = "Lvl " + levelText.text;
			}

			// The toggle is on only when the stored value is exactly 1. A missing key reads as 0,
			// which means off.
			partyForeverToggle.isOn = PlayerPrefs.GetValue("DebugPartyForever", 0) == 1;

		}

		/// <summary>
		/// The value argument is ignored and isOn is read instead. Both hold the same new state
		/// when Unity invokes the listener.
		/// </summary>
		public void UpdateToggleData(bool value) {
		 PlayerPrefs.SetValue("DebugPartyForever", partyForeverToggle.isOn ? 1 : 0);
		}
		
		/// <summary>
		/// Flips this GameObject's active state. Labels are refreshed only when the panel becomes
		/// active, so any caller that closes the panel gets no refresh.
		/// </summary>
		public void ToggleDebugPanel() {
			gameObject.SetActive(!gameObject.activeSelf);
			if (gameObject.activeSelf) {
				RefreshData();
			}
		}

		/// <summary>
		/// Shows "Connecting..." first. If the port text does not parse as an int, the address is
		/// left unchanged and no connection is attempted, but the status still shows the provider's
		/// current state. For example, port "abc" while already connected ends with "Connected".
		/// </summary>
		public void Connect() {
			if (_loggerProvider == null) {
				return;
			}
			connectStatusText.text = "Connecting...";
			int port;
			if (int.TryParse(portInput.text, out port)) {
				_loggerProvider.SetServerAddress(ipInput.text, port);
				_loggerProvider.Connect();
			}
			// The status reflects IsConnected right after Connect returns, not any connection that
			// finishes later.
			if (_loggerProvider.IsConnected()) {
				connectStatusText.text = "Connected";
			} else {
				connectStatusText.text = "Failed";
			}
		}

		/// <summary>
		/// The trimmed text is written back to the field. Only text that parses as a long triggers
		/// the switch, and the trimmed string itself is passed on, so "0042" stays "0042". The
		/// panel is toggled whether or not the id was valid.
		/// </summary>
		public void SelectPlayerId() {
			playerIdInput.text = playerIdInput.text.Trim();
			long playerId;
			if (long.TryParse(playerIdInput.text, out playerId)) {
				modelSync.SwitchUserAndRestartFlow(playerIdInput.text, true, false);
			}
			ToggleDebugPanel();
		}

		/// <summary>
		/// Builds a dialog with no close button and a single Quit button that calls
		/// ApplicationUtils.Quit.
		/// </summary>
		public void ShowRestartDialog() {
			GeneralDialogData data = new GeneralDialogData();
			data.title = "Restart required";
			data.message = "To complete this action, you must quit the game and re-open it!";
			data.hasCloseButton = false;
			data.buttons = new System.Collections.Generic.List<BasicDialogButtonData>();
			Action action = delegate { ApplicationUtils.Quit(); };
			data.buttons.Add(new DialogButtonData("Quit", action));
			generalDialogService.Show(data, true, false, -1);
		}

		public void SelectServer(string server) {
			// The panel is toggled before the server change. If it was visible it is now hidden
			// and was not refreshed, so the three server-related labels are updated directly
			// afterwards.
			ToggleDebugPanel();
			modelSync.DebugChangeServer(server);
			selectedServer.text = GetSelectedServerLine();
			versionText.text = GetVersionLine();
			debugButtonText.text = GetDebugButtonText();
		}

		public void SelectServerMultiSelect() {
			SelectServer(selectServerText.text);
		}

		public void StartNewPlayer() {
			ToggleDebugPanel();
			// Switches to the user id "0", the same value RefreshData shows when no id is stored.
			modelSync.SwitchUserAndRestartFlow("0", true, false);
		}

		/// <summary>
		/// Both index fields must parse as ints. Otherwise nothing happens, and the panel stays
		/// open because this method never toggles it.
		/// </summary>
		public void RobOutfitItems() {
			int minIndex = 0;
			int maxIndex = 0;
			if (int.TryParse(outfitMinIndexInput.text, out minIndex) &&
				int.TryParse(outfitMaxIndexInput.text, out maxIndex)) {
				inventoryStateModel.RobItems(minIndex, maxIndex);
			}
		}

		public void RobAShop() {
			// This overload reads the shop name from the selector's label; the overload below
			// takes it directly.
			RobAShop(selectShopText.text);
		}

		public void RobAShop(string text) {
			inventoryStateModel.RobShop(text);
			ToggleDebugPanel();
		}

		public void BurnCloset() {
			// The default outfit is applied before the closet is emptied.
			outfitStateModel.SetDefaultOutfit();
			inventoryStateModel.BurnCloset();
			ToggleDebugPanel();
		}

		/// <summary>
		/// With the mission field missing or empty, this clears all active missions and removes
		/// "Visit" from both the finished and started tutorial lists. It then clears the active
		/// tutorial, sets the step to -1 and activates mission "200000". Otherwise the typed
		/// mission id is activated as it stands.
		/// </summary>
		public void ActivateMission() {
			if (missionInput == null || missionInput.text.IsNullOrEmpty()) {
				missionStateModel.GetState().activeMissions = new List<MissionData>();
				TutorialStateData tutorialState = tutorialStateModel.GetState();
				tutorialState.finishedTutorials.Remove("Visit");
				tutorialState.startedTutorials.Remove("Visit");
				tutorialState.activeTutorial = String.Empty;
				tutorialState.tutorialStep = -1;
				missionStateModel.DebugActivateMission("200000");
				ToggleDebugPanel();
				return;
			}
			missionStateModel.DebugActivateMission(missionInput.text);
			ToggleDebugPanel();
		}

		public void SelectTemplateJob() {
			// Sends the typed template job text through the injected VisitSignal.
			VisitSignal.Dispatch(templateJobInput.text);
			ToggleDebugPanel();
		}

		[Inject]
		public VisitSignal VisitSignal { get; set; }

		public void BackToYesterday() {
			// Moves the stored day back one, then asks model sync to show its restart dialog.
			NewDayUtil.DebugBackToYesterDay();
			modelSync.ShowRestartDialog(false);
			ToggleDebugPanel();
		}

		public void WearRobe() {
			outfitStateModel.SetRobe();
			ToggleDebugPanel();
		}

		public void ChangeStat() {
			// int.Parse throws a FormatException for non-numeric text. A negative amount is sent
			// to the matching decrease method as a positive number; for example, "-50" with type
			// "Cash" calls DecreaseCash(50). Zero takes the decrease branch with 0. A type text
			// that matches no case does nothing.
			int delta = int.Parse(selectedStatAmmountText.text);
			switch (selectedStatTypeText.text) {
				case "XP": ChangeXp(delta); break;
				case "Level": ChangeLevel(delta); break;
                case "Energy":
                    {
                        if (delta > 0)
                        {
                            GiveEnergy(delta);
                        }
                        else
                        {
                            UseEnergy(delta * -1);
                        }
                        break;
                    }
                case "Cash":
                    {
                        if (delta > 0)
                        {
                            IncreaseCash(delta);
                        }
                        else
                        {
                            DecreaseCash(delta * -1);
                        }
                        break;
                    }
                case "Diamonds":
                    {
                        if (delta > 0)
                        {
                            IncreaseDiamonds(delta);
                        }
                        else
                        {
                            DecreaseDiamonds(delta * -1);
                        }
                        break;
                    }
			}
		}

		/// <summary>
		/// Clamps the target level to the range 1 to maxLevel. For example, level 5 with max 20
		/// becomes 20 for delta +30 and 1 for delta -10. Unlike RefreshData, the label here shows
		/// "level/max".
		/// </summary>
		public void ChangeLevel(int delta) {
			int currentLevel = playerStateModel.GetState().level;
			int maxLevel = levelConfigModel.GetMaxLevel();
			int nextLevel = currentLevel + delta;
			if (nextLevel > maxLevel) {
				nextLevel = maxLevel;
			}
			if (nextLevel < 1) {
				nextLevel = 1;
			}

			playerStateModel.DebugSetLevel(nextLevel);
			levelText.text = playerStateModel.GetState().level.ToString() + "/" + maxLevel.ToString();
			xpText.text = playerStateModel.GetState().xp.ToString() + " (" + levelConfigModel.GetLevelStartXp(nextLevel) + "-" + levelConfigModel.GetLevelConfig(nextLevel).xpToNext + ")";

			levelText.text = "Level: " + levelText.text;

			if(debugMenu != null)
			{
				levelText.text = "Lvl " + levelText.text;
			}
		}

		/// <summary>
		/// A positive delta goes through GiveXp, which may change the level. Otherwise the new
		/// total (current + delta) is passed to DebugDecreaseXp, so 120 XP with delta -50 passes
		/// 70. The label then uses the level read after the change.
		/// </summary>
		public void ChangeXp(int delta) {
			if (delta > 0) {
				playerStateModel.GiveXp(delta);
			} else {
				int nextXp = playerStateModel.GetState().xp + delta;
				playerStateModel.DebugDecreaseXp(nextXp);
			}
			int playerLevel = playerStateModel.GetState().level;
			levelText.text = playerLevel.ToString() + "/" + levelConfigModel.GetMaxLevel().ToString();
			xpText.text = playerStateModel.GetState().xp.ToString() + " (" + levelConfigModel.GetLevelStartXp(playerLevel) + "-" + levelConfigModel.GetLevelConfig(playerLevel).xpToNext + ")";

			levelText.text = "Level: " + levelText.text;

			if(debugMenu != null)
			{
				levelText.text = "Lvl " + levelText.text;
			}
		}

		/// <summary>
		/// A positive delta is a percentage of the current followers, rounded up. For example, 250
		/// followers with delta 10 add 25, and 3 followers with delta 10 add 1. The product
		/// followers*delta is computed as an int before the division. A non-positive delta requests
		/// a loss of -10*delta, so -3 asks for 30.
		/// </summary>
		public void ChangeFollowers(int delta) {
			int followers = playerStateModel.GetState().followers;
			if (delta > 0) {
				int d = Mathf.CeilToInt(followers * delta / 100.0f);
				playerStateModel.AddFollowers(d);
			} else {
				loseFollowersRequestSignal.Dispatch(-10 * delta, "From debug panel");
			}
			followersText.text = playerStateModel.GetState().followers.ToString();
		}

		public void GiveEnergy(int delta) {
			playerStateModel.GiveEnergy(delta);
			PlayerStateData stateData = playerStateModel.GetState();
			energyText.text = stateData.energy.ToString() + "/" + levelConfigModel.GetLevelConfig(stateData.level).maxEnergy;
			energyText.text = "Eenrgy: " + energyText.text;
		}

		/// <summary>
		/// Caps the amount at the current energy, so 5 energy with delta 8 uses 5 and leaves 0.
		/// </summary>
		public void UseEnergy(int delta) {
			int currentEnergy = playerStateModel.GetState().energy;
			if (delta > currentEnergy) {
				delta = currentEnergy;
			}
			playerStateModel.UseEnergy(delta);
			PlayerStateData stateData = playerStateModel.GetState();
			energyText.text = stateData.energy.ToString() + "/" + levelConfigModel.GetLevelConfig(stateData.level).maxEnergy;
			energyText.text = "Eenrgy: " + energyText.text;
		}

		public void IncreaseCash(int delta) {
			currencyStateModel.IncreaseCash(delta);
			cashText.text = currencyStateModel.GetState().cash.ToString();
			cashText.text = "Cash: " + cashText.text;
		}

		/// <summary>
		/// Caps the amount at the current cash, so the balance never goes below zero through this
		/// method.
		/// </summary>
		public void DecreaseCash(int delta) {
			int currentCash = currencyStateModel.GetState().cash;
			if (delta > currentCash) {
				delta = currentCash;
			}
			currencyStateModel.DecreaseCash(delta);
			cashText.text = currencyStateModel.GetState().cash.ToString();
			cashText.text = "Cash: " + cashText.text;
		}

		public void IncreaseDiamonds(int delta) {
			currencyStateModel.IncreaseDiamonds(delta);
			diamondsText.text = currencyStateModel.GetState().diamonds.ToString();
			diamondsText.text = "Diamonds: " + diamondsText.text;
		}

		/// <summary>
		/// Caps the amount at the current diamonds, the same way as DecreaseCash.
		/// </summary>
		public void DecreaseDiamonds(int delta) {
			int currentDiamonds = currencyStateModel.GetState().diamonds;
			if (delta > currentDiamonds) {
				delta = currentDiamonds;
			}
			currencyStateModel.DecreaseDiamonds(delta);
			diamondsText.text = currencyStateModel.GetState().diamonds.ToString();
			diamondsText.text = "Diamonds: " + diamondsText.text;
		}

		/// <summary>
		/// Picks a random makeup item for each makeup category, filtered by the player's level and
		/// rank, and selects it. Hair is skipped in that loop. Instead, the hair already worn gets
		/// a random hair colour and is selected again. After that, a random set of outfit parts is
		/// added to the inventory and worn.
		/// </summary>
		public void RandomizeAvatar()
		{
			int playerLevel = playerStateModel.GetState().level;
			int playerRank = playerStateModel.GetState().rank;
			var categories = categoryConfigModel.GetMakeupConfigs();

			foreach (CategoryConfigData categoryConfig in categories)
			{
				MakeupItemConfigData makeupItemConfig = makeupItemConfigModel.GetRandomItemOfCategory(categoryConfig.id, playerLevel, playerRank);
				if (categoryConfig.id == "Hair") {
					continue;
				} 
				makeupStateModel.SelectMakeUp(makeupItemConfig, true);
			}

			// Override hair to make sure we get correct color
			MakeupItemConfigData selectedHair = makeupStateModel.GetState().items.FirstOrDefault(item => item.IsOfTarget("Hair")).GetConfig();
			selectedHair.itemProperty.color = categoryConfigModel.GetRandomColorOfCategory("Hair");
			makeupStateModel.SelectMakeUp(selectedHair, true);

			// random.Next(1, 10) returns 1 through 9, so only 8 or 9 gives a dress: 2 chances in
			// 9.
			int chanceForDress = random.Next(1, 10);
			bool wearingDress = chanceForDress > 7;
			// A dress replaces the Legs and Torso parts with a single Body part.
			List<string> partsToRandomize = wearingDress ? new List<string>() { "Feet", "Body" } : new List<string>() { "Feet", "Legs", "Torso" };

			foreach (string outfitTarget in partsToRandomize) {
				OutfitItemConfigData outfitItemConfig = outfitItemConfigModel.GetRandomItemOfTarget(outfitTarget, playerLevel, playerRank);
				// Each item is added to the inventory before it is selected.
				inventoryStateModel.AddItemToInventory(outfitItemConfig);
				outfitStateModel.SelectOutfitItem(outfitItemConfig.id);
			}
			ToggleDebugPanel();
		}

		public void GetCollectibles() {
			
			// Adds 10 of every configured collectible.
			foreach(CollectibleConfigData collectible in collectibleConfigModel.GetAllConfigs())  
			{
				collectibleStateModel.AddCollectible(collectible.id, 10);
			}
		}

		public void MuchWork() {
			jobStateModel.DebugMuchWork();
			ToggleDebugPanel();
		}

		public void TestEyal() {
			// Closes the panel, then runs the fake switch-user dialog.
			ToggleDebugPanel();
			ShowSwitchUserDialog();
		}

		public void TestDotan() {
			// Resets the party, completes its settings, then opens outfit selection. The panel is
			// not toggled.
			_partyService.ResetParty();
			_partyService.CompletePartySetting();
			selectOutfitForPartySignal.Dispatch();
		}

		/// <summary>
		/// Follows the first child at each step from the named object down to a leaf and destroys
		/// that leaf. The named object itself is destroyed when it has no children; nothing happens
		/// when it is not found.
		/// </summary>
		private void DestroyLastChildOf(string parentName) {
			GameObject parentGo = GameObject.Find(parentName);
			if (parentGo == null) {
				return;
			}
			Transform t = parentGo.transform;
			string log = "";
			while (true) {
				log += "->" + t.name;
				if (t.childCount == 0) {
					GameObject.Destroy(t.gameObject);
					return;
				}
				t = t.GetChild(0);
			}
		}

		/// <summary>
		/// The panel is toggled first, so if it was visible its own Text components are inactive
		/// and FindObjectOfType skips them. The first active Text found elsewhere is then hidden.
		/// </summary>
		private void DisableText() {
			ToggleDebugPanel();
			Text tf = GameObject.FindObjectOfType<Text>();
			if (tf != null) {
				Transform t = tf.transform;
				string log = t.gameObject.name;
				t = t.parent;
				while (t != null) {
					log = t.gameObject.name + "->" + log;
					t = t.parent;
				}
				tf.gameObject.SetActive(false);
			}
		}

		public void ReLogin() {
			modelSync.ForceLogin();
			ToggleDebugPanel();
		}

		public void InstaFriends() {
			relationSharedModel.DebugInstaFriends();
			ToggleDebugPanel();
		}

		public void InviteFriend(string id) {

		}

		public void ToggleBanner() {
			// Looks up the object tagged "BannerManager". Nothing happens when it or its
			// ShowBanner component is missing.
			GameObject manager = GameObject.FindGameObjectWithTag("BannerManager");
			if (manager == null) {
				return;
			}
			ShowBanner banner = manager.GetComponent<ShowBanner>();
			if (banner != null) {
				banner.ToggleBanner();
			}
		}

		public void LogOutFacebook() {
			// Logs out of the social network service first, then disconnects Facebook in social
			// sync.
			ToggleDebugPanel();
			socialNetworkService.Logout();
			socialSync.Disconnect(SocialStateData.Network.Facebook);
		}

		public void PartyNow() {
			ToggleDebugPanel();
			// Passes the current party id only while the party service is waiting for an outfit;
			// otherwise it passes an empty string.
			string invitationPartyId = _partyService.IsWaitingForOutfit ? _partyService.PartyData.id : String.Empty;
			partyInvitationSharedModel.DebugPartyNow(invitationPartyId);
		}

		public void ActivatePlanner() {
			// The override is set before the first PartyButtonView is refreshed, so the button
			// reflects it straight away.
			_partyService.debugOverride = true;
			PartyButtonView view = FindObjectOfType<PartyButtonView>();
			if (view != null) {
				view.Refresh();
			}
			ToggleDebugPanel();
		}

		public void FailJobsAndMeetups() {
			ToggleDebugPanel();
			jobStateModel.DebugFailAll();
			meetupStateModel.DebugFailAll();
		}

		public void ComplateJobs() {
			// The XP returned by finishing all jobs is granted only when it is positive. The panel
			// stays open.
			int xp = jobStateModel.DebugFinishAll();
			if (xp > 0) {
				playerStateModel.GiveXp(xp);
			}
		}

		/// <summary>
		/// Stops any running tutorial, resets tutorials, returns the player to level 1 and removes
		/// the four HUD flags. It then empties the closet, restores the default outfit, resets jobs
		/// and missions and refreshes the labels. The scene switch comes last, using the current
		/// step's scene as read after the reset.
		/// </summary>
		public void ResetTutorials() {
			ToggleDebugPanel();
			if (userChangeStopTutorialSignal != null) {
				userChangeStopTutorialSignal.Dispatch();
			}
			tutorialStateModel.DebugResetTutorials();
			if (playerStateModel.GetState().level > 1) {
				playerStateModel.DebugSetLevel(1);
			}
			playerStateModel.DebugRemoveFlag("HudCash");
			playerStateModel.DebugRemoveFlag("HudEnergy");
			playerStateModel.DebugRemoveFlag("HudXp");
			playerStateModel.DebugRemoveFlag("HudDiamonds");
			inventoryStateModel.BurnCloset();
			outfitStateModel.SetDefaultOutfit();
			jobStateModel.DebugResetJobs();
			missionStateModel.DebugResetMissions();
			RefreshData();
            sceneManager.SwitchScene(tutorialStateModel.currentStepData.scene);
		}

		/// <summary>
		/// Runs only while the first tutorial is active. The player is left with 18 XP if still at
		/// level 1, exactly 63 followers and 1000 more diamonds and cash, and the day is stored
		/// before loading "Home".
		/// </summary>
		public void EndTutorial() {
            if (!tutorialStateModel.IsFirstTutorialActive)
            {
                return;
            }
			if (userChangeStopTutorialSignal != null) {
				userChangeStopTutorialSignal.Dispatch();
			}
			tutorialStateModel.DebugEndTutorial();
			ToggleDebugPanel();
			cleanTutorialUISignal.Dispatch();

			if (playerStateModel.GetState().level == 1) {
				playerStateModel.SetXp(18);
			}
			playerStateModel.ResetFollowers();
			playerStateModel.AddFollowers(63);
			if (playerStateModel.GetState().name == "New Player") {
				string playerId = PlayerPrefs.GetValue(_keyPlayerId, "0");
				// Uses at most the first 12 characters of the stored id, so "12345678901234" gives
				// "Lazy_123456789012".
				playerStateModel.SetName("Lazy_" + playerId.Substring(0, Math.Min(12, playerId.Length)));
			}
			jobStateModel.DebugResetForEndTutorial();
			missionStateModel.UpdateJobSuccess("FirstJobAfterTutorial");
			OutfitItemConfigData config = outfitItemConfigModel.GetConfig("DenimSpaghettiDress", true);
			// The dress's costs are deducted before the dress is added and worn.
			currencyStateModel.DecreaseCosts(config.costs);
			inventoryStateModel.AddItemToInventory(config, string.Empty, string.Empty);
			outfitStateModel.SelectOutfitItem(config.id);

			missionStateModel.DebugCancelTutorialMissions();
			currencyStateModel.IncreaseDiamonds(1000);
			currencyStateModel.IncreaseCash(1000);
			RefreshData();
			NewDayUtil.SetCurrentDay();
			sceneManager.SwitchScene("Home");
		}

		public void UnRateUs() {
			// Stores false under "RateUsNeverShow".
			PlayerPrefs.SetValue("RateUsNeverShow", false);
		}

		public void ResetRateUs() {
			resetRateUsSignal.Dispatch();
		}

		public void GotoScene() {
			// Does nothing, and leaves the panel open, when the scene field is missing or empty.
			if (sceneInput == null || sceneInput.text.IsNullOrEmpty()) {
				return;
			}
			ToggleDebugPanel();
			sceneManager.SwitchScene(sceneInput.text);
		}

		public void ChangePlayerName(InputField inputField) {
			// An empty name leaves the current name unchanged. The panel is toggled either way.
			if( !inputField.text.IsNullOrEmpty() ) {
				playerStateModel.SetName(inputField.text);
			}
			ToggleDebugPanel();
		}

		public void ForceItemExpiry() {
			List<string> itemIds = inventoryStateModel.GetUnownedItemIds();
			// float.Parse throws for non-numeric text. Empty text, or any value under 1 minute,
			// becomes 0.5 minutes, so "0.8" gives 0.5 and "3" gives 3. The expiry is applied to
			// every unowned item id as a time string measured from now, at minute precision.
			float timeInMinutes = !expirtyTimeInput.text.IsNullOrEmpty() ? float.Parse(expirtyTimeInput.text) : 0.5f;
			if (timeInMinutes < 1.0) {
				timeInMinutes = 0.5f;
			}
			inventoryStateModel.SetAllItemsExpiry(itemIds, serverTime.GetTimeFromNowAsString(timeInMinutes, DateTimePrecision.Minute));
			ToggleDebugPanel();
		}
	}
}
