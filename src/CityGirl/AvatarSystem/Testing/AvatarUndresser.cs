/*
 * Starts a coroutine that waits one frame at a time until the AvatarZone on the same object has an
 * avatar, then calls DetachAll on that avatar's doll.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.CityGirl.AvatarSystem.Testing
{
	[RequireComponent(typeof(AvatarZone))]
	public class AvatarUndresser : GameView
	{
		[Inject]
		public IAvatarEngine avatarEngine {get;set;}

		AvatarZone _avatarZone;

		protected override void OnRegister()
		{
			_avatarZone = GetComponent<AvatarZone>();
			StartCoroutine(Undress());
		}

		private IEnumerator Undress()
		{
			while (_avatarZone.Avatar == null)
			{
				yield return null;
			}

			_avatarZone.Avatar.Doll.DetachAll ();
		}
	}
}
