using System;

namespace strange.extensions.context.api
{
	/// <summary>
	/// Controls whether or not autoStartup happens as part of construction.
	/// Use AUTOMATIC unless you know why you don't want it. If you manually
	/// specify startup flags you lose the AUTOMATIC flag, so add it manually.
	/// </summary>
	[Flags]
	public enum ContextStartupFlags
	{
		/// <summary>
		/// Zero sets no bit, so HasFlag(AUTOMATIC) is always true; test AUTOMATIC with == instead.
		/// </summary>
		AUTOMATIC = 0,
		MANUAL_MAPPING = 1,
		MANUAL_LAUNCH = 2,
	}
}
