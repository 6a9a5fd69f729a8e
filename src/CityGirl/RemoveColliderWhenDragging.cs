/*
 * Disables this object's 2D collider while DragChangedSignal reports a drag and re-enables it when
 * the drag ends, listening only between register and unregister.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
	public class RemoveColliderWhenDragging : GameView
	{
		[Inject]
		public DragChangedSignal mapDragSignal{get;set;}

		protected override void OnRegister ()
		{
			base.OnRegister ();
			mapDragSignal.AddListener(OnDragChanged);
		}

		protected override void OnUnRegister ()
		{
			mapDragSignal.RemoveListener(OnDragChanged);
			base.OnUnRegister ();
		}

		void OnDragChanged(bool isDrag)
		{
			this.GetComponent<Collider2D>().enabled = !isDrag;
		}
	}
}
