/*
 * Holds an editable list of pairs, each mapping a state machine name to a clip library name.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	[Serializable]
	public class AvatarMotionMapping : ScriptableObject
	{
		[Serializable]
		public class MappingPair
		{
			public string stateMachineName;
			public string clipLibraryName;
		}

		public MappingPair[] motionMappings;
	}
}
