using System.Runtime.CompilerServices;

namespace strange.extensions.injector.api
{
	/// <summary>
	/// The most commonly used injection binding types
	/// </summary>
	/// <remarks>
	/// There are more types of InjectionBindings available, but these are the kinds that make sense and are well supported. You may unpack and test esoteric combinations
	/// such as [ValueBinding + ToName] at your own risk.
	/// </remarks>
	public enum InjectionBindingType
	{
		/// <summary>
		/// Creates a new instance for every injection
		/// </summary>
		DEFAULT = 0,
		/// <summary>
		/// One instance is created and reused for every injection.
		/// </summary>
		SINGLETON = 1,
		/// <summary>
		/// Injects a prebuilt object supplied at binding time.
		/// </summary>
		VALUE = 2,
	}
}
