/*
 * A dialog button that, when dispatched, fires its stored signal with the stored argument array,
 * which stays null if the two-argument constructor was used.
 */
namespace TabTale.CityGirl
{
	public class SignalDialogButtonData : BasicDialogButtonData
	{
		public strange.extensions.signal.impl.BaseSignal signal;
		public object[] args;

		public SignalDialogButtonData(){}

		public SignalDialogButtonData (string caption, strange.extensions.signal.impl.BaseSignal signal) : base(caption)
		{
			this.signal = signal;
		}

		public SignalDialogButtonData (string caption, strange.extensions.signal.impl.BaseSignal signal, object[] args) : base(caption)
		{
			this.signal = signal;
			this.args = args;
		}

		public override void Dispatch()
		{
			signal.Dispatch(args);
		}
	}
}
