using System;
using System.Collections.Generic;

namespace TabTale
{
	/// <summary>
	/// A service of the application; GameApplication runs each service's initializer task, in
	/// order, before it initialises its modules.
	/// </summary>
	public interface IService
	{
		ITask GetInitializer(IServiceResolver resolver);
	}

	/// <summary>
	/// Finds the application's services by the type they are asked for.
	/// </summary>
	public interface IServiceResolver
	{
		/// <summary>
		/// The first service that is a T; null if there is none.
		/// </summary>
		T Get<T>() where T : class;

		ITaskFactory TaskFactory { get; }
	}

	public class ServiceResolver : IServiceResolver
	{
		private readonly List<object> _services = new List<object>();
		private readonly ITaskFactory _taskFactory;

		public ServiceResolver(ITaskFactory taskFactory)
		{
			_taskFactory = taskFactory;
		}

		internal void Add(object service)
		{
			_services.Add(service);
		}

		public T Get<T>() where T : class
		{
			foreach (object service in _services)
			{
				T match = service as T;
				if (match != null && !IsDestroyed(service))
					return match;
			}
			return null;
		}

		public ITaskFactory TaskFactory
		{
			get { return _taskFactory; }
		}

		private static bool IsDestroyed(object service)
		{
			var engineObject = service as UnityEngine.Object;
			return !ReferenceEquals(engineObject, null) && engineObject == null;
		}
	}
}
