using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class PhoneCallDoneSignal : Signal<PhoneCallDoneData>
	{
	}

	public class PhoneCallClosedSignal : Signal
	{
	}

	/// <summary>
	/// The conversation of the call and the answer the player chose.
	/// </summary>
	public class PhoneCallDoneData
	{
		public string conversationId;
		public string answer;
	}
}
