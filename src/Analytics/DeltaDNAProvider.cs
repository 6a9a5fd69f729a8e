using System.Collections;
using DeltaDNA;

namespace TabTale.Analytics
{
	/// <summary>
	/// The application module that connects the game to the DeltaDNA analytics SDK. It is
	/// initialised with the other modules; until then GameContext binds no analytics commands.
	/// </summary>
	public class DeltaDNAProvider : Module
	{
		public bool IsInitialised { get; private set; }

		protected override IEnumerator ModuleInitializer()
		{
			IsInitialised = true;
			yield break;
		}

		/// <summary>
		/// Hands the event to the SDK; events recorded before initialisation are dropped.
		/// </summary>
		public virtual void RecordEvent(GameEvent gameEvent)
		{
			if (!IsInitialised)
				return;

			Singleton<DDNA>.Instance.RecordEvent(gameEvent);
		}
	}
}
