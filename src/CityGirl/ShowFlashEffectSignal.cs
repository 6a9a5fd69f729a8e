/*
 * Payload-free signal, so ShowFlashCommand needs no injected values.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class ShowFlashEffectSignal : Signal {}
}
