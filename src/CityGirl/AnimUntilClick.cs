/*
 * Disables the assigned Animator on a pointer click; a null Animator is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.CityGirl
{
	public class AnimUntilClick : MonoBehaviour, IPointerClickHandler
	{
		public Animator anim;
		
		public void OnPointerClick(PointerEventData eventData)
		{
			if (anim != null)
				anim.enabled = false;
		}
	}
}
