/*
 * Serializable ScriptableObject asset storing one color choice: a target site name and its
 * Color32.
 */
using System;

using UnityEngine;

namespace TabTale.CityGirl
{
	[Serializable]
	public class PlayerAvatarState : ScriptableObject
	{
		[Serializable]
		public class ColorSelection
		{
			public string targetSite;
			public Color32 color;
		}

		public ColorSelection colors;
	}
}
