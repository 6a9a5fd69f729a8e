/*
 * Builds this game's dependency graph on top of BaseContext using StrangeIoC binders.
 * injectionBinder maps types either to shared singletons or to objects the game application
 * already holds. commandBinder maps signals to the commands that run when those signals are
 * dispatched. BindAll binds the logger, the signals and their commands, sounds, avatar signals and
 * the config, state and shared models. BindApplicationServicesAndModels binds the application's
 * services, model sync, the avatar service, billing and analytics, while several signals gather
 * commands from more than one method, which makes the call order inside BindEvents matter. The
 * LOG_ERROR symbol defined here applies to this file only.
 */
#define LOG_ERROR

using System;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using TabTale.SceneManager;
using TabTale.AssetManagement;
using TabTale.Monetization;
using ILogger = UnityEngine.ILogger;
using TabTale;
using TabTale.AvatarSystem;
using TabTale.CityGirl.AvatarSystem;
using TabTale.IAP;
using TabTale.Analytics;

namespace TabTale.CityGirl
{
	/// <summary>
	/// A StrangeIoC context whose injectionBinder and commandBinder are inherited from BaseContext;
	/// every method below only registers bindings, apart from the few that fetch, inject or create
	/// objects immediately.
	/// </summary>
	public class GameContext : BaseContext
	{
		/// <summary>
		/// Application object captured at construction; the ToValue bindings for services read from
		/// it, so consumers get the instances the application already owns rather than new ones.
		/// </summary>
		private IGameApplication _container;
		/// <summary>
		/// Set to each GameContext as it is constructed, so it holds the most recently built
		/// context, and nothing in this class clears it.
		/// </summary>
		public static IContext context;
		public GameContext(MonoBehaviour view) : base (view)
		{
			// C# runs base(view) before this body, so _container is only set once the base
			// constructor has returned; binding methods that read it must be called after
			// construction.
			_container = GameApplication.Instance;
			context = this;
		}

		/// <summary>
		/// Lets an external plugin register its own bindings on this context. The plugin's Bind
		/// reports success as a bool, and on false the plugin's type name is logged and nothing is
		/// thrown, so the caller carries on with the plugin unbound.
		/// </summary>
		public void BindPlugin (IContextPlugin plugin)
		{
			if(plugin.Bind (this))
				return;

			Logger.LogError(LoggerModules.GameApplication, string.Format("failed to bind context plugin {0}", plugin.GetType().Name));
		}

		public void BindAll ()
		{
			// The Unity logger is bound first and across contexts, so this context and any context
			// sharing the cross-context injector receive the same ILogger.
			injectionBinder.Bind<ILogger>().ToValue(Debug.logger).CrossContext();
			// Signals and their commands are bound before sounds, avatar signals and models.
			// Inside BindEvents some later methods extend bindings made by earlier ones.
			BindEvents();
			BindSounds ();
			BindAvatarSignals ();
			BindModels();
		}

		public void BindApplicationServicesAndModels ()
		{
			// ToInject(false) keeps the injector from filling injection points on the application
			// object when it is first handed out, so it is bound exactly as it is.
			injectionBinder.Bind<IGameApplication> ().ToValue(_container).ToInject(false);
			// Unlike the services that follow, GameStateModel is built by the injector on first
			// request and then shared.
			injectionBinder.Bind<GameStateModel> ().ToSingleton();
			// These services are the instances the application created, so every injectee in this
			// context shares them with the application itself.
			injectionBinder.Bind<ISceneManager> ().ToValue(_container.SceneManager);
			injectionBinder.Bind<IAssetManager> ().ToValue(_container.AssetManager);
			injectionBinder.Bind<IBackButtonService> ().ToValue(_container.BackButtonService);
			injectionBinder.Bind<IGeneralDialogService> ().ToValue(_container.GeneralDialog);
			injectionBinder.Bind<IModalityManager> ().ToValue(_container.ModalityManager);
			injectionBinder.Bind<ObjectPool>().ToValue(_container.GetObjectPool());
			// BundleFetcher, like GameDbInitializer and the avatar engine further down, is looked
			// up by type in the application's module container rather than read from a property.
			injectionBinder.Bind<BundleFetcher>().ToValue(_container.ModuleContainer.Get<BundleFetcher>());
			injectionBinder.Bind<IAppInfo>().To<AppInfoService>().ToSingleton();
			// These four run last, in this order. BindModelSync injects into the model sync object
			// at once and BindAvatarManager builds AvatarService on the spot, so whatever those
			// objects inject must already be bound when this method reaches them.
			BindModelSync ();
			BindAvatarManager ();
			BindIAP();
			BindAnalytics ();

		}

		/// <summary>
		/// Binds signals shared across many screens, then calls the per-feature binders.
		/// BindModelEvents comes first and makes injectable the signals that
		/// BindConnectivityEvents, BindLevelUpEvents and BindRankUpEvents later attach commands to.
		/// BindApplicationEvents must run before BindTutorialEvents, which fetches the existing
		/// StartSignal binding with GetBinding.
		/// </summary>
		private void BindEvents ()
		{
			// Each ToSingleton signal is a single shared instance, so every class that injects it
			// dispatches and listens on the same object.
			injectionBinder.Bind<PopupOpenedSignal> ().ToSingleton ();
			injectionBinder.Bind<DragChangedSignal> ().ToSingleton ();
			injectionBinder.Bind<BgClickedSignal> ().ToSingleton ();
			injectionBinder.Bind<BgDownSignal> ().ToSingleton ();
			injectionBinder.Bind<ActionButtonOpenSignal> ().ToSingleton ();
			injectionBinder.Bind<ZoomEndedSignal> ().ToSingleton ();
			injectionBinder.Bind<ZoomChangedSignal> ().ToSingleton ();
			injectionBinder.Bind<ZoomStartedSignal> ().ToSingleton ();
			injectionBinder.Bind<CustomizationPanelResetSignal>().ToSingleton ();
			injectionBinder.Bind<PreviewCustomizationItemSignal>().ToSingleton ();
			injectionBinder.Bind<InnerPopupToggleSignal>().ToSingleton ();
			injectionBinder.Bind<ShowAvatarRotateSignal>().ToSingleton ();
			injectionBinder.Bind<BgUIClickSignal>().ToSingleton ();
			injectionBinder.Bind<FriendVisitEndedSignal> ().ToSingleton ();

			BindModelEvents ();
			BindHudEvents ();
			BindMakeUpEvents ();
			BindApplicationEvents ();
			BindModalityEvents ();
			BindRateUsEvents ();
			BindCameraEvents (); 
			BindSocialService();        
			BindConnectivityEvents ();
			BindSocialNetworkService ();
			BindDressUpEvents ();
			BindHomeEvents ();
			BindMapEvents ();
			BindPhoneEvents ();
			BindRewardsEvents ();
			BindPartyEvents ();
			BindJobEvents ();
			BindLevelUpEvents ();
			BindRankUpEvents ();
			BindLocalNotificationEvents ();
			BindTutorialEvents ();
			BindStoreEvents ();
			BindMissionsEvents ();
			BindMissionEvents ();
			BindSkillsEvents ();
			BindFollowersEvents();
			BindStyleMeterEvents();
			BindMonetizationEvents();
			BindIAPEvents();
			BindVisitEvents();
		}

		/// <summary>
		/// Borrowing and visiting. A request signal runs a command, while BorrowItemResponseSignal
		/// is an injectable singleton with no command. BorrowItemResponseSignal and
		/// ExtendBorrowSignal also feed DeltaDNA commands when analytics is active.
		/// </summary>
		void BindVisitEvents ()
		{
			injectionBinder.Bind<BorrowItemResponseSignal> ().ToSingleton ();
			commandBinder.Bind<BorrowItemRequestSignal>().To<BorrowItemRequestCommand>();

			commandBinder.Bind<VisitSignal>().To<VisitCommand>();
			commandBinder.Bind<ShowFlashEffectSignal>().To<ShowFlashCommand>();

			// ItemExpiredSignal is both injectable and command-bound, so dispatching the injected
			// instance anywhere also runs ItemExpiredCommand. ItemExpiredResultSignal has no
			// command and only reaches listeners.
			injectionBinder.Bind<ItemExpiredSignal>().ToSingleton();
			injectionBinder.Bind<ItemExpiredResultSignal>().ToSingleton();

			commandBinder.Bind<ItemExpiredSignal>().To<ItemExpiredCommand>();

			commandBinder.Bind<ExtendBorrowSignal>().To<ExtendBorrowCommand>();
		}

		/// <summary>
		/// Ad and location signals are injection-only, and the two rewarded-ad offer panels are
		/// opened by commands. LocationShownSignal is named by its full TabTale.PublishingSdk
		/// namespace, which is not among this file's using directives.
		/// </summary>
		void BindMonetizationEvents ()
		{
			injectionBinder.Bind<ShowLocationSignal>().ToSingleton();
			injectionBinder.Bind<ShowRewardedAdSignal>().ToSingleton();
			injectionBinder.Bind<LocationStatusSignal>().ToSingleton();
			injectionBinder.Bind<QueryLocationSignal>().ToSingleton();
			injectionBinder.Bind<RewardedAdStatusSignal>().ToSingleton();
			injectionBinder.Bind<QueryRewardedAdSignal>().ToSingleton();
			injectionBinder.Bind<RewardedAdWillShowSignal>().ToSingleton();
			injectionBinder.Bind<TabTale.PublishingSdk.LocationShownSignal>().ToSingleton();

			commandBinder.Bind<OpenJobStartBonusRewardedAdPanelSignal>().To<OpenJobStartBonusRewardedAdPanelCommand>();
			commandBinder.Bind<OpenRewardedAdOfferPanelSignal>().To<OpenRewardedAdOfferPanelCommand>();

			injectionBinder.Bind<VideoAdCompleteSignal>().ToSingleton();
		}

		/// <summary>
		/// HUD signals carry no commands; classes that inject them talk to each other through the
		/// shared instances.
		/// </summary>
		private void BindHudEvents ()
		{
			injectionBinder.Bind<InnerPopUpHideHudElementsSignal> ().ToSingleton ();
			injectionBinder.Bind<RefreshHudSignal> ().ToSingleton ();
			injectionBinder.Bind<EnableHudPropertyAnimSignal> ().ToSingleton ();
			injectionBinder.Bind<ToggleUISignal> ().ToSingleton ();
		}

		/// <summary>
		/// Lifecycle, focus and scene-transition signals are injection-only here. GamePausedSignal
		/// and GameResumedSignal gain local-notification commands later, in
		/// BindLocalNotificationEvents.
		/// </summary>
		private void BindApplicationEvents ()
		{
			injectionBinder.Bind<GamePausedSignal>().ToSingleton();
			injectionBinder.Bind<GameResumedSignal>().ToSingleton();
			injectionBinder.Bind<FocusLostSignal>().ToSingleton();
			injectionBinder.Bind<FocusGainedSignal>().ToSingleton();
			injectionBinder.Bind<SceneTransitionOutStartedSignal>().ToSingleton();
			injectionBinder.Bind<SceneTransitionOutEndedSignal>().ToSingleton();
			injectionBinder.Bind<SceneTransitionInStartedSignal>().ToSingleton();
			injectionBinder.Bind<SceneTransitionInEndedSignal>().ToSingleton();
			injectionBinder.Bind<SceneRequestedSignal>().ToSingleton();
			injectionBinder.Bind<SceneLoadStartedSignal>().ToSingleton();
			injectionBinder.Bind<SceneLoadedSignal>().ToSingleton();

			// Five commands on one binding without InSequence. On each dispatch they are executed
			// in the listed order, but one that stays retained for asynchronous work does not hold
			// back the next. When analytics is active, BindAnalytics also attaches
			// DeltaDNAStartSceneCommand to this signal.
			commandBinder.Bind<StartSceneSignal>()
				.To<StartSceneCommand>()
				.To<CollectAllPendingRewardCommand>()
				.To<CheckShopPurchaseCommand>()
				.To<CheckJobProgressCommand>()
				.To<HandlePendingDialogCommand>()
				;
			commandBinder.Bind<ExitSceneSignal> ().To<ExitSceneCommand> ();
			// Once removes the binding after its first dispatch, so FirstSceneStartedCommand runs
			// a single time for this context even if the signal fires again.
			commandBinder.Bind<FirstSceneStartedSignal> ().To<FirstSceneStartedCommand> ().Once();
			commandBinder.Bind<HandleDynamicBgBundlesLoadSignal> ().To<HandleDynamicBgBundlesLoadCommand>();


			// StartSignal is bound with Once and then extended. The next line adds
			// CancelLocalNotificationCommand, and BindTutorialEvents fetches this binding to add
			// OnStartAppTutorialCommand.
			commandBinder.Bind<StartSignal>().To<StartCommand>().Once();
			commandBinder.SafeBind<StartSignal>().To<CancelLocalNotificationCommand>();
			// FirstSceneAfterLoginSignal is made injectable here. BindModalityEvents,
			// BindSocialNetworkService and, with analytics active, BindAnalytics later attach
			// commands to it, always through SafeBind.
			injectionBinder.Bind<FirstSceneAfterLoginSignal>().ToSingleton();
		}

		/// <summary>
		/// Most dialogs follow one pattern: the open signal is an injectable singleton and is also
		/// bound to the command that opens the dialog, so any class can inject the signal and
		/// dispatch it. OpenIAPPanelSignal and ChooseUserNameCompleteSignal are injectable with no
		/// command.
		/// </summary>
		private void BindModalityEvents ()
		{
			injectionBinder.Bind<ModalClosedSignal>().ToSingleton();
			injectionBinder.Bind<ModalOpenedSignal>().ToSingleton();
			injectionBinder.Bind<OpenSkillsDialogSignal>().ToSingleton();
			commandBinder.Bind<OpenSkillsDialogSignal>().To<OpenSkillsDialogCommand>();
			injectionBinder.Bind<OpenResourcesDialogSignal>().ToSingleton();
			commandBinder.Bind<OpenResourcesDialogSignal>().To<OpenResourcesDialogCommand>();
			injectionBinder.Bind<OpenProfileDialogSignal>().ToSingleton();
			commandBinder.Bind<OpenProfileDialogSignal>().To<OpenProfileDialogCommand>();
			injectionBinder.Bind<OpenClosetSignal>().ToSingleton();
			commandBinder.Bind<OpenClosetSignal>().To<OpenClosetCommand>();
			injectionBinder.Bind<OpenStoreSignal>().ToSingleton();
			commandBinder.Bind<OpenStoreSignal>().To<OpenStoreCommand>();
			injectionBinder.Bind<OpenIAPPanelSignal>().ToSingleton();
			injectionBinder.Bind<ToggleLoadingDialogSignal>().ToSingleton();
			commandBinder.Bind<ToggleLoadingDialogSignal>().To<ToggleLoadingDialogCommand>();
			injectionBinder.Bind<OpenChooseUserNameDialogSignal>().ToSingleton();
			commandBinder.Bind<OpenChooseUserNameDialogSignal>().To<OpenChooseUserNameDialogCommand>();
			injectionBinder.Bind<ChooseUserNameCompleteSignal>().ToSingleton();
			injectionBinder.Bind<OpenQuitDialogSignal>().ToSingleton();
			commandBinder.Bind<OpenQuitDialogSignal>().To<OpenQuitDialogCommand>();
			// InSequence makes the commands on this binding run one after another, each waiting
			// for the previous one to finish. That matters if more commands join it, such as the
			// DeltaDNA style meter command.
			commandBinder.Bind<OpenStyleMeterSignal>().InSequence().To<OpenStyleMeterCommand>();
			injectionBinder.Bind<OpenDailyGiftPanelSignal>().ToSingleton();
			commandBinder.Bind<OpenDailyGiftPanelSignal>().To<OpenDailyGiftPanelCommand>();
			// These two panel signals are only command-bound and are not registered with
			// injectionBinder in this class.
			commandBinder.Bind<OpenVisitSelfiePanelSignal>().To<OpenVisitSelfiePanelCommand>();
			commandBinder.Bind<OpenVisitsLogSignal>().To<OpenVisitsLogCommand>();
			// SafeBind is the form this class uses on signals that receive commands from several
			// methods. Here FirstSceneAfterLoginSignal gains CheckOpeningDailyBonusPanelCommand.
			commandBinder.SafeBind<FirstSceneAfterLoginSignal>().To<CheckOpeningDailyBonusPanelCommand>();

		}

		/// <summary>
		/// Attaches commands to the connection and relogin signals whose injectable singletons
		/// BindModelEvents made earlier in BindEvents. SwitchUserSignal is only command-bound.
		/// SwitchUserSignal and KeepPlayingWithSameNetworkSignal both also feed
		/// DeltaDNAUserConflictCommand when analytics is active.
		/// </summary>
		void BindConnectivityEvents ()
		{
			injectionBinder.Bind<SyncTimeSignal>().ToSingleton();
			commandBinder.Bind<ConnectionAllowUserToSwitchUserSignal>().To<ConnectionAllowUserToSwitchUserCommand>();
			commandBinder.Bind<ConnectionAllowUserToStartNewGameSignal>().To<ConnectionAllowUserToStartNewGameCommand>();
			commandBinder.Bind<SwitchUserSignal>().To<SwitchUserSignalCommand>();
			commandBinder.SafeBind<ModelSyncReloginStartSignal>().To<ModelSyncReloginStartCommand>();
			commandBinder.Bind<ModelSyncGetDataCompletedSignal>().To<ModelSyncCompletedCommand>();
			commandBinder.Bind<KeepPlayingWithSameNetworkSignal>().To<KeepPlayingWithSameNetworkCommand>();
		}

		/// <summary>
		/// The authenticate-response signal runs SocialServiceConnectCommand, and ISocialService
		/// resolves to a single shared SocialService.
		/// </summary>
		private void BindSocialService()
		{
			commandBinder.Bind<SocialServiceAuthenticateResponseSignal>().To<SocialServiceConnectCommand>();
			commandBinder.Bind<AuthenticateSocialServiceSignal>().To<AuthenticateSocialServiceCommand>();
			injectionBinder.Bind<ISocialService > ().To<SocialService>().ToSingleton();
			injectionBinder.Bind<SocialServiceEvents>().ToSingleton();
		}

		/// <summary>
		/// ISocialNetworkService resolves to one shared FacebookService for this context. Every
		/// social network signal is injectable and most also run a command. The photo,
		/// user-details-ready and Facebook server-verification signals only reach listeners.
		/// </summary>
		void BindSocialNetworkService ()
		{
			injectionBinder.Bind<ISocialNetworkService>().To<FacebookService>().ToSingleton();
			injectionBinder.Bind<SocialNetworkInitSignal>().ToSingleton();
			injectionBinder.Bind<SocialNetworkLoginCompletedSignal>().ToSingleton();
			injectionBinder.Bind<SocialNetworkPhotoSignal>().ToSingleton();
			injectionBinder.Bind<SocialNetworkAppRequestSignal>().ToSingleton();
			injectionBinder.Bind<SocialNetworkUserDetailsReadySignal>().ToSingleton();
			injectionBinder.Bind<SocialNetworkServerVerificationCompleteSignal>().ToSingleton();
			injectionBinder.Bind<FacebookVerificationWithServerCompleteSignal>().ToSingleton();

			commandBinder.Bind<SocialNetworkInitSignal>().To<OnSocialNetworkInitCommand>();
			commandBinder.Bind<SocialNetworkLoginCompletedSignal>().To<SocialNetworkAuthenticateCommand>();
			commandBinder.Bind<SocialNetworkAppRequestSignal>().To<SocialNetworkAppRequestResultCommand>();
			commandBinder.Bind<SocialNetworkServerVerificationCompleteSignal>().To<HandleSocialServerVerificationCompleteCommand>();
			commandBinder.SafeBind<FirstSceneAfterLoginSignal>().To<RequestSocialNetworkUserDetailsCommand>();

			injectionBinder.Bind<ConnectToFacebookSignal>().ToSingleton();
			commandBinder.SafeBind<ConnectToFacebookSignal>().To<ConnectToFacebookCommand>();
		}

		/// <summary>
		/// SfxChannel is left for the injector to build. GlobalSounds is loaded now through the
		/// application's asset manager, and BgMusicChannel is taken from
		/// ComponentUtils.GetSingleton. Both are bound as the returned objects.
		/// </summary>
		private void BindSounds ()
		{
			injectionBinder.Bind<SfxChannel> ().ToSingleton ();
			// Loaded by resource path at bind time, so this happens during BindAll rather than on
			// first injection.
			GlobalSounds globalSounds = _container.AssetManager.GetResource<GlobalSounds>("Sounds/GlobalSounds");
			injectionBinder.Bind<GlobalSounds> ().ToValue (globalSounds);

			BgMusicChannel bgMusicChannel = ComponentUtils.GetSingleton<BgMusicChannel>();
			injectionBinder.Bind<BgMusicChannel> ().ToValue (bgMusicChannel);

			injectionBinder.Bind<OptionSoundToggleSignal>().ToSingleton();
		}

		/// <summary>
		/// Binds config, state and shared models and then the services, all as singletons that the
		/// injector creates on first request and then shares.
		/// </summary>
		private void BindModels()
		{
			BindConfigsModels();
			BindStateModels();
			BindShareModels();
			BindServices();
		}       
		
		/// <summary>
		/// Signals through which models report currency, level, sync, relation, party, building,
		/// job, meetup and mission changes. Almost all are injection-only, and the connection,
		/// level and rank signals receive their commands in later methods. The two mission signals
		/// at the end get theirs here.
		/// </summary>
		void BindModelEvents ()
		{
			injectionBinder.Bind<AvatarMakeupSetSignal>().ToSingleton();
			injectionBinder.Bind<AvatarMakeupResetSignal>().ToSingleton();
			injectionBinder.Bind<AvatarOutfitReplaceSignal>().ToSingleton();
			injectionBinder.Bind<InventoryOutfitItemAddedSignal>().ToSingleton();
			injectionBinder.Bind<InventoryBurnClosetSignal>().ToSingleton();
			injectionBinder.Bind<UpdateCashSignal>().ToSingleton();
			injectionBinder.Bind<UpdateDiamondsSignal>().ToSingleton();
			injectionBinder.Bind<UpdateEducationPointsSignal>().ToSingleton();
			injectionBinder.Bind<UpdateFitnessPointsSignal>().ToSingleton();
			injectionBinder.Bind<UpdateSocialPointsSignal>().ToSingleton();
			injectionBinder.Bind<UpdateEnergySignal>().ToSingleton();
			injectionBinder.Bind<RankUpSignal>().ToSingleton();
			injectionBinder.Bind<UpdateLevelSignal>().ToSingleton();
			injectionBinder.Bind<UpdateXpSignal>().ToSingleton();
			injectionBinder.Bind<UpdateFollowersSignal>().ToSingleton();
			injectionBinder.Bind<PurchaseSlotResponseSignal>().ToSingleton();

			// These connection and sync signals are made injectable here, ahead of
			// BindConnectivityEvents binding commands to four of them.
			injectionBinder.Bind<ConnectionAllowUserToSwitchUserSignal>().ToSingleton();
			injectionBinder.Bind<ConnectionAllowUserToStartNewGameSignal>().ToSingleton();
			injectionBinder.Bind<KeepPlayingWithSameNetworkSignal>().ToSingleton();
			injectionBinder.Bind<ModelSyncReloginStartSignal>().ToSingleton();
			injectionBinder.Bind<ModelSyncResumeSignal>().ToSingleton();
			injectionBinder.Bind<ModelSyncGetDataCompletedSignal>().ToSingleton();
			injectionBinder.Bind<ConnectionDisconnectedSignal>().ToSingleton();
			injectionBinder.Bind<SyncStatesSignal>().ToSingleton();
			injectionBinder.Bind<SyncConfigsSignal>().ToSingleton();
			injectionBinder.Bind<SyncSharedSignal>().ToSingleton();
			injectionBinder.Bind<ClearSharedSignal>().ToSingleton();
			injectionBinder.Bind<ClearConfigsSignal>().ToSingleton();

			injectionBinder.Bind<RelationInviteSignal>().ToSingleton();
			injectionBinder.Bind<RelationAcceptInviteSignal>().ToSingleton();
			injectionBinder.Bind<RelationDeleteSignal>().ToSingleton();
			injectionBinder.Bind<RelationUpdateDisplayedSignal>().ToSingleton();
			injectionBinder.Bind<RelationDeclineInviteSignal>().ToSingleton();
			injectionBinder.Bind<RelationLiveNotificationSignal>().ToSingleton();

			injectionBinder.Bind<PartyIsReadyNotificationSignal>().ToSingleton();
			injectionBinder.Bind<PartyInvitationNotificationSignal>().ToSingleton();
			injectionBinder.Bind<PartyBadgeUpdateSignal>().ToSingleton();

			injectionBinder.Bind<ReactToOutfit>().ToSingleton();
			injectionBinder.Bind<ReactToCustomization>().ToSingleton();
			injectionBinder.Bind<AvatarOutfitChangesApplied>().ToSingleton();
			injectionBinder.Bind<AvatarOutfitChangesFailed>().ToSingleton();
			injectionBinder.Bind<AvatarMakeupFixAfterRestartSignal>().ToSingleton();
			injectionBinder.Bind<AvatarMakeUpPositionUpdatedSignal>().ToSingleton();

			injectionBinder.Bind<AvatarDataReceivedSignal>().ToSingleton();
			injectionBinder.Bind<PartyDataReceivedSignal>().ToSingleton();

			injectionBinder.Bind<ContinuePartyResponse>().ToSingleton();
			injectionBinder.Bind<BuildingSaleTimerStartSignal> ().ToSingleton();
			injectionBinder.Bind<BuildingSaleTimerStopSignal> ().ToSingleton();
			injectionBinder.Bind<BuildingCollectSignal> ().ToSingleton();
			injectionBinder.Bind<JobStartedSignal> ().ToSingleton();
			injectionBinder.Bind<JobLeftSignal> ().ToSingleton();
			injectionBinder.Bind<JobEndSignal> ().ToSingleton();

			injectionBinder.Bind<MeetupStartedSignal> ().ToSingleton();
			injectionBinder.Bind<MeetupLeftSignal> ().ToSingleton();
			injectionBinder.Bind<MeetupEndSignal> ().ToSingleton();

			injectionBinder.Bind<MissionNotificationSignal>().ToSingleton();
			injectionBinder.Bind<MissionHudUpdateSignal>().ToSingleton();
			injectionBinder.Bind<MissionFailedSignal>().ToSingleton();
			// MissionFailedSignal and MissionTaskActivatedSignal are command-bound with SafeBind.
			// MissionTaskActivatedSignal also receives a DeltaDNA command when analytics is
			// active.
			commandBinder.SafeBind<MissionFailedSignal>().To<MissionFailedCommand>();
			injectionBinder.Bind<MissionTaskActivatedSignal>().ToSingleton();
			injectionBinder.Bind<MissionTaskSuccessSignal>().ToSingleton();
			commandBinder.SafeBind<MissionTaskActivatedSignal>().To<MissionTaskActivatedCommand>();
		}

		/// <summary>
		/// Camera movement signals with no commands, shared instances only.
		/// </summary>
		void BindCameraEvents ()
		{
			injectionBinder.Bind<CameraFixToBoundariesSignal > ().ToSingleton ();
			injectionBinder.Bind<CameraStopSignal > ().ToSingleton ();
			injectionBinder.Bind<CameraMoveSignal > ().ToSingleton ();
			injectionBinder.Bind<ForceStopCameraMoveSignal > ().ToSingleton ();
		}

		/// <summary>
		/// One singleton per config model, created on first request and then shared by every
		/// injectee in this context.
		/// </summary>
		void BindConfigsModels ()
		{
			injectionBinder.Bind<LevelConfigModel>().ToSingleton();
			injectionBinder.Bind<RankConfigModel>().ToSingleton ();
			injectionBinder.Bind<BuildingConfigModel>().ToSingleton ();
			injectionBinder.Bind<CategoryConfigModel>().ToSingleton();
			injectionBinder.Bind<MakeupItemConfigModel>().ToSingleton ();
			injectionBinder.Bind<OutfitItemConfigModel>().ToSingleton ();
			injectionBinder.Bind<TextConfigModel>().ToSingleton ();
			injectionBinder.Bind<GeneralParameterConfigModel>().ToSingleton ();
			injectionBinder.Bind<SelectionPoolConfigModel>().ToSingleton ();
			injectionBinder.Bind<ShopConfigModel>().ToSingleton ();
			injectionBinder.Bind<RewardConfigModel>().ToSingleton ();
			injectionBinder.Bind<EventFeatureConfigModel>().ToSingleton ();
			injectionBinder.Bind<MicroEventConfigDataModel>().ToSingleton ();
			injectionBinder.Bind<ConversationTopicConfigModel>().ToSingleton ();
			injectionBinder.Bind<CollectibleConfigModel>().ToSingleton ();
			injectionBinder.Bind<ResourceSaleConfigModel>().ToSingleton ();
			injectionBinder.Bind<IAPProductsConfigModel>().ToSingleton ();
			injectionBinder.Bind<OutfitPackConfigModel>().ToSingleton ();
			injectionBinder.Bind<SkillConfigModel>().ToSingleton();
			injectionBinder.Bind<SkillLevelConfigModel>().ToSingleton();
			injectionBinder.Bind<NpcConfigModel>().ToSingleton ();
			injectionBinder.Bind<SceneConfigModel>().ToSingleton ();
			injectionBinder.Bind<ConversationConfigModel>().ToSingleton ();
			injectionBinder.Bind <JobConfigModel>().ToSingleton ();
			injectionBinder.Bind<MeetupConfigModel>().ToSingleton ();
			injectionBinder.Bind<MissionConfigModel>().ToSingleton ();
			injectionBinder.Bind<TutorialStepConfigModel>().ToSingleton ();
			injectionBinder.Bind<TutorialActivationConfigModel>().ToSingleton ();
			injectionBinder.Bind<DailyBonusConfigModel>().ToSingleton ();
			injectionBinder.Bind<DailyGiftPoolConfigModel>().ToSingleton ();
			injectionBinder.Bind<VisitParameterConfigModel>().ToSingleton ();
			injectionBinder.Bind<PremadePartyConfigModel>().ToSingleton ();
		}

		/// <summary>
		/// Player state models, one shared instance each, created on first request.
		/// </summary>
		void BindStateModels ()
		{
			injectionBinder.Bind<CurrencyStateModel>().ToSingleton();
			injectionBinder.Bind<MakeupStateModel>().ToSingleton ();
			injectionBinder.Bind<PlayerStateModel>().ToSingleton ();
			injectionBinder.Bind<UnSyncStateModel>().ToSingleton ();
			injectionBinder.Bind<SocialStateModel>().ToSingleton ();
			injectionBinder.Bind<MapStateModel>().ToSingleton ();
			injectionBinder.Bind<OutfitStateModel>().ToSingleton ();
			injectionBinder.Bind<InventoryStateModel>().ToSingleton ();
			injectionBinder.Bind<CollectibleStateModel>().ToSingleton ();
			injectionBinder.Bind<SkillStateModel>().ToSingleton ();
			injectionBinder.Bind<JobStateModel> ().ToSingleton ();
			injectionBinder.Bind<MeetupStateModel> ().ToSingleton ();
			injectionBinder.Bind<MissionStateModel> ().ToSingleton ();
			injectionBinder.Bind<PendingRewardsStateModel> ().ToSingleton ();
			injectionBinder.Bind<TutorialStateModel> ().ToSingleton ();
			injectionBinder.Bind<EventFeatureStateModel> ().ToSingleton ();
			injectionBinder.Bind<DailyBonusStateModel> ().ToSingleton ();
			injectionBinder.Bind<LookupStateModel> ().ToSingleton ();
		}

		/// <summary>
		/// Shared models for relations, ratings, party invitations and visits, one shared instance
		/// each.
		/// </summary>
		void BindShareModels ()
		{
			injectionBinder.Bind<RelationSharedModel>().ToSingleton();
			injectionBinder.Bind<RatingSharedModel>().ToSingleton();
			injectionBinder.Bind<PartyInvitationSharedModel>().ToSingleton();
			injectionBinder.Bind<VisitSharedModel>().ToSingleton();
		}

		/// <summary>
		/// UserChangeStopTutorialSignal is bound alongside the services. Each service is a concrete
		/// class bound to itself, so consumers inject the class type, not an interface.
		/// </summary>
		void BindServices ()
		{
			injectionBinder.Bind<UserChangeStopTutorialSignal>().ToSingleton();

			injectionBinder.Bind<SocialSyncService>().ToSingleton();
			injectionBinder.Bind<VisitService>().ToSingleton();
			injectionBinder.Bind<TipsService>().ToSingleton();
			injectionBinder.Bind<StyleMeterService>().ToSingleton();
			injectionBinder.Bind<PartyService>().ToSingleton();
			injectionBinder.Bind<PartyCreateService>().ToSingleton();
		}

		/// <summary>
		/// The data access layer, server time and model sync objects all come from the
		/// GameDbInitializer in the module container and are bound as those same objects.
		/// </summary>
		private void BindModelSync ()
		{
			GameDbInitializer dbInitializer = _container.ModuleContainer.Get<GameDbInitializer>();
			injectionBinder.Bind<DAL>().ToValue(dbInitializer.Dal);
			injectionBinder.Bind<ServerTimeService> ().ToValue(dbInitializer.ServerTime);
			injectionBinder.Bind<ModelSyncService>().ToValue(dbInitializer.ModelSync);
			// Injector.Inject fills ModelSync's injection points immediately, using only the
			// bindings that exist at this moment, so everything it injects must be bound before
			// this line runs or injection fails.
			injectionBinder.injector.Inject(dbInitializer.ModelSync);
		}

		/// <summary>
		/// ApprovePurchaseSignal runs PurchaseMakeUpCommand. PurchaseMakeUpCompleteSignal has no
		/// command here but is an analytics hook when DeltaDNA is active.
		/// </summary>
		void BindMakeUpEvents ()
		{
			// Signals
			injectionBinder.Bind<ApprovePurchaseSignal>().ToSingleton();

			// Signal Commands
			commandBinder.Bind<ApprovePurchaseSignal> ().To<PurchaseMakeUpCommand> ();

			injectionBinder.Bind<PurchaseMakeUpCompleteSignal>().ToSingleton();
		}

		/// <summary>
		/// Outfit selection, preview and purchase signals, each paired with its command, plus
		/// avatar walk signals that are injection-only. InventoryItemSelectedSignal,
		/// OpenShopPriceTagSignal and OutfitItemBuyCompleteSignal also feed analytics when the
		/// DeltaDNA provider is ready.
		/// </summary>
		void BindDressUpEvents () 
		{
			// Signals
			injectionBinder.Bind<InventoryItemSelectedSignal>().ToSingleton();
			injectionBinder.Bind<InventoryItemUnSelectedSignal>().ToSingleton();
			injectionBinder.Bind<InventoryItemSelectedForPartySignal>().ToSingleton();
			injectionBinder.Bind<UndressAllSignal>().ToSingleton();
			injectionBinder.Bind<OutfitItemPreviewSignal>().ToSingleton();
			injectionBinder.Bind<OpenShopPriceTagSignal>().ToSingleton();
			injectionBinder.Bind<OutfitItemBuySignal>().ToSingleton();
			injectionBinder.Bind<BackToCurrentOutfitSignal>().ToSingleton();
			injectionBinder.Bind<OutfitItemBuyCompleteSignal>().ToSingleton();

			injectionBinder.Bind<WaitForAvatarInDestination>().ToSingleton();
			injectionBinder.Bind<WalkStageChangedSignal>().ToSingleton();
			injectionBinder.Bind<WalkStartedSignal>().ToSingleton();
			injectionBinder.Bind<WalkEndedSignal>().ToSingleton();
			injectionBinder.Bind<WalkTargetChangedSignal>().ToSingleton();

			// Signal Commands
			commandBinder.Bind<InventoryItemSelectedSignal>().To<OutfitItemSelectedCommand>();
			commandBinder.Bind<InventoryItemUnSelectedSignal>().To<OutfitItemUnSelectedCommand>();
			commandBinder.Bind<InventoryItemSelectedForPartySignal>().To<OutfitItemSelectedForPartyCommand>();
			commandBinder.Bind<UndressAllSignal>().To<UndressAllCommand>();
			commandBinder.Bind<OutfitItemPreviewSignal> ().To<OutfitItemPreviewCommand> ();
			commandBinder.Bind<OutfitItemBuySignal> ().To<OutfitItemBuyCommand> ();
			commandBinder.Bind<BackToCurrentOutfitSignal> ().To<BackToCurrentOutfitCommand> ();
		}

		/// <summary>
		/// The avatar engine is fetched from the module container and bound under its interface, so
		/// consumers never see the concrete AvatarEngine type.
		/// </summary>
		void BindAvatarManager()
		{
			injectionBinder.Bind<IAvatarEngine>().ToValue(GameApplication.Instance.ModuleContainer.Get<AvatarEngine>());
			injectionBinder.Bind<AvatarService>().ToSingleton();
			// GetInstance makes the injector create and inject AvatarService now, and Init then
			// runs during binding. Anything AvatarService injects must therefore already be bound
			// when BindApplicationServicesAndModels gets here.
			injectionBinder.GetInstance<AvatarService>().Init();
		}

		void BindAvatarSignals()
		{
			injectionBinder.Bind<PlayerAvatarShownSignal>().ToSingleton();
			injectionBinder.Bind<AvatarDestinationSignal>().ToSingleton();
			injectionBinder.Bind<AvatarReachedDestinationSignal>().ToSingleton();
			injectionBinder.Bind<ChaseDestinationSignal>().ToSingleton();
			// Named with its full namespace, which selects the TabTale.CityGirl.AvatarSystem type
			// whatever else the using directives bring in.
			injectionBinder.Bind<TabTale.CityGirl.AvatarSystem.OutfitItemSetToDollSignal>().ToSingleton();
		}

		/// <summary>
		/// LeaveHomeSignal runs LeaveHomeCommand, while CategorySelectedSignal only reaches
		/// listeners.
		/// </summary>
		void BindHomeEvents ()
		{
			// Signals
			injectionBinder.Bind<LeaveHomeSignal> ().ToSingleton ();
			injectionBinder.Bind<CategorySelectedSignal> ().ToSingleton ();

			// Signal Commands
			commandBinder.Bind<LeaveHomeSignal> ().To<LeaveHomeCommand> ();
		}

		/// <summary>
		/// UnlockBuildingSignal is only command-bound. The remaining map signals are
		/// injection-only, and MicroEventPurchaseSignal is also an analytics hook.
		/// </summary>
		void BindMapEvents ()
		{
			// Commands
			commandBinder.Bind<UnlockBuildingSignal>().To<UnlockBuildingCommand>();

			// Signals
			injectionBinder.Bind<BuildingLockChangedSignal>().ToSingleton();
			injectionBinder.Bind<StructureStartSearchSignal>().ToSingleton();
			injectionBinder.Bind<ShowCallToActionSignal>().ToSingleton();
			injectionBinder.Bind<HideCallToActionSignal>().ToSingleton();
			injectionBinder.Bind<MicroEventPurchaseSignal>().ToSingleton();
		}

		/// <summary>
		/// Phone and relation request signals are each an injectable singleton and bound to a
		/// command. The open, close and animation completion signals have no command.
		/// RelationInviteReplySignal also feeds a DeltaDNA command when analytics is active.
		/// </summary>
		void BindPhoneEvents()
		{
			// Signals
			injectionBinder.Bind<RelationDeleteRequestSignal>().ToSingleton();
			injectionBinder.Bind<RelationInviteReplySignal>().ToSingleton();
			injectionBinder.Bind<OpenPhoneSignal>().ToSingleton();
			injectionBinder.Bind<RelationInviteRequestSignal>().ToSingleton();
			injectionBinder.Bind<PhoneCloseCompleteSignal>().ToSingleton();
			injectionBinder.Bind<PhoneOpenCompleteSignal>().ToSingleton();
			injectionBinder.Bind<PhoneCloseSignal>().ToSingleton();
			injectionBinder.Bind<NotificaitonAnimationDone>().ToSingleton();
			injectionBinder.Bind<FinishWizardScreenSignal>().ToSingleton();
			injectionBinder.Bind<PurchaseSlotRequestSignal>().ToSingleton();
			injectionBinder.Bind<UnlockEventItemRequestSignal>().ToSingleton();
			injectionBinder.Bind<UnlockEventItemResponseSignal>().ToSingleton();
			injectionBinder.Bind<HideUnlockEventViewSignal>().ToSingleton();

			// Commands
			commandBinder.Bind<RelationDeleteRequestSignal>().To<RelationDeleteRequestCommand>();
			commandBinder.Bind<RelationInviteReplySignal>().To<RelationInviteReplyCommand>();
			commandBinder.Bind<OpenPhoneSignal>().To<OpenPhoneCommand>();
			commandBinder.Bind<RelationInviteRequestSignal>().To<RelationInviteCommand>();
			commandBinder.Bind<PurchaseSlotRequestSignal>().To<PurchaseSlotCommand>();
			commandBinder.Bind<UnlockEventItemRequestSignal>().To<UnlockEventItemCommand>();

			// PartyCanceledSignal is injection-only and only reaches listeners.
			injectionBinder.Bind<PartyCanceledSignal>().ToSingleton();

		}

		/// <summary>
		/// Reward creation, collection and pickup. Each request signal is injectable and
		/// command-bound, while the landing and collect-animation signals only notify listeners.
		/// The type names are used exactly as declared.
		/// </summary>
		void BindRewardsEvents()
		{
			// Signals
			injectionBinder.Bind<PopPickupRewardsSignal>().ToSingleton();
			injectionBinder.Bind<CreateRewardRequestSignal>().ToSingleton();

			// Commands
			commandBinder.Bind<CreateRewardRequestSignal> ().To<CreateRewardCommand>();
			injectionBinder.Bind<ConversatinoCostUpdateSignal>().ToSingleton();
			commandBinder.Bind<ConversatinoCostUpdateSignal>().To<ConversatinoCostUpdateCommand>();
			injectionBinder.Bind<ConversationRewardSignal>().ToSingleton();

			// For Selfie Monetization
			injectionBinder.Bind<CollectRewardsSignal>().ToSingleton();
			commandBinder.Bind<CollectRewardsSignal>().To<CollectRewardsCommand>();

			// For pending rewards
			injectionBinder.Bind<CollectPendingRewardSignal>().ToSingleton();
			commandBinder.Bind<CollectPendingRewardSignal>().To<CollectPendingRewardCommand>();
			injectionBinder.Bind<CollectPendingRewardsSignal>().ToSingleton();
			commandBinder.Bind<CollectPendingRewardsSignal>().To<CollectPendingRewardsCommand>();
			injectionBinder.Bind<GivePickupRewardsSignal>().ToSingleton();
			commandBinder.Bind<GivePickupRewardsSignal>().To<GiveRewardsCommand>();
			injectionBinder.Bind<RewardLandSignal>().ToSingleton();
			injectionBinder.Bind<RewardStartCollectAnimSignal>().ToSingleton();
		}

		/// <summary>
		/// Party outfit, setup and flow. Most request signals are injectable and bound to one
		/// command. SaveCurrentOutfitForPartySignal, ShowLockedPartyItemPopupSignal,
		/// OpenFaceoffPanelSignal and FinishPartyOutfitSignal are only command-bound.
		/// PartyCreatedSignal, PartyPhaseSignal and RespondToPartyInviteSignal gain DeltaDNA
		/// commands in BindAnalytics.
		/// </summary>
		void BindPartyEvents ()
		{
			injectionBinder.Bind<SuggestedOutfitPanelVisibleSignal>().ToSingleton();
			injectionBinder.Bind<SelectOutfitForPartySignal>().ToSingleton();
			commandBinder.Bind<SelectOutfitForPartySignal>().To<SelectOutfitForPartyCommand> ();
			commandBinder.Bind<SaveCurrentOutfitForPartySignal>().To<SaveCurrentOutfitForPartyCommand> ();
			commandBinder.Bind<ShowLockedPartyItemPopupSignal>().To<ShowLockedPartyItemPopupCommand> ();
			injectionBinder.Bind<PartyOutfitSavedMsgSignal> ().ToSingleton();
			commandBinder.Bind<PartyOutfitSavedMsgSignal>().To<PartyOutfitSavedMsgCommand> ();
			injectionBinder.Bind<BuySuggestedOutfitSignal>().ToSingleton();
			injectionBinder.Bind<BuySuggestedOutfitResponse>().ToSingleton();
			commandBinder.Bind<BuySuggestedOutfitSignal>().To<BuySuggestedOutfitCommand> ();
			injectionBinder.Bind<SuggestedOutfitCompleteSignal>().ToSingleton();
			injectionBinder.Bind<ShowSuggestedOutfitSignal>().ToSingleton();
			commandBinder.Bind<ShowSuggestedOutfitSignal>().To<ShowSuggestedOutfitCommand> ();
			injectionBinder.Bind<PartyCreationDoneSignal>().ToSingleton();
			commandBinder.Bind<PartyCreationDoneSignal>().To<OpenPartyIsSetDialogCommand> ();
			injectionBinder.Bind<PartyAcceptanceDoneSignal>().ToSingleton();
			injectionBinder.Bind<GotoPartySignal>().ToSingleton();
			injectionBinder.Bind<GotoPartySignalResponse>().ToSingleton();
			commandBinder.Bind<GotoPartySignal>().To<GotoPartyCommand> ();
			injectionBinder.Bind<ContinuePartyRequestSignal>().ToSingleton();
			commandBinder.Bind<ContinuePartyRequestSignal>().To<ContinuePartyCommand> ();
			injectionBinder.Bind<LeavePartySignal>().ToSingleton();
			commandBinder.Bind<LeavePartySignal>().To<LeavePartyCommand> ();
			commandBinder.Bind<OpenFaceoffPanelSignal>().To <OpenFaceoffPanelCommand>();
			injectionBinder.Bind<FaceoffPanelClosedSignal>().ToSingleton();
			injectionBinder.Bind<PartyCreatedSignal>().ToSingleton();

			injectionBinder.Bind<PartyPhaseSignal>().ToSingleton();

			injectionBinder.Bind<RespondToPartyInviteSignal>().ToSingleton();


			injectionBinder.Bind<PartyOutfitSavedMsgCompleteSignal>().ToSingleton();
			commandBinder.Bind<FinishPartyOutfitSignal>().To<FinishPartyOutfitCommand>();

			injectionBinder.Bind<PositionAvatarForPartySignal>().ToSingleton();
			injectionBinder.Bind<StartPartySetupSignal>().ToSingleton();
			commandBinder.Bind<StartPartySetupSignal>().To<StartPartySetupCommand>();

			injectionBinder.Bind<TogglePartyButtonSignal>().ToSingleton();
			commandBinder.Bind<TogglePartyButtonSignal>().To<TogglePartyButtonCommand>();

			injectionBinder.Bind<EndPartySetupSignal>().ToSingleton();
			commandBinder.Bind<EndPartySetupSignal>().To<EndPartySetupCommand>();

			injectionBinder.Bind<CancelPartySetupSignal>().ToSingleton();
			commandBinder.Bind<CancelPartySetupSignal>().To<CancelPartySetupCommand>();

			injectionBinder.Bind<PartySetupStepPreviewSignal>().ToSingleton();
			commandBinder.Bind<PartySetupStepPreviewSignal>().To<PartySetupStepPreviewCommand>();

			injectionBinder.Bind<PartySetupStepStartedSignal>().ToSingleton();

			injectionBinder.Bind<PartySetupStepEndedSignal>().ToSingleton();

			injectionBinder.Bind<PartySetupOneTapSelectedSignal>().ToSingleton();
		}

		void BindIAPEvents()
		{
			// CrossContext puts this one signal instance where other contexts receive it too.
			// Dispatching it runs AppsFlyerPurchaseCommand, plus DeltaDNAInAppPurchaseCommand with
			// analytics active. In-game purchase requests go through IAPPurchaseRequestSignal and
			// IAPPurchaseCommand instead.
			injectionBinder.Bind<PurchaseIAPSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BillerInitDoneSignal>().ToSingleton();

			injectionBinder.Bind<IAPPurchaseRequestSignal> ().ToSingleton();

			commandBinder.Bind<PurchaseIAPSignal>().To<AppsFlyerPurchaseCommand>();
			commandBinder.Bind<IAPPurchaseRequestSignal> ().To<IAPPurchaseCommand>();
		}

		void BindIAP()
		{
			// Both are cross-context singletons, so all contexts share one ReceiptValidator and
			// one UnityIAPProvider behind their interfaces instead of each building its own.
			injectionBinder.Bind<IReceiptValidator>().To<ReceiptValidator>().ToSingleton().CrossContext();
			injectionBinder.Bind<IBillingService>().To<UnityIAPProvider>().ToSingleton().CrossContext();
		}

		/// <summary>
		/// OpenJobContractSignal and ExtendJobRequestSignal each run a command, and the others only
		/// reach listeners. OpenJobContractSignal, JobActionSignal and ExtendJobResponseSignal are
		/// also analytics hooks.
		/// </summary>
		void BindJobEvents()
		{
			injectionBinder.Bind<OpenJobContractSignal>().ToSingleton();
			commandBinder.Bind<OpenJobContractSignal>().To<OpenJobContractCommand>();
			injectionBinder.Bind<JobContractClosedSignal>().ToSingleton();
			injectionBinder.Bind<FinishedJobPanelClosedSignal>().ToSingleton();
			injectionBinder.Bind<JobActionSignal>().ToSingleton();
			injectionBinder.Bind<ExtendJobRequestSignal>().ToSingleton();
			injectionBinder.Bind<ExtendJobResponseSignal>().ToSingleton();
			commandBinder.Bind<ExtendJobRequestSignal>().To<ExtendJobCommand>();
		}

		/// <summary>
		/// Skill signals are injection-only. The action, started and complete signals also gain
		/// DeltaDNA commands in BindAnalytics.
		/// </summary>
		void BindSkillsEvents ()
		{
			injectionBinder.Bind<SkillActionSignal>().ToSingleton();
			injectionBinder.Bind<FinishedSkillPanelClosedSignal> ().ToSingleton ();

			injectionBinder.Bind<SkillStartedSignal> ().ToSingleton ();
			injectionBinder.Bind<SkillCompleteSignal> ().ToSingleton ();
		}

		void BindLevelUpEvents ()
		{
			// UpdateLevelSignal, made injectable in BindModelEvents, runs LevelUpCommand. The
			// binding is InSequence, so commands that join it would wait for LevelUpCommand to
			// finish.
			commandBinder.Bind<UpdateLevelSignal> ().InSequence ().To<LevelUpCommand> ();
		}

		void BindRankUpEvents ()
		{
			// RankUpSignal is made injectable in BindModelEvents, which BindEvents calls earlier.
			commandBinder.Bind<RankUpSignal> ().To<RankUpCommand> ();
		}

		void BindFollowersEvents ()
		{
			// The request signal is only command-bound, and the response is an injectable
			// singleton with no command.
			injectionBinder.Bind<LoseFollowersResponseSignal>().ToSingleton();
			commandBinder.Bind<LoseFollowersRequestSignal>().To<LoseFollowersCommand>();
		}

		void BindStyleMeterEvents ()
		{
			// Only command-bound; StyleMeterFailedSignal is not registered with injectionBinder in
			// this class.
			commandBinder.Bind<StyleMeterFailedSignal>().To<StyleMeterFailedCommand>();
		}

		/// <summary>
		/// Both rate-us signals are injectable and each runs its own command.
		/// </summary>
		void BindRateUsEvents()
		{
			injectionBinder.Bind<RateUsSatisfactionPointSignal>().ToSingleton();
			commandBinder.Bind<RateUsSatisfactionPointSignal>().To<RateUsSatisfactionPointCommand>();
			injectionBinder.Bind<ResetRateUsSignal>().ToSingleton();
			commandBinder.Bind<ResetRateUsSignal>().To<ResetRateUsCommand>();
		}

		void BindLocalNotificationEvents ()
		{
			// Pausing runs OnAppPauseLocalNotificationCommand and resuming runs
			// CancelLocalNotificationCommand, which StartSignal also runs at startup.
			commandBinder.Bind<GamePausedSignal> ().To<OnAppPauseLocalNotificationCommand> ();
			commandBinder.Bind<GameResumedSignal> ().To<CancelLocalNotificationCommand> ();
		}

		/// <summary>
		/// PurchaseRequestSignal is only command-bound, and PurchaseResponseSignal is injectable
		/// with no command. The cash and energy store signals each run their command and, with
		/// analytics active, a DeltaDNA command as well.
		/// </summary>
		void BindStoreEvents()
		{
			injectionBinder.Bind<PurchaseResponseSignal>().ToSingleton();
			commandBinder.Bind<PurchaseRequestSignal>().To<PurchaseCommand>();
			injectionBinder.Bind<StoreBuyCashSignal>().ToSingleton();
			commandBinder.Bind<StoreBuyCashSignal>().To<StoreBuyCashCommand>();
			injectionBinder.Bind<StoreBuyEnergySignal>().ToSingleton();
			commandBinder.Bind<StoreBuyEnergySignal>().To<StoreBuyEnergyCommand>();
		}

		/// <summary>
		/// The analytics signals and the engage model are bound on every call, so classes can
		/// inject and dispatch them whether or not DeltaDNA is ready. The DeltaDNA commands are
		/// attached only when the provider passes the check below.
		/// </summary>
		void BindAnalytics () 
		{
			injectionBinder.Bind<AnalyticsUISignal> ().ToSingleton ();
			injectionBinder.Bind<DeltaDNARateUsPopupSignal> ().ToSingleton ();
			injectionBinder.Bind<RvWatchSignal> ().ToSingleton ();
			injectionBinder.Bind<RvImpressionSignal> ().ToSingleton ();
			injectionBinder.Bind<SkipDelaySignal> ().ToSingleton ();
			injectionBinder.Bind <OpenDailyGiftBoxSignal>().ToSingleton ();
			injectionBinder.Bind <DeltaDNASocialServerVerificationSignal>().ToSingleton ();
			injectionBinder.Bind<VisitLogRewardSignal> ().ToSingleton ();

			injectionBinder.Bind<DeltaDNAEngageModel>().ToSingleton();


			// Held as a UnityEngine.Object, so the null comparison uses Unity's overloaded
			// equality and also rejects a destroyed object. It must also be a DeltaDNAProvider and
			// report IsInitialised. If any of the three checks fails, nothing inside the branch is
			// bound and the analytics signals fire without DeltaDNA handlers.
			UnityEngine.Object providerObject = GameApplication.Instance.ModuleContainer.Get<CityGirlDeltaDNAProvider>();
			if (null != providerObject && providerObject is TabTale.Analytics.DeltaDNAProvider && (providerObject as TabTale.Analytics.DeltaDNAProvider).IsInitialised) 
			{
				DeltaDNAProvider provider = providerObject as TabTale.Analytics.DeltaDNAProvider;
				// The already obtained provider is bound under the CityGirlDeltaDNAProvider type,
				// so injecting that type resolves only when this branch has run.
				injectionBinder.Bind<CityGirlDeltaDNAProvider> ().ToValue (provider);
				// Every analytics hook uses SafeBind, the same form this class uses elsewhere on
				// signals that receive commands from more than one place.
				commandBinder.SafeBind<UpdateLevelSignal> ().To<DeltaDNALevelUpCommand> ();
				commandBinder.SafeBind<PurchaseIAPSignal> ().To<DeltaDNAInAppPurchaseCommand> ();
				commandBinder.SafeBind<StoreBuyCashSignal> ().To<DeltaDNAStoreBuyCashCommand> ();
				commandBinder.SafeBind<StoreBuyEnergySignal> ().To<DeltaDNAStoreBuyEnergyCommand> ();
				commandBinder.SafeBind<OutfitItemBuyCompleteSignal> ().To<DeltaDNAOutfitItemBuyCommand> ();
				commandBinder.SafeBind<PurchaseMakeUpCompleteSignal> ().To<DeltaDNAPurchaseMakeUpCommand> ();
				commandBinder.SafeBind<AnalyticsUISignal> ().To<DeltaDNAUiInteractionCommand> ();
				commandBinder.SafeBind<OpenShopPriceTagSignal> ().To<DeltaDNAShopItemClickCommand> ();
				commandBinder.SafeBind<InventoryItemSelectedSignal> ().To<DeltaDNAOutfitItemSelectedCommand> ();
				commandBinder.SafeBind<OpenStoreSignal> ().To<DeltaDNAOpenStoreCommand> ();
				commandBinder.SafeBind<DeltaDNARateUsPopupSignal> ().To<DeltaDNARateUsPopupCommand> ();
				commandBinder.SafeBind<OpenStoreSignal> ().To<DeltaDNAOpenStoreCommand> ();
				commandBinder.SafeBind<OpenJobContractSignal> ().To<DeltaDNAOpenJobContractCommand> ();
				commandBinder.SafeBind<JobStartedSignal> ().To<DeltaDNAJobStartedCommand> ();
				commandBinder.SafeBind<OpenStyleMeterSignal> ().To<DeltaDNAOpenStyleMeterCommand> ();
				commandBinder.SafeBind<JobActionSignal> ().To<DeltaDNAJobActionCommand> ();
				commandBinder.SafeBind<ExtendJobResponseSignal>().To <DeltaDNAExtendJobCommand>();
				commandBinder.SafeBind<JobEndSignal> ().To<DeltaDNAJobCompletedCommand> ();
				commandBinder.SafeBind<SkillStartedSignal> ().To<DeltaDNASkillStartedCommand> ();
				commandBinder.SafeBind<SkillCompleteSignal> ().To<DeltaDNASkillCompletedCommand> ();
				commandBinder.SafeBind<SkillActionSignal> ().To<DeltaDNASkillActionCommand> ();
				commandBinder.SafeBind<StartSceneSignal>().To<DeltaDNAStartSceneCommand>();
				commandBinder.SafeBind<UpdateLevelSignal>().To<DeltaDNALevelUpFeaturesUnlockedCommand>();
				// TutorialProgressSignal is made injectable in BindTutorialEvents.
				commandBinder.SafeBind<TutorialProgressSignal>().To<DeltaDNATutorialCommand>();
				commandBinder.SafeBind<SocialServiceAuthenticateResponseSignal>().To<DeltaDNASocialServiceAuthenticateCommand>();
				commandBinder.SafeBind<SocialNetworkLoginCompletedSignal>().To<DeltaDNASocialNetworkLoginCommand>();
				commandBinder.SafeBind<DeltaDNASocialServerVerificationSignal>().To<DeltaDNASocialServerVerificationCommand>();
				// Both user-conflict outcomes, switching user and keeping the same network, map to
				// the one DeltaDNAUserConflictCommand.
				commandBinder.SafeBind<SwitchUserSignal>().To<DeltaDNAUserConflictCommand>();
				commandBinder.SafeBind<KeepPlayingWithSameNetworkSignal>().To<DeltaDNAUserConflictCommand>();
				commandBinder.SafeBind<OptionSoundToggleSignal>().To<DeltaDNAOptionSoundCommand>();
				commandBinder.SafeBind<MissionHudUpdateSignal>().To<DeltaDNAMissionUpdateCommand>();
				commandBinder.SafeBind<MissionTaskActivatedSignal>().To<DeltaDNAMissionTaskActivatedCommand>();
				commandBinder.SafeBind<MissionTaskSuccessSignal>().To<DeltaDNAMissionTaskSuccessCommand>();
				commandBinder.SafeBind<MissionNotificationSignal>().To<DeltaDNAMissionNotificationCommand>();
				commandBinder.SafeBind<OpenPhoneCallSignal>().To<DeltaDNAOpenPhoneCallCommand>();
				commandBinder.SafeBind<PhoneCallDoneSignal>().To<DeltaDNAPhoneCallDoneCommand>();
				// FirstSceneAfterLoginSignal gains two analytics commands here, beside those from
				// BindModalityEvents and BindSocialNetworkService.
				commandBinder.SafeBind<FirstSceneAfterLoginSignal>().To<DeltaDNAGameLoadedCommand>();
				commandBinder.SafeBind<FirstSceneAfterLoginSignal>().To<DeltaDNAEngageCommand>();

				commandBinder.SafeBind <PartyCreatedSignal>().To<DeltaDNAPartyCreatedCommand>();
				commandBinder.SafeBind <PartyPhaseSignal>().To<DeltaDNAPartyPhasesCommand>();
				commandBinder.SafeBind <RespondToPartyInviteSignal>().To<DeltaDNAPartyAcceptCommand>();
				commandBinder.SafeBind <RelationInviteReplySignal>().To<DeltaDNAFriendRequestAnswerCommand>();
				commandBinder.SafeBind <RelationInviteSignal>().To<DeltaDNAFriendRequestSentCommand>();
				commandBinder.SafeBind <RelationUpdateDisplayedSignal>().To<DeltaDNAFriendUpdateCommand>();
				commandBinder.SafeBind <RelationDeleteSignal>().To<DeltaDNAFriendDeletedCommand>();
				commandBinder.SafeBind <FriendVisitEndedSignal>().To <DeltaDNAFriendVisitedCommand>();

				commandBinder.SafeBind <RvImpressionSignal>().To <DeltaDNARvImpressionCommand>();
				commandBinder.SafeBind <RvWatchSignal>().To <DeltaDNARvWatchCommand>();
				commandBinder.SafeBind <MicroEventPurchaseSignal>().To <DeltaDNAMicroEventPurchaseCommand>();
				commandBinder.SafeBind <SkipDelaySignal>().To <DeltaDNASkipDelayCommand>();

				commandBinder.SafeBind <ConversationRewardSignal>().To <DeltaDNAConversationRewardCommand>();
				// MissionCompleteSignal is made injectable in BindMissionEvents.
				commandBinder.SafeBind <MissionCompleteSignal>().To <DeltaDNAMissionCompleteCommand>();

				commandBinder.SafeBind <TabTale.PublishingSdk.LocationShownSignal>().To <DeltaDNALocationShownCommand>();
				commandBinder.SafeBind <OpenDailyGiftBoxSignal>().To <DeltaDNAOpenDailyGiftBoxCommand>();
				commandBinder.SafeBind <BorrowItemResponseSignal>().To <DeltaDNAItemBorrowedCommand>();

				commandBinder.SafeBind <VisitLogRewardSignal>().To <DeltaDNAVisitLogRewardCommand>();
				commandBinder.SafeBind <ExtendBorrowSignal>().To <DeltaDNAExtendBorrowCommand>();
			}
		}

		void BindTutorialEvents()
		{
			// GetBinding returns the StartSignal binding created in BindApplicationEvents and adds
			// the tutorial command to it, so it shares that binding's Once setting. If no binding
			// existed yet, GetBinding would return null and this line would throw, which is why
			// BindEvents calls BindApplicationEvents first.
			commandBinder.GetBinding<StartSignal>().To<OnStartAppTutorialCommand> ();
			commandBinder.Bind<StartTutorialSignal>().To<StartTutorialCommand> ();
			commandBinder.Bind<StartTutorialByTriggerSignal>().To<StartTutorialByTriggerCommand> ();

			// Tutorial lifecycle signals are injectable singletons. Of these,
			// CleanTutorialUISignal and TutorialFinishedSignal also run commands further down.
			injectionBinder.Bind<TutorialFinishedSignal> ().ToSingleton ();
			injectionBinder.Bind<TutorialStepEndedSignal> ().ToSingleton ();
			injectionBinder.Bind<TutorialStepInitSceneEndedSignal> ().ToSingleton ();
			injectionBinder.Bind<TutorialProgressSignal> ().ToSingleton ();
			injectionBinder.Bind<TutorialStepBackSignal> ().ToSingleton ();
			injectionBinder.Bind<DeactivateTutorialstepSignal> ().ToSingleton ();
			injectionBinder.Bind<CleanTutorialUISignal> ().ToSingleton ();
			injectionBinder.Bind<ForceEndCurrentTutorialSignal> ().ToSingleton ();

			// One command per tutorial step signal. The step signals are only command-bound, and
			// the plain TutorialStepSignal maps to TutorialEmptyCommand.
			commandBinder.Bind<TutorialStepConversationSignal>().To<TutorialConversationCommand>();
			commandBinder.Bind<TutorialStepActionButtonSignal>().To<TutorialActionButtonCommand>();
			commandBinder.Bind<TutorialStepWaitForPickupSignal>().To<TutorialWaitForPickupCommand>();
			commandBinder.Bind<TutorialStepActionButtonScrollSignal>().To<TutorialActionButtonScrollCommand>();
			commandBinder.Bind<TutorialStepModalClosedSignal>().To<TutorialModalClosedCommand>();
			commandBinder.Bind<TutorialStepModalSignal>().To<TutorialModalCommand>();
			commandBinder.Bind<TutorialStepChangeSceneSignal>().To<TutorialChangeSceneCommand>();
			commandBinder.Bind<TutorialStepMapSignal>().To<TutorialMapCommand>();
			commandBinder.Bind<TutorialStepViewOutfitSignal>().To<TutorialViewOutfitCommand>();
			commandBinder.Bind<TutorialStepRotateAvatarSignal>().To<TutorialRotateAvatarCommand>();
			commandBinder.Bind<TutorialStepBuyOutfitSignal>().To<TutorialBuyOutfitCommand>();
			commandBinder.Bind<TutorialStepOpenClosetSignal>().To<TutorialOpenClosetCommand>();
			commandBinder.Bind<TutorialStepSelectOutfitSignal>().To<TutorialSelectOutfitCommand>();
			commandBinder.Bind<TutorialStepChooseUserNameSignal>().To<TutorialChooseUserNameCommand>();
			commandBinder.Bind<TutorialStepPlayerNameConversationSignal>().To<TutorialPlayerNameConversationCommand>();
			commandBinder.Bind<TutorialStepCloseClosetSignal>().To<TutorialCloseClosetCommand>();
			commandBinder.Bind<TutorialStepStartJobSignal>().To<TutorialStartJobCommand>();
			commandBinder.Bind<TutorialStepDelaySignal>().To<TutorialDelayCommand>();
			commandBinder.Bind<TutorialStepScrollToStartSignal>().To<TutorialScrollToStartCommand>();
			commandBinder.Bind<TutorialStepMapScrollSignal>().To<TutorialMapScrollCommand>();
			commandBinder.Bind<TutorialStepMapHighlightBuildingSignal>().To<TutorialMapHighlightBuildingCommand>();
			commandBinder.Bind<TutorialStepSkillConversationSignal>().To<TutorialSkillConversationCommand>();
			commandBinder.Bind<TutorialStepSkillButtonSignal>().To<TutorialSkillButtonCommand>();
			commandBinder.Bind<CleanTutorialUISignal>().To<CleanTutorialUICommand>();
			commandBinder.Bind<TutorialStepInitPhotoStudioSceneSignal>().To<TutorialStepInitPhotoStudioSceneCommand>();
			commandBinder.Bind<TutorialStepInitHomeSceneSignal>().To<TutorialStepInitHomeSceneCommand>();
			commandBinder.Bind<TutorialStepInitMapSceneSignal>().To<TutorialStepInitMapSceneCommand>();
			commandBinder.Bind<TutorialStepInitMallSceneSignal>().To<TutorialStepInitMallSceneCommand>();
			commandBinder.Bind<TutorialStepInitShopSceneSignal>().To<TutorialStepInitShopSceneCommand>();
			commandBinder.Bind<TutorialStepInitBeautySalonSceneSignal>().To<TutorialStepInitBeautySalonSceneCommand>();
			commandBinder.Bind<TutorialStepInitCaffeSceneSignal>().To<TutorialStepInitCaffeSceneCommand>();
			commandBinder.Bind<TutorialStepSelfieSignal>().To<TutorialSelfieCommand>();
			commandBinder.Bind<TutorialStepSignal>().To<TutorialEmptyCommand>();
			commandBinder.Bind<TutorialStepConnectToFacebookSignal>().To<TutorialConnectToFacebookCommand>();
			commandBinder.Bind<TutorialStepPartyBtnTapSignal>().To<TutorialPartyBtnTapCommand>();
			commandBinder.Bind<TutorialStepPartyStepBtnTapSignal>().To<TutorialPartyStepBtnTapCommand>();
			commandBinder.Bind<TutorialStepPartyInviteFriendsSignal>().To<TutorialStepPartyInviteFriendsCommand>();
			commandBinder.Bind<TutorialStepPartyStartPartyBtnSignal>().To<TutorialStepPartyStartPartyBtnCommand>();
			commandBinder.Bind<TutorialStepPartyCollectRewardSignal>().To<TutorialStepPartyCollectRewardCommand>();
			commandBinder.Bind<TutorialStepPartyOutfitSignal>().To<TutorialPartyOutfitCommand>();
			commandBinder.Bind<TutorialStepReloadSceneSignal>().To <TutorialReloadSceneCommand>();

			commandBinder.Bind<TutorialFinishedSignal>().To<TutorialFinishedCommand>();

			// Daily gift, visit and borrow tutorial signals, also only command-bound.
			commandBinder.Bind<TutorialShowDailyGiftInHudSignal>().To<TutorialShowDailyGiftInHudCommand>();
			commandBinder.Bind<TutorialShowDailyGiftPanelHandsSignal>().To<TutorialShowDailyGiftPanelHandsCommand>();
			commandBinder.Bind<TutorialGoVisitSignal>().To<TutorialGoVisitCommand>();
			commandBinder.Bind<TutorialVisitSelfieSignal>().To<TutorialVisitSelfieCommand>();
			commandBinder.Bind<TutorialBorrowSignal>().To<TutorialBorrowCommand>();
		}

		/// <summary>
		/// Phone calls and mission updates driven by jobs. JobStartedSignal and JobEndSignal, both
		/// made injectable in BindModelEvents, get mission commands here, the first through Bind
		/// and the second through SafeBind, and both also gain DeltaDNA commands when analytics is
		/// active.
		/// </summary>
		void BindMissionsEvents ()
		{
			// signals
			injectionBinder.Bind<OpenPhoneCallSignal>().ToSingleton();
			injectionBinder.Bind<PhoneCallDoneSignal>().ToSingleton();
			injectionBinder.Bind<PhoneCallClosedSignal>().ToSingleton();

			commandBinder.Bind<OpenPhoneCallSignal>().To<OpenPhoneCallCommand>();
			commandBinder.Bind<PhoneCallDoneSignal>().To<PhoneCallDoneCommand>();

			commandBinder.Bind<JobStartedSignal>().To<UpdateMissionOnStartJobCommand>();
			commandBinder.SafeBind<JobEndSignal>().To<UpdateMissionOnEndJobCommand>();
		}

		/// <summary>
		/// The trigger, delayed-trigger and end-request signals are injectable and command-bound.
		/// ToggleMissionViewSignal and MissionCompleteSignal have no command here, and the latter
		/// is also an analytics hook.
		/// </summary>
		void BindMissionEvents ()
		{
			injectionBinder.Bind<TriggerMissionSignal>().ToSingleton();
			commandBinder.Bind<TriggerMissionSignal>().To<TriggerMissionCommand>();

			injectionBinder.Bind<TriggerMissionWithDelaySignal>().ToSingleton();
			commandBinder.Bind<TriggerMissionWithDelaySignal>().To<TriggerMissionWithDelayCommand>();

			injectionBinder.Bind<EndMissionRequestSignal>().ToSingleton();
			injectionBinder.Bind<ToggleMissionViewSignal>().ToSingleton();
			commandBinder.Bind<EndMissionRequestSignal>().To<EndMissionCommand>();

			injectionBinder.Bind<MissionCompleteSignal>().ToSingleton();
		}
	}
}
