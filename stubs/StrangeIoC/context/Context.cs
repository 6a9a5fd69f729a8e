// Stand-in for StrangeIoC's contexts, written from their use in src.
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;

namespace strange.extensions.context.impl
{
	/// <summary>
	/// A context starts in its constructor: addCoreComponents (bindings only), then
	/// instantiateCoreComponents (resolves what those bound), then mapBindings.
	/// The first context made is firstContext; the others are added to it.
	/// </summary>
	public class Context : IContext
	{
		public static Context firstContext;

		readonly List<IContext> _contexts = new List<IContext>();

		public Context(MonoBehaviour view)
		{
			contextView = view as IContextView;
			Init();
			Start();
		}

		public IContextView contextView { get; private set; }

		/// <summary>Links the context to its view and to firstContext.</summary>
		public void Init()
		{
			if (contextView != null)
				contextView.context = this;
			if (firstContext == null)
				firstContext = this;
			else
				firstContext.AddContext(this);
		}

		public virtual IContext Start()
		{
			addCoreComponents();
			instantiateCoreComponents();
			mapBindings();
			return this;
		}

		public virtual IContext AddContext(IContext context)
		{
			if (!_contexts.Contains(context))
				_contexts.Add(context);
			return this;
		}

		/// <summary>Removing firstContext from itself clears Context.firstContext.</summary>
		public virtual IContext RemoveContext(IContext context)
		{
			if (context == firstContext)
				firstContext = null;
			_contexts.Remove(context);
			return this;
		}

		public IContext RemoveContext()
		{
			return firstContext != null ? firstContext.RemoveContext(this) : this;
		}

		/// <summary>Binds only; nothing is resolved here, so an override can still rebind.</summary>
		protected virtual void addCoreComponents()
		{
		}

		protected virtual void instantiateCoreComponents()
		{
		}

		protected virtual void mapBindings()
		{
		}
	}

	/// <summary>
	/// A context with an injection binder. Its cross-context bindings go into a binder shared with
	/// every context made while firstContext lives.
	/// </summary>
	public class CrossContext : Context
	{
		public CrossContext(MonoBehaviour view) : base(view)
		{
		}

		public ICrossContextInjectionBinder injectionBinder { get; set; }

		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			injectionBinder = new InjectionBinder();
			var first = firstContext as CrossContext;
			injectionBinder.CrossContextBinder = first != null && first != this && first.injectionBinder != null
				? first.injectionBinder.CrossContextBinder
				: new InjectionBinder();
			injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder).ToInject(false);
		}
	}

	/// <summary>A cross context with a command binder.</summary>
	public class MVCSContext : CrossContext
	{
		public MVCSContext(MonoBehaviour view) : base(view)
		{
		}

		public ICommandBinder commandBinder { get; set; }

		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			injectionBinder.Bind<ICommandBinder>().To<SignalCommandBinder>().ToSingleton();
		}

		protected override void instantiateCoreComponents()
		{
			base.instantiateCoreComponents();
			commandBinder = injectionBinder.GetInstance<ICommandBinder>();
		}
	}

	public static class ContextExtensions
	{
		/// <summary>Injects the view through the context's binder, before returning.</summary>
		public static void AddView(this IContext context, object view)
		{
			var crossContext = context as CrossContext;
			if (crossContext != null && crossContext.injectionBinder != null)
				crossContext.injectionBinder.injector.Inject(view);
		}
	}
}
