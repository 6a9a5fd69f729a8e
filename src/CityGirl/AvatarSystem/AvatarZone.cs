/*
 * Places a player avatar in the scene and hides it again when the scene exits. Show(string) reuses
 * an existing avatar. If there is none, it starts a coroutine that waits a set number of frames
 * and seconds. The coroutine then either spawns the local avatar at once or asks the visit service
 * for another player's data and remembers that id. OnAvatarDataReceived accepts only data for the
 * remembered id, and an engine request listener stores the resulting avatar. Start registers the
 * zone as a scene exit, whose sequence waits for the transition-out signal and then hides the
 * avatar; OnUnRegister also hides it.
 */
using System;

using System.Collections.Generic;

using System.Collections;


using TabTale.SceneManager;

using UnityEngine;

using TabTale.CityGirl;

namespace TabTale.CityGirl.AvatarSystem
{
	public class AvatarZone : GameView, ISceneExit
	{
		public enum Layers
		{
			Defualt,
			/// <summary>
			/// The integer value of the chosen entry is passed to Layer.Get when the local avatar
			/// is spawned.
			/// </summary>
			Avatar = 8
		}
		
		public Layers layer = Layers.Avatar;
		public AvatarPose.Index startingPose;

		private bool _done;

		/// <summary>
		/// Frames ShowAvatar yields before loading; 0 skips the wait, and the default 1 defers by
		/// one frame.
		/// </summary>
		public int showDelayFrames = 1;
		/// <summary>
		/// Used only when above 0, as the argument to JumpToRandomPoseState.
		/// </summary>
		public float randomizeStateDelay;

		/// <summary>
		/// When assigned it is used as-is; otherwise GetShowParameters builds parameters from this
		/// transform and startingPose.
		/// </summary>
		public AvatarShowParameters avatarShowParameters;
		
		public float hideDelaySeconds;
		public int hideDelayFrames;
		
		public float showDelaySeconds;

		/// <summary>
		/// Reset at the start of HideAvatar, so only a signal arriving after the exit sequence
		/// begins lets it continue.
		/// </summary>
		private bool _transitionOutEnded;

		private PlayerAvatar _avatar;
		
		[Inject]
		public IAvatarEngine avatarEngine { get; set; }

		[Inject]
		public VisitService friendDataService { get; set; }

		[Inject]
		public AvatarDataReceivedSignal avatarDataReceived { get; set; }

		[Inject]
		public SceneTransitionOutEndedSignal transitionOutEnded { get; set; }
		
		protected override void AddListeners()
		{
			base.AddListeners();
			
			avatarDataReceived.AddListener(OnAvatarDataReceived);
			
			transitionOutEnded.AddListener(OnTransitionOutEnded);;
		}

		protected override void RemoveListeners()
		{
			avatarDataReceived.RemoveListener(OnAvatarDataReceived);
			
			transitionOutEnded.RemoveListener(OnTransitionOutEnded);;
			
			base.RemoveListeners();
		}

		protected override void OnRegister()
		{
			base.OnRegister();

			if (SceneController.Current == null)
			{
				return;
			}
		}
	
		protected override void Start()
		{
			base.Start();
			// Assumes a current SceneController exists here, unlike OnRegister, which checks for
			// null.
			SceneController.Current.AddExit(this);
		}

		public PlayerAvatar Avatar { get { return _avatar; } }

		/// <summary>
		/// Empty means no pending request; it is set just before the data request, so the answer
		/// can be matched by PlayerId.
		/// </summary>
		string _requestedPlayerId = string.Empty;

		public void Show(string avatarId)
		{
			if (_avatar != null)
			{
				// An avatar already exists, so it is shown again with fresh parameters and no
				// delay.
				var showParameters = GetShowParameters();
				avatarEngine.ShowAvatar(_avatar, showParameters);
			}
			else
			{
				// Runs on the scene's coroutine factory, so the frame and second delays in
				// ShowAvatar apply.
				SceneController.Current.CoroutineFactory.StartCoroutine(() => ShowAvatar(avatarId));
			}
		}

		private AvatarShowParameters GetShowParameters()
		{
			if (avatarShowParameters != null)
			{
				return avatarShowParameters;
			}

			var pose = AvatarPose.Get(startingPose);

			// Placed at this zone's transform with the configured starting pose.
			return AvatarShowParameters.Create(transform, pose, string.Empty, 0);
		}

		private void OnAvatarRandomize(IRequest<AvatarData, PlayerAvatar> sender, PlayerAvatar playerAvatar)
		{
			// Unsubscribes first so the handler runs once per request.
			sender.RemoveListener(OnAvatarRandomize);

			_avatar = playerAvatar;

			if (randomizeStateDelay > 0)
			{
				_avatar.JumpToRandomPoseState(randomizeStateDelay);
			}
		}

		private void OnAvatar(IRequest<AvatarData, PlayerAvatar> sender, PlayerAvatar playerAvatar)
		{
			sender.RemoveListener(OnAvatar);

			_avatar = playerAvatar;
		}

		public void Show(AvatarData avatarData)
		{
			var showParameters = GetShowParameters();
			
			// The returned request delivers the avatar later; OnAvatar stores it when it arrives.
			var request = avatarEngine.ShowAvatar(avatarData, showParameters);

			request.AddListener(OnAvatar);
		}

		private void OnTransitionOutEnded(string sceneName)
		{
			_transitionOutEnded = true;
		}

		public Func<IEnumerator> ExitSequence { get { return HideAvatar; } }

		public bool Done { get { return _done; } }

		/// <summary>
		/// Example with hideDelayFrames 2 and hideDelaySeconds 0.5: it waits for the transition-out
		/// signal, then two frames, then 0.5 s, then hides the avatar and sets Done. With no avatar
		/// it ends at once and Done stays false.
		/// </summary>
		private IEnumerator HideAvatar()
		{
			_transitionOutEnded = false;

			if (_avatar == null)
			{
				yield break;
			}

			while (!_transitionOutEnded)
			{
				yield return null;
			}

			for (var i = 0; i < hideDelayFrames; i++)
			{
				yield return null;
			}

			if (hideDelaySeconds > 0)
			{
				yield return new WaitForSeconds(hideDelaySeconds);
			}

			avatarEngine.HideAvatar(_avatar);

			_done = true;
		}

		private void OnAvatarDataReceived(AvatarData data)
		{
			if (data == null)
			{
				return;
			}

			// Data for any other player, or any data when no request is pending, is ignored.
			if (_requestedPlayerId != data.PlayerId)
			{
				return;
			}

			var showParameters = GetShowParameters();

			var request = avatarEngine.ShowAvatar(data, showParameters);

			// This path also applies the random pose jump, unlike Show(AvatarData).
			request.AddListener(OnAvatarRandomize);

			// Clearing the id makes later data for the same player fail the match, so each request
			// shows an avatar once.
			_requestedPlayerId = string.Empty;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			if (_avatar != null)
			{
				if (_avatar.transform.parent == this)
				{
				}
			}
		}

		private IEnumerator ShowAvatar(string playerId)
		{
			if (playerId == string.Empty)
			{
			}
			
			for (var i = 0; i < showDelayFrames; ++i)
			{
				yield return null;
			}
			
			if (showDelaySeconds > 0)
			{
				yield return new WaitForSeconds(showDelaySeconds);
			}

			// An empty id selects the local avatar, which the engine returns directly rather than
			// through a request.
			if (playerId != string.Empty)
			{
				_requestedPlayerId = playerId;

				friendDataService.RequestAvatarData(playerId);
			}
			else
			{
				var showParams = GetShowParameters();

				_avatar = avatarEngine.ShowLocalAvatar(showParams);

				// Only the local avatar gets the configured layer; requested avatars keep whatever
				// the engine gives them.
				_avatar.Layer = Layer.Get((int)layer);

				if (randomizeStateDelay > 0)
				{
					_avatar.JumpToRandomPoseState(randomizeStateDelay);
				}
			}
		}
		
		protected override void OnUnRegister()
		{
			// Hides whatever avatar is held when the view unregisters, before base cleanup runs.
			avatarEngine.HideAvatar(_avatar);
			
			base.OnUnRegister();
		}
	}
}
