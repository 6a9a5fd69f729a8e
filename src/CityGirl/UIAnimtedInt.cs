/*
 * Displays an integer in a Text and tweens the shown number toward each new target with LeanTween,
 * playing an up or down sound meanwhile. The Value setter stores the target, uses animType to
 * decide whether to animate, and raises ValueUpdateCompleteEvent at once or when the tween ends. A
 * suspended amount can be held back from display and released later. _animValue is the number on
 * screen; _toValue is the target.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class UIAnimtedInt : MonoBehaviour
	{
		public Text valueTxt;
		
		public enum AnimTypes
		{
			Increase,
			Decrease,
			Both,
			None
		}
		
		public AnimTypes animType = AnimTypes.Both;
		public float stepAnimSec = 0.11f;
		public float maxAnimSec = 0.5f;
		protected float _animValue;
		protected bool _isAnimEnabled = true;
		public bool IsAnimEnabled { get { return _isAnimEnabled; } set { _isAnimEnabled = value; } }

		public AudioClip upSnd;		
		public AudioClip downSnd;

		/// <summary>
		/// "N0" adds culture-specific digit grouping, e.g. 12345 becomes "12,345" in English
		/// cultures.
		/// </summary>
		public Func<int, string> FormattingFunc = (int i) => { return i.ToString("N0"); };
		public event Action ValueUpdateCompleteEvent = () => { };
		
		int _toValue;
		protected bool _isInit = false;
		protected int _suspendedValue;
		
		private SfxAudioSource _audioSource;
		
		/// <summary>
		/// The audio source is added only when a sound is assigned; later playback checks it for
		/// null. The last call shows the starting _animValue.
		/// </summary>
		protected virtual void Awake()
		{
			if (valueTxt == null)
				valueTxt = GetComponent<Text>();
			if (upSnd != null || downSnd != null)
				_audioSource = gameObject.AddComponent<SfxAudioSource>();
			
			UpdateValue(_animValue);
		}
		
		public int Value
		{
			get { return _toValue; }
			set
			{
				// The first assignment jumps straight to the value with no tween and no completion
				// event. Later ones animate, or with animation off raise the event and then show
				// the value.
				value -= _suspendedValue;	
				if(!_isInit)
				{	
					_toValue = value;
					_isInit = true;
					UpdateValue(_toValue);
					return;
				}
				
				_toValue = value;
				if(_isAnimEnabled)
				{
					bool isPlayed = DoValueAnim(_toValue);
					
					if(!isPlayed)
					{
						ValueUpdateCompleteEvent();
					}	
				}
				else
				{
					ValueUpdateCompleteEvent();
					UpdateValue(value);
				}
			}
		}
		
		/// <summary>
		/// Returns true only when a tween started, because OnAnimComplete then raises the event;
		/// callers raise it themselves on false. Cancelling first makes the new tween start from
		/// the value currently shown.
		/// </summary>
		bool DoValueAnim(int value)
		{
			StopAnim();
			
			switch (animType)
			{
				case AnimTypes.Both:
					StartAnim(value);
					return true;
				
				case AnimTypes.Increase:
					if (value > _animValue)
					{
						StartAnim(value);
						return true;
					}
					else
					{
						UpdateValue(_toValue);
						return false;
					}
				
				case AnimTypes.Decrease:
					if (value < _animValue)
					{
						StartAnim(value);
						return true;
					}
					else
					{
						UpdateValue(value);
						return false;
					}
				
				case AnimTypes.None:
					UpdateValue(value);
					return false;
				
				default:
					return false;
			}	
		}
		
		void StartAnim(int value)
		{
			if (value > _animValue)
			{
				if (upSnd != null && _audioSource != null)
					_audioSource.Play(upSnd, true);
			} else
			{
				if (downSnd != null && _audioSource != null)
					_audioSource.Play(downSnd, true);
			}
			// By default each unit of change adds 0.11 s, capped at maxAnimSec. Going from 10 to
			// 13 takes 0.33 s; 10 to 40 would take 3.3 s but is capped at 0.5 s.
			int steps = Mathf.Abs(value - Mathf.FloorToInt(_animValue));
			float time = steps * stepAnimSec;
			time = Mathf.Min(time, maxAnimSec);
			
			LeanTween.value(gameObject, UpdateValue, _animValue, value, time)
				.setOnComplete(OnAnimComplete);
		}
		
		void OnAnimComplete()
		{			
			if (_audioSource != null)
				_audioSource.Stop();
			
			ValueUpdateCompleteEvent();
		}
		
		void StopAnim()
		{
			// Cancels every LeanTween tween on this GameObject, not only this counter's.
			LeanTween.cancel(gameObject);
			
			if (_audioSource != null)
				_audioSource.Stop();
		}
		
		protected virtual void UpdateValue(float val)
		{
			_animValue = val;
			
			if (valueTxt != null)
				valueTxt.text = FormattingFunc(Mathf.CeilToInt(_animValue));
		}
		
		/// <summary>
		/// Example: with 100 shown, AddSuspendedValue(30) shows 70 at once. A later Value = 100
		/// becomes 70 after subtraction, until RemoveSuspendedValue(30) animates back to 100.
		/// </summary>
		public void AddSuspendedValue(int val)
		{
			StopAnim();
			_suspendedValue += val;
			_toValue -= val;
			UpdateValue(_toValue);
			ValueUpdateCompleteEvent();
		}
		
		public void RemoveSuspendedValue(int val)
		{
			_suspendedValue -= val;
			_toValue += val;
			
			bool isPlayed = DoValueAnim(_toValue);
			
			if(!isPlayed)
			{
				ValueUpdateCompleteEvent();
			}
		}
	}
}
