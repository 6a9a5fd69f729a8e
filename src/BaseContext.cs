/*
 * Sets up the application's StrangeIoC context, swapping the default command binder for one that
 * maps commands to signals, and lets the caller fire StartSignal once the context is running.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;


namespace TabTale
{
    //The context is the entry point for our application. Bind Models, Services, Commands, etc. Also, 'sign off' on the View(s)
    public class BaseContext : MVCSContext
    {
        public BaseContext(MonoBehaviour view)
            : base(view)
        {
        }

        protected override void addCoreComponents()
        {
            base.addCoreComponents();
            // Unbind drops the binding set up by base.addCoreComponents, so ICommandBinder
            // resolves to one shared SignalCommandBinder that binds commands to signals.
            injectionBinder.Unbind<ICommandBinder>();
            injectionBinder.Bind<ICommandBinder>().To<SignalCommandBinder>().ToSingleton();
        }

        public override IContext Start()
        {
            base.Start();
            return this;
        }

        protected override void mapBindings()
        {
            base.mapBindings();
        }

        public void SendStartSignal()
        {
            // Resolved through the injector, so StartSignal must be bound in this context before
            // this is called.
            StartSignal startSignal = injectionBinder.GetInstance<StartSignal>();
            startSignal.Dispatch();
        }

    }


    public class StartSignal : strange.extensions.signal.impl.Signal
    {
    }

    public class StartSceneSignal : strange.extensions.signal.impl.Signal<string>
    {
    }
}
