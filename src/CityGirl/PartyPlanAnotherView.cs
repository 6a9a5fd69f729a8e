/*
 * Empty view type deriving from GameView, with no members of its own.
 */
using TabTale;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class PartyPlanAnotherView : GameView
	{

	}
}
