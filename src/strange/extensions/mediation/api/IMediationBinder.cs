using UnityEngine;
using System;

namespace strange.extensions.mediation.api
{
	/// <summary>
	/// A package of IMediationBindings
	/// </summary>
	public interface IMediationBinder : global::strange.framework.api.IBinder
	{
		/// <summary>
		/// Triggers the View to inject the associated Mediator
		/// </summary>
		/// <param name="evt">One of the four specced requests for mapping: 'AWAKE','ENABLED','DISABLED' or 'DESTROYED'</param>
		/// <param name="view">The MonoBehaviour View or subclass to mediate</param>
		void Trigger (MediationEvent evt, IView view);

		/// <summary>
		/// Creates a new IBinding and Binds the Type to it.
		/// </summary>
		/// <returns cref="IBinding">
		/// An IBinding entity.
		/// </returns>
		IMediationBinding BindView<T>() where T : UnityEngine.MonoBehaviour;
	}
}
