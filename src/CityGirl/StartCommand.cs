/*
 * Runs the game's startup sequence. Debug builds first get a debug canvas, then the game state is
 * started and social events, social network and billing are initialised in that order, with
 * loading-screen text set before each. The stored app version is compared with the current one so
 * the rate-us prompt resets after an update. The elapsed time is added to a debug counter, and
 * finally the login delta is added to player time. The game state model comes through the
 * constructor, while the other services are property-injected.
 */
using System;
using strange.extensions.command.impl;
using strange.extensions.mediation.impl;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class StartCommand : Command
	{
		[Inject]
		public SocialServiceEvents socialServiceEvents{ get; set;}
		
		[Inject]
		public IGeneralDialogService generalDialog { get; set;}

		[Inject]
		public ISocialNetworkService socialNetworkService { get; set; }
		
		[Inject]
		public IBillingService billingService { get; set; }

		[Inject]
		public ResetRateUsSignal resetRateUsSignal { get; set; }
		
		[Inject]
		public ObjectPool objectPool { get; set; }

		[Inject]
		public ModelSyncService modelSyncService { get; set; }
		
		[Inject]
		public PlayerStateModel playerStateModel { get; set; }

		private GameStateModel _gameStateModel;
		public StartCommand (GameStateModel gameStateModel)
		{
			_gameStateModel = gameStateModel;
		}
		
		public override void Execute()
		{
			DateTime startTime = DateTime.Now;
			
			if(Debug.isDebugBuild)
			{	
				InstantiateDebug();
			}

			_gameStateModel.StartGame();
			
			DebugLoadingView.SetText("socialServiceEvents.Init()");
			socialServiceEvents.Init ();
			
			DebugLoadingView.SetText("socialNetworkService.Init()");
			socialNetworkService.Init ();
			
			DebugLoadingView.SetText("billingService.InitBilling()");
			billingService.InitBilling();
			
			
			// The empty default marks a first run: the version is only stored and no reset is
			// sent. Stored "1.2" with current "1.3" stores "1.3" and dispatches the reset; an
			// equal version does nothing.
			string previousVersion = PlayerPrefs.GetValue(PlayerPrefsKeys.kPreviousVersion, string.Empty);
			if ( previousVersion.IsNullOrEmpty() )
			{
				PlayerPrefs.SetValue(PlayerPrefsKeys.kPreviousVersion, VersionInfo.current.ToString() );
			}
			else if (previousVersion != VersionInfo.current.ToString() )
			{
				PlayerPrefs.SetValue(PlayerPrefsKeys.kPreviousVersion, VersionInfo.current.ToString() );
				resetRateUsSignal.Dispatch();
			}

			
			// The measured time covers the work above, not the player-time update below.
			TimeSpan startupTime = (DateTime.Now - startTime);
			
			ConfigDebugTimeCounter.time += startupTime.TotalSeconds;
			
			DebugLoadingView.SetText("==Execute Start command took:" + startupTime.TotalSeconds.ToString("N3"));

			playerStateModel.AddSecondsToPlayerTime(modelSyncService.loginDeltaTime);
		}
		
		void InstantiateDebug()
		{
			GameObject go = Resources.Load ("Debug/DebugCanvas") as GameObject;
			GameObject instance =  UnityEngine.Object.Instantiate(go) as GameObject;                    
			// Keeps the debug canvas alive across scene loads.
			UnityEngine.Object.DontDestroyOnLoad(instance);
		}
	}
}
