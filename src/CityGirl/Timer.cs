using System;
using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// A countdown on its own object: StartTimer(seconds) (re)starts it, StopTimer stops it
	/// without an event, and OnCompleteEvent fires once when the time has run out.
	/// </summary>
	public class Timer : MonoBehaviour
	{
		public event Action OnCompleteEvent = () => { };

		private float _remaining;
		private bool _running;

		public void StartTimer(float seconds)
		{
			_remaining = seconds;
			_running = true;
		}

		public void StopTimer()
		{
			_running = false;
		}

		/// <summary>
		/// Removes the timer's object.
		/// </summary>
		public void Destroy()
		{
			_running = false;
			Destroy(gameObject);
		}

		private void Update()
		{
			if (!_running)
				return;

			_remaining -= Time.deltaTime;
			if (_remaining <= 0f)
			{
				_running = false;
				OnCompleteEvent();
			}
		}
	}
}
