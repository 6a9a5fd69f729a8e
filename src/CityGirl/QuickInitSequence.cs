/*
 * Runs game startup as a handshake with an intro controller. Each call to SignalContinue marks the
 * caller as waiting and holds it until Init raises ack. Init loads the init scene and then steps
 * through the game application's init sequence: at each blocker it waits for a waiting caller,
 * runs that phase, and raises ack for one frame to let the caller go. Afterwards it loads the
 * opening scene additively, holds activation until the load reaches the watermark, and fires the
 * pre and post opening-scene hooks around activation.
 */
using System.Collections;
using strange.extensions.injector.api;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class QuickInitSequence : BaseGameInitializer
    {
        [ReadOnly]
        public bool waitingForAck;

        [ReadOnly]
        public bool ack;

        public override bool SkipEnabled
        {
            get { return false; }
        }

        public override IEnumerator SignalContinue()
        {
            // A second call while one is pending is dropped, so only one caller can wait for an
            // ack at a time.
            if (waitingForAck)
            {
                Logger.LogWarning(LoggerModules.InitSequence, "SignalContinue received while still waiting for an ack - will be ignored");
                yield break;
            }
            // ack is cleared before waiting so a value left from an earlier handshake cannot end
            // this wait at once.
            ack = false;
            waitingForAck = true;
            while (!ack)
                yield return null;
            waitingForAck = false;
        }

        public override void Skip()
        {
            Logger.LogError(LoggerModules.InitSequence, "skip is not allowed in the QuickInitSequence");
        }
        
        #region Game Init
        private GameApplication _gameApplication;

        private IEnumerator RunInit()
        {
            yield return null;
            var phase = new GameApplication.SequencePhase(0, "CreateGameApplication", BackgroundActivityLevel.Blocking);
            yield return phase;
            _gameApplication = GameApplication.CreateOrGet();
            yield return phase;
            var initSequence = _gameApplication.Init(false);
            while (initSequence.MoveNext()) yield return initSequence.Current;
        }
        #endregion

        private IEnumerator WaitForBreak()
        {
            while (!waitingForAck)
                yield return null;
        }
        
        protected override IEnumerator Init()
        {
            var loadInitSequenceScene = LoadAndActivateInitSequenceScene();
            while (loadInitSequenceScene.MoveNext()) yield return loadInitSequenceScene.Current;

            ack = true;
            var wait = WaitForBreak();
            while (wait.MoveNext()) yield return wait.Current;
            ack = false;

            var initSequence = RunInit();
            // Each non-null blocker needs one pending SignalContinue before its phase runs, while
            // a null blocker just lets a frame pass.
            for (var blocker = FindNextBlocker(initSequence); blocker.MoveNext(); blocker = FindNextBlocker(initSequence))
            {
                if (blocker.Current != null)
                {
                    wait = WaitForBreak();
                    while (wait.MoveNext()) yield return wait.Current;

                    var phase = RunPhase(initSequence);
                    while (phase.MoveNext()) yield return phase.Current;

                    // ack stays up for one frame so the waiting SignalContinue loop can see it,
                    // then drops before the next blocker.
                    ack = true;
                    yield return null;
                    ack = false;
                }
                else
                {
                    yield return null;
                }
            }
            
            var mappedScene = _gameApplication.SceneManager.GetMappedScene(_openingScene);
            var additiveLoadOperation = Application.LoadLevelAdditiveAsync(mappedScene);
            additiveLoadOperation.priority = int.MaxValue;
            // With activation held, the load stops short of finishing, so the opening scene is not
            // activated until InvokePreOpeningScene has run.
            additiveLoadOperation.allowSceneActivation = false;
            while (additiveLoadOperation.progress < additiveWatermark)
                yield return null;
            InvokePreOpeningScene();
            additiveLoadOperation.allowSceneActivation = true;
            yield return additiveLoadOperation;

            InvokePostOpeningScene();
            HandleInitSequenceRemovals();
            _done = true;
        }
    }
}
