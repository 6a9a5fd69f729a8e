using UnityEngine;
using strange.extensions.mediation.api;
using strange.framework.api;

namespace strange.extensions.context.api
{
	/// <summary>
	/// [Required] A context view has a weak reference to its Context
	/// </summary>
	public interface IContextView : global::strange.extensions.mediation.api.IView
	{
		/// <summary>
		/// Both get and set are public, so the context link can be replaced at any time.
		/// </summary>
		IContext context {set; get;}
	}
}
