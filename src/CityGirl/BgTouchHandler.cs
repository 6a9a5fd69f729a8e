/*
 * Turns mouse presses on a background collider into signals, telling background touches apart from
 * UI touches. Each signal carries the drag state last received from the drag signal. The three
 * signal types it sends are declared at the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
namespace TabTale.CityGirl
{
	public class BgTouchHandler : GameView 
	{
		private bool _isDrag = false;
		private bool _isDown = false;

		[Inject]
		public BgClickedSignal bgClickedSignal { get; set;}

		[Inject]	
		public DragChangedSignal dragSignal { get; set;}

		[Inject]
		public BgDownSignal bgDownSignal { get; set;}

		[Inject]
		public BgUIClickSignal UIClickSignal { get; set;}

		protected override void AddListeners()
		{
			base.AddListeners();
			dragSignal.AddListener(OnDragChanged);
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			dragSignal.RemoveListener(OnDragChanged);
		}

		void OnDragChanged(bool isDrag)
		{
			_isDrag = isDrag;
		}

		void OnMouseDown()
		{
			// The UI check runs in a coroutine one frame after the press; a hit on UI sends the UI
			// click signal instead of the down signal.
			StartCoroutine(CheckDownCoro());
		}

		IEnumerator CheckDownCoro()
		{
			yield return null; //wait one frame to make sure ui is not touched. 
			if(!TouchUtils.IsTouchingUGUI())
			{
				_isDown = true;
				bgDownSignal.Dispatch(_isDrag);
			}
			else
			{
				UIClickSignal.Dispatch();
			}
		}

		void OnMouseUp()
		{
			_isDown = false;
			// A release over UI dispatches nothing; otherwise the click reports the drag state
			// last received, whatever the down check decided.
			if(TouchUtils.IsTouchingUGUI())
			{
				return;
			}
			bgClickedSignal.Dispatch(_isDrag);
		}
	}

	public class BgClickedSignal : strange.extensions.signal.impl.Signal<bool>
	{
		//use this to tell all subscriber that some bg was touched.
	}

	public class BgDownSignal : strange.extensions.signal.impl.Signal<bool>
	{

	}

	public class BgUIClickSignal : strange.extensions.signal.impl.Signal
	{

	}
}
