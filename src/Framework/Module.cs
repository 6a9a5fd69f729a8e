using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
	/// <summary>
	/// A part of the application that lives on the GameApplication object (or a child of it).
	/// GameApplication.Init initialises every module (ModuleInitializer, in order, each to its end)
	/// after the services, then starts them all (StartModule, in the same order).
	/// </summary>
	public abstract class Module : MonoBehaviour
	{
		protected IServiceResolver _serviceResolver;
		protected ModuleContainer _moduleContainer;

		protected virtual void Awake()
		{
		}

		/// <summary>
		/// Gives the module its container and returns its initializer, to be run as a coroutine.
		/// </summary>
		internal IEnumerator Initialize(ModuleContainer container)
		{
			_moduleContainer = container;
			_serviceResolver = container.ServiceResolver;
			return ModuleInitializer();
		}

		protected virtual IEnumerator ModuleInitializer()
		{
			yield break;
		}

		public virtual void StartModule()
		{
		}
	}

	/// <summary>
	/// The application's modules, in the order they are initialised and started.
	/// </summary>
	public class ModuleContainer
	{
		private readonly List<Module> _modules;
		private readonly IServiceResolver _serviceResolver;

		public ModuleContainer(IEnumerable<Module> modules, IServiceResolver serviceResolver)
		{
			_modules = new List<Module>(modules);
			_serviceResolver = serviceResolver;
		}

		public IServiceResolver ServiceResolver
		{
			get { return _serviceResolver; }
		}

		internal IList<Module> Modules
		{
			get { return _modules; }
		}

		/// <summary>
		/// The first module that is a T; null if there is none.
		/// </summary>
		public T Get<T>() where T : class
		{
			foreach (Module module in _modules)
			{
				T match = module as T;
				if (match != null && module != null)
					return match;
			}
			return null;
		}
	}
}
