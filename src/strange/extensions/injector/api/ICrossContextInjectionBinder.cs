using strange.framework.api;
using System.Runtime.CompilerServices;

namespace strange.extensions.injector.api
{
	/// <summary>
	/// A shared interface binder between the CrossContext Injector and individual context Injectors
	/// </summary>
	public interface ICrossContextInjectionBinder : IInjectionBinder, IInstanceProvider 
	{
		/// <summary>
		/// The cross-context binder is settable here, so it can be assigned after construction.
		/// </summary>
		IInjectionBinder CrossContextBinder { get; set;}
	}
}
