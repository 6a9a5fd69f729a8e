using System;
using UnityEngine;

namespace strange.extensions.mediation.api
{
	/// <summary>
	/// [Required] A mediator observes and interacts with its View.
	/// 
	/// An IMediator should be a MonoBehaviour.
	/// </summary>
	public interface IMediator
	{	
		/// <summary>
		/// The node at which this View lives.
		/// 
		/// A mediator must have a GameObject to attach to. Scene-hosted Prefabs are valid contextViews.
		/// </summary>
		GameObject contextView {set;get;}
		
		/// <summary>
		/// Single-shot call back to the Mediator that provides the chace to finish deferred init before OnRegister() is called.
		/// 
		/// At the time that PreRegister() is being called, the IMediator hasn't finished registering with the View it mediates, so
		/// one should not rely on View availability inside the implementing code -- so use this method sparingly.
		/// </summary>
		void PreRegister();

		/// <summary>
		/// Callback indicating the View is ready, and should be populated, and any events attached to it and interested components
		/// at the scene level. If you are going to work with Views in the Mediator you should do it in this callback.
		/// </summary>
		void OnRegister();

		/// <summary>
		/// Callback indicating the Mediator should deconstruct itself, its commands, its views, and any other needed cleanup.
		/// 
		/// Being a Mediator, it should also communicate to any Sibling Mediators (at other views) that the the View they
		/// represent will be destroyed.
		/// </summary>
		void OnRemove();
	}
}
