/*
 * Defines the rate-us popup outcome (reason, result and don't-show-again flag) and a signal type
 * that carries one such object.
 */
using strange.extensions.signal.impl;
using TabTale;

namespace TabTale.CityGirl
{
	public class RateUsPopupData
	{
		public string reason;
		public string result;
		public bool dontShowAgain;

		public RateUsPopupData(string reason, string result, bool dontShowAgain)
		{
			this.reason = reason;
			this.result = result;
			this.dontShowAgain = dontShowAgain;
		}
	}

	public class DeltaDNARateUsPopupSignal: Signal<RateUsPopupData>
	{
	}
}
