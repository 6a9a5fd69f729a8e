using System;
using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Places a conversation bubble in the scene: brings the camera to it, and takes the bubble away
	/// (a short shrink), telling WithdrawCompleteEvent listeners when it is gone.
	/// </summary>
	public class ConversationLayoutView : MonoBehaviour
	{
		public float withdrawTime = 0.2f;

		private Action _withdrawCompleteEvent = delegate { };
		public event Action WithdrawCompleteEvent
		{
			add { _withdrawCompleteEvent += value; }
			remove { _withdrawCompleteEvent -= value; }
		}

		public void Show()
		{
			LeanTween.cancel(gameObject);
			transform.localScale = Vector3.one;
			gameObject.SetActive(true);
		}

		/// <summary>
		/// An inactive bubble is already gone: the event is sent at once.
		/// </summary>
		public void Withdraw()
		{
			if (!gameObject.activeInHierarchy)
			{
				_withdrawCompleteEvent();
				return;
			}
			LeanTween.cancel(gameObject);
			LeanTween.scale(gameObject, Vector3.zero, withdrawTime).setOnComplete(OnWithdrawn);
		}

		private void OnWithdrawn()
		{
			gameObject.SetActive(false);
			transform.localScale = Vector3.one;
			_withdrawCompleteEvent();
		}

		/// <summary>
		/// Slides the scene camera to the bubble; onComplete (may be null) runs when it arrives, or at
		/// once when the scene has no camera mover.
		/// </summary>
		public void MoveCamara(Action onComplete)
		{
			var mover = FindObjectOfType<MoveCameraToPoint>();
			if (mover == null)
			{
				if (onComplete != null)
					onComplete();
				return;
			}
			if (onComplete != null)
			{
				Action handler = null;
				handler = () =>
				{
					mover.OnCameraMoveCompleteEvent -= handler;
					onComplete();
				};
				mover.OnCameraMoveCompleteEvent += handler;
			}
			mover.MoveCameraX(transform.position, true);
		}

		public void MoveCamaraNoAnim()
		{
			var cam = Camera.main;
			if (cam == null)
				return;
			var pos = cam.transform.position;
			pos.x = transform.position.x;
			cam.transform.position = pos;
		}
	}
}
