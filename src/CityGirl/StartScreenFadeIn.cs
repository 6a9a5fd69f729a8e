/*
 * Covers the screen with fadeColor drawn through OnGUI and blocks scene events meanwhile. After
 * one second it lowers the alpha by 0.015 every frame. When the alpha reaches zero, it unblocks
 * events, dispatches the transition-in ended signal with the active scene name and disables
 * itself, so this happens once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TabTale.CityGirl
{
	public class StartScreenFadeIn : GameView 
	{
		public Color fadeColor = Color.black;
		public Color rectColor = Color.red;

		[Inject]
		public SceneTransitionInEndedSignal sceneTransitionInEndedSignal { get; set; }

		Texture2D _texture;
		float _alphaLevel = 1.0f;

		Rect _rect;
		float _timeCount = 0.0f;
		Rect _smallRect;

		bool _animatingFadeIn = false;

		protected override void Start()
		{
			SceneEventsBlockerView.ToggleBlock(true);
			_texture = new Texture2D(1, 1, TextureFormat.RGB24,false);

			_rect = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);

			int smallDim = 100;
			_smallRect = new Rect(UnityEngine.Screen.width / 2 - smallDim/2, UnityEngine.Screen.height / 2 - smallDim/2, smallDim, smallDim);
			DebugLoadingView.SetText("== FadeIn created");
		}

		void Update()
		{
			_timeCount += Time.deltaTime;

			if(_timeCount > 1)
			{
				if(!_animatingFadeIn)
				{
					_animatingFadeIn = true;
					DebugLoadingView.SetText("== FadeIn start");
				}

				// Fade speed depends on frame rate: going from 1 to 0 takes about 67 frames,
				// roughly 1.1 s at 60 fps.
				_alphaLevel -= 0.015f;
			}
		}

		void OnGUI()
		{
			GUI.depth = 0;

			var oldColor = GUI.color;
			GUI.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, _alphaLevel);
			GUI.DrawTexture(_rect, _texture);
			GUI.color = oldColor;

			if(_alphaLevel <= 0)
			{
				// OnGUI can run several times in one frame; the enabled check keeps the finish
				// steps to a single dispatch.
				if(enabled)
				{
					DebugLoadingView.SetText("== FadeIn done");
					SceneEventsBlockerView.ToggleBlock(false);
					sceneTransitionInEndedSignal.Dispatch(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				}

				enabled = false;
			}
		}
	}
}
