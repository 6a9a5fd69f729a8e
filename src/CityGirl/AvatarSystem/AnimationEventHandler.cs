using System;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	/// <summary>
	/// Sits on the avatar's animated model and passes the animation events of its clips on as C#
	/// events. The selfie clip calls SelfieTrigger at the moment the photo is taken.
	/// </summary>
	public class AnimationEventHandler : MonoBehaviour
	{
		public event Action selfieTriggerEvent = () => { };

		public void SelfieTrigger()
		{
			selfieTriggerEvent();
		}
	}
}
