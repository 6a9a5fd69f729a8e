// Stand-in for StrangeIoC's Command, written from its use in src.
using System;
using strange.extensions.injector.api;

namespace strange.extensions.command.impl
{
	/// <summary>
	/// A new instance runs for each dispatch of a bound signal. It is done when Execute returns,
	/// unless it called Retain; then it is done at Release.
	/// </summary>
	public class Command
	{
		internal bool retained;
		/// <summary>Set by the command binder while the command is retained.</summary>
		internal Action whenReleased;

		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		public virtual void Execute()
		{
		}

		public virtual void Retain()
		{
			retained = true;
		}

		/// <summary>Does nothing when the command is not retained, so it can be called twice.</summary>
		public virtual void Release()
		{
			if (!retained)
				return;
			retained = false;
			var done = whenReleased;
			whenReleased = null;
			if (done != null)
				done();
		}

		/// <summary>The scene's first active object of the type, as the commands of the game look it up.</summary>
		protected static T FindObjectOfType<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		/// <summary>The scene's active objects of the type.</summary>
		protected static T[] FindObjectsOfType<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectsOfType<T>();
		}
	}
}
