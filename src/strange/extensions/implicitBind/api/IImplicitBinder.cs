namespace strange.extensions.implicitBind.api
{
	/// <summary>
	/// Only scanning is exposed; the namespaces to search are passed in on each call.
	/// </summary>
	public interface IImplicitBinder
	{
		/// <summary>
		/// Scans the current Domain for all classes matching namespaces set in configuration. Adds all annotated
		/// classes to be implicitly bound via ImplicitBindingsMediator and ImplicitBindingsDispatcher
		/// </summary>
		void ScanForAnnotatedClasses(string[] usingNamespaces);

		
	}
	
	}
