using UnityEngine;
using strange.framework.api;

namespace strange.extensions.mediation.api
{
	/// <summary>
	/// The IMediationBinder maps View to Mediator, but IMediationBindings themselves are not exposed. So they
	/// require remarkably little by way of interface.
	/// </summary>
	public interface IMediationBinding : IBinding
	{
		/// <summary>
		/// Returns the binding, so calls can be chained after BindView&lt;T&gt;().
		/// </summary>
		IMediationBinding ToMediator <T>();
	}
    /// <summary>
    /// Numeric order is AWAKE, DESTROYED, ENABLED, DISABLED, which is not lifecycle order; don't
    /// compare with &lt; or &gt;.
    /// </summary>
    public enum MediationEvent
    {
        /// The View has been deployed. It may or may not be on the display list.
        AWAKE,
        /// The View has been removed from the context.
        DESTROYED,
        /// The View has been added to the display list.
        ENABLED,
        /// The View has been removed from the display list.
        DISABLED,
    }
}
