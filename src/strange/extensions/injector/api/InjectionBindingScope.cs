using System.Runtime.CompilerServices;

namespace strange.extensions.injector.api
{
	/// <summary>
	/// Injection Binding Scopes. I know, they don't look like scopes in this Enum. Trust Me.
	/// </summary>
	public enum InjectionBindingScope
	{
		/// <summary>
		/// SINGLE_CONTEXT is 0, so a default scope stays within one context.
		/// </summary>
		SINGLE_CONTEXT = 0,
		CROSS_CONTEXT = 1,
	}
}
