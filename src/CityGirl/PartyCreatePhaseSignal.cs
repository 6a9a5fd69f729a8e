using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The steps of the party creation wizard, in order.
	/// </summary>
	public enum PartyCreationPhase
	{
		Start,
		ThemeSelected,
		CateringSelected,
		DresscodeSelected,
		InviteDone
	}

	public class PartyCreatePhaseSignal : Signal<PartyCreationPhase>
	{
	}
}
