/*
 * Strange-IoC signal that passes one OutfitTarget to each listener.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl.AvatarSystem {
	public class ReactToOutfit : Signal<OutfitTarget> {}
}
