/*
 * GameView whose only working member is Visible, which reads activeSelf and sets the GameObject's
 * active state; the register hooks and DisplayLoaded are empty.
 */
using UnityEngine;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.CityGirl.AvatarSystem
{
	public class PlayerAvatarDisplay : GameView
	{
		AvatarDoll _doll;
		
		protected override void OnRegister()
		{
		}
		
		protected override void OnUnRegister()
		{
		}

		public void DisplayLoaded()
		{
		}

		public bool Visible
		{
			get
			{
				return gameObject.activeSelf;
			}
			
			set
			{
				gameObject.SetActive(value);
			}
		}
	}
}
