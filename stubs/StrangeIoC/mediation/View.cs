// Stand-in for StrangeIoC's View, written from its use in src.
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.mediation.api;

namespace strange.extensions.mediation.impl
{
	/// <summary>
	/// A MonoBehaviour that is injected by its context in Awake, or at the latest in Start, unless
	/// it was registered already. Injection is done when base.Start() returns.
	/// </summary>
	public class View : MonoBehaviour, IView
	{
		public bool requiresContext { get; set; }

		/// <summary>True once the view has been injected.</summary>
		public bool registeredWithContext { get; set; }

		public virtual bool autoRegisterWithContext { get { return true; } }

		protected virtual void Awake()
		{
			if (autoRegisterWithContext && !registeredWithContext)
				bubbleToContext(this, true, false);
		}

		protected virtual void Start()
		{
			if (autoRegisterWithContext && !registeredWithContext)
				bubbleToContext(this, true, true);
		}

		/// <summary>There are no mediators to remove.</summary>
		protected virtual void OnDestroy()
		{
		}

		/// <summary>
		/// Looks up the hierarchy for a context view with a context; on the final try, falls back
		/// to Context.firstContext. When found and toAdd, the view is injected.
		/// </summary>
		protected virtual void bubbleToContext(MonoBehaviour view, bool toAdd, bool finalTry)
		{
			if (!toAdd)
				return;
			IContext context = null;
			for (var t = view.transform; t != null && context == null; t = t.parent)
			{
				var contextView = t.GetComponent<IContextView>();
				if (contextView != null)
					context = contextView.context;
			}
			if (context == null && finalTry)
				context = Context.firstContext;
			if (context == null)
			{
				if (finalTry && requiresContext)
					Debug.LogError("StrangeIoC: no context found for view " + view.name);
				return;
			}
			context.AddView(view);
			var registered = view as IView;
			if (registered != null)
				registered.registeredWithContext = true;
		}
	}
}
