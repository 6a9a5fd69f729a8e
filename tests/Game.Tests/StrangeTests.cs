using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>StrangeIoC replacement, driven through the game's own BaseContext.</summary>
    [Collection("Engine")]
    public class StrangeTests : IDisposable
    {
        public class Log
        {
            public readonly List<string> lines = new List<string>();
            public Command held;
        }

        public class RecordCommand : Command
        {
            readonly Log _log;
            public RecordCommand(Log log) { _log = log; }
            [Inject] public string scene { get; set; }
            public override void Execute() { _log.lines.Add("record " + scene + (injectionBinder != null ? "" : " uninjected")); }
        }

        public class HoldCommand : Command
        {
            [Inject] public Log log { get; set; }
            [Inject] public string scene { get; set; }
            public override void Execute() { Retain(); log.held = this; log.lines.Add("hold " + scene); }
        }

        public class OtherCommand : Command
        {
            [Inject] public Log log { get; set; }
            public override void Execute() { log.lines.Add("other"); }
        }

        public class Inventory { [Inject] public Outfit outfit { get; set; } }

        public class Outfit
        {
            [Inject] public Inventory inventory { get; set; }
            public bool ready;
            [PostConstruct] public void Init() { ready = inventory != null; }
        }

        public class Unbound { }

        public class EarlyView : View
        {
            [Inject] public Log log { get; set; }
            [Inject] public Unbound notYetBound { get; set; }
        }

        readonly BaseContext _context = new BaseContext(null);
        readonly Log _log = new Log();

        public StrangeTests()
        {
            _context.injectionBinder.Bind<Log>().ToValue(_log);
        }

        public void Dispose()
        {
            _context.RemoveContext();
        }

        [Fact]
        public void BoundSignalRunsItsCommandWithThePayload()
        {
            _context.commandBinder.Bind<StartSceneSignal>().To<RecordCommand>();
            _context.injectionBinder.GetInstance<StartSceneSignal>().Dispatch("Home");
            // The untyped dispatch of SignalDialogButtonData reaches the commands too.
            ((BaseSignal)_context.injectionBinder.GetInstance<StartSceneSignal>()).Dispatch(new object[] { "Park" });

            Assert.Equal(new[] { "record Home", "record Park" }, _log.lines);
        }

        [Fact]
        public void InSequenceHoldsNextCommandUntilRetainedOneIsReleased()
        {
            _context.commandBinder.Bind<StartSceneSignal>().InSequence().To<HoldCommand>();
            // SafeBind appends to the sequence, never the same command twice.
            _context.commandBinder.SafeBind<StartSceneSignal>().To<RecordCommand>();
            _context.commandBinder.SafeBind<StartSceneSignal>().To<RecordCommand>();

            _context.injectionBinder.GetInstance<StartSceneSignal>().Dispatch("Home");
            Assert.Equal(new[] { "hold Home" }, _log.lines);

            _log.held.Release();
            _log.held.Release();
            Assert.Equal(new[] { "hold Home", "record Home" }, _log.lines);
        }

        [Fact]
        public void OnceBindingRunsAtFirstStartSignalOnly()
        {
            _context.commandBinder.Bind<StartSignal>().To<OtherCommand>().Once();
            _context.commandBinder.SafeBind<StartSignal>().To<HoldCommand>();

            _context.SendStartSignal();
            _context.SendStartSignal();

            Assert.Equal(new[] { "other", "hold " }, _log.lines);
        }

        [Fact]
        public void CommandBoundSignalSharesItsInstanceWithALaterInjectionBinding()
        {
            _context.commandBinder.Bind<StartSceneSignal>().To<RecordCommand>();
            _context.injectionBinder.Bind<StartSceneSignal>().ToSingleton();

            _context.injectionBinder.GetInstance<StartSceneSignal>().Dispatch("Home");

            Assert.Equal(new[] { "record Home" }, _log.lines);
        }

        [Fact]
        public void SingletonsInACycleGetEachOther()
        {
            _context.injectionBinder.Bind<Inventory>().ToSingleton();
            _context.injectionBinder.Bind<Outfit>().ToSingleton();

            var inventory = _context.injectionBinder.GetInstance<Inventory>();

            Assert.Same(inventory, inventory.outfit.inventory);
            Assert.True(inventory.outfit.ready);
        }

        [Fact]
        public void ViewWakingBeforeLaterBindingsIsInjectedWithMissingOnesLeftEmpty()
        {
            EngineLoop.Reset();
            // Not under a context view: Awake finds no context, Start falls back to firstContext.
            var view = new GameObject("early view").AddComponent<EarlyView>();
            Assert.False(view.registeredWithContext);
            EngineLoop.Frame(0f);

            Assert.Same(_log, view.log);
            Assert.Null(view.notYetBound);
            Assert.True(view.registeredWithContext);
        }

        [Fact]
        public void RemoveListenerCancelsAddOnceAndIsSafeDuringDispatch()
        {
            var signal = new Signal<string>();
            var heard = new List<string>();
            Action<string> second = s => heard.Add("second " + s);
            Action<string> first = null;
            first = s => { heard.Add("first " + s); signal.RemoveListener(first); signal.RemoveListener(second); };
            Action<string> once = s => heard.Add("once " + s);
            signal.AddListener(first);
            signal.AddListener(second);
            signal.AddOnce(once);
            signal.RemoveListener(once);

            signal.Dispatch("a");
            signal.Dispatch("b");

            Assert.Equal(new[] { "first a" }, heard);
        }
    }
}
