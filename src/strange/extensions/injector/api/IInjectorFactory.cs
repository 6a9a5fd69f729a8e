/*
 * Creates instances for an injection binding, optionally with constructor arguments.
 */
using System.Runtime.CompilerServices;

namespace strange.extensions.injector.api
{
	public interface IInjectorFactory
	{
		object Get( IInjectionBinding binding );
		object Get( IInjectionBinding binding, object[] args );
	}
}
