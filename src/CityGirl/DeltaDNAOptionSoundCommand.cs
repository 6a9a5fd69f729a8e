/*
 * Records an "options" event when a sound toggle changes, naming the toggle type and its new
 * state.
 */
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNAOptionSoundCommand : DeltaDNABaseCommand
	{
		public DeltaDNAOptionSoundCommand() {}

		#region Strange Injections

		[Inject]
		public SoundToggle.Types type { get; set; }

		[Inject]
		public bool isMute { get; set; }

		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			var eventBuilder = new GameEvent("options")
				.AddParam("option", type.ToString())
					.AddParam("action", (!isMute).ToString());
			RecordEvent(eventBuilder);
		}

		#endregion


	}
}
