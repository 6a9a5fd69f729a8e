// Stand-in for StrangeIoC's injection interfaces, written from their use in src.
using strange.framework.api;

namespace strange.extensions.injector.api
{
	public interface IInjector
	{
		/// <summary>Fills the target's [Inject] properties, then runs its [PostConstruct] method.</summary>
		object Inject(object target);
	}

	/// <summary>GetInstance comes from IInstanceProvider only, so calls through
	/// ICrossContextInjectionBinder are not ambiguous.</summary>
	public interface IInjectionBinder : IBinder, IInstanceProvider
	{
		IInjector injector { get; }
		/// <summary>Returns the key's existing local binding, or a new one.</summary>
		IInjectionBinding Bind<T>();
		/// <summary>The local binding, else the cross-context one, else null.</summary>
		IInjectionBinding GetBinding<T>();
	}

	public interface IInjectionBinding : IBinding
	{
		IInjectionBinding To<T>();
		IInjectionBinding ToSingleton();
		IInjectionBinding ToValue(object value);
		IInjectionBinding ToInject(bool value);
		IInjectionBinding CrossContext();
	}
}
