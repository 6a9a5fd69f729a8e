using UnityEngine;
using strange.extensions.mediation.api;

namespace strange.extensions.context.api
{
	/// <summary>
	/// [Required] A context defines the boundary of an MVC(S) structure.
	/// 
	/// Every app of any size should instantiate at least one context.
	/// </summary>
	public interface IContext
	{
		/// <summary>
		/// Required interface response to trigger mapping. THIS IS AN EXTENSION POINT.
		/// 
		/// Normally this is among the first methods to run on your context. It executes as part of a
		/// Unity MonoBehavior's 'Awake()', since it relies on linking itself to a location 
		/// in the view hierarchy.
		/// 
		/// When executed, requestMapping() triggers its own the postMappingRequest which allows you to do
		/// extra startup stuff that does not concern mapping. E.g. injecting or invoking super.Awake() so
		/// that your context doesn't block. There should be little reason to alter this method from the
		/// kernel provided in ApplicationContext. In 99.9999% of apps it should be left as is, and you
		/// should perform your Mappings in the MapBindings() method exposed here. This method cannot
		/// be overriden, because ApplicationContext has a need to finalize the context's Mappings. You
		/// are provided a hook, mapBindings.
		/// 
		/// A context always initializes itself before establishing Mappings or initializing anything
		/// else (with the exception of the ContextView). Although this method is not
		/// required to execute before onInit, one can well imagine undesirable results if execution
		/// of onInit is allowed to occur earlier. Care is taken to ensure init is executed only once.
		/// onInit is the preamble to bindings.
		/// </summary>
		void Init();

		/// <summary>
		/// Returns an IContext rather than void, so the caller gets a context back from the
		/// removal.
		/// </summary>
		IContext RemoveContext();

		/// <summary>
		/// The root object for this context.
		/// 
		/// The ContextView tells the context where it lives in the view hierarchy.
		/// </summary>
		IContextView contextView {get;}
	}
}
