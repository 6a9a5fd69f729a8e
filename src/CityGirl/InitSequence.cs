/*
 * Runs game start-up as one coroutine that pauses at breaks, gated by a handshake with whoever
 * calls SignalContinue. A SignalContinue caller parks with waitingForAck set; WaitForBreak sees
 * this, counts the break in lastBreak and lets Init run the next phase. Init then raises ack for
 * one frame to release the caller. Init loads the init-sequence scene and creates the
 * GameApplication. It steps the application's initializer through three FindNextBlocker passes and
 * pre-loads the opening scene. It then consumes the remaining breaks and activates the scene
 * between the pre- and post-opening events. Skip makes both sides of the handshake return at once.
 */
using UnityEngine;
using System.Collections;
using TabTale.Plugins;
using TabTale;

namespace TabTale.CityGirl {
	
	public class InitSequence : BaseGameInitializer  {
		[ReadOnlyAttribute]
		public bool waitingForAck;
		[ReadOnlyAttribute]
		public string sequencePhaseName;
		[ReadOnlyAttribute]
		public string blockingPhaseName;
		[ReadOnlyAttribute]
		public bool skip;
		/// <summary>
		/// Starts true, so a SignalContinue before Init begins is released at once; Init holds it
		/// false while working.
		/// </summary>
		[ReadOnlyAttribute]
		public bool ack = true;
		
		/// <summary>
		/// Skipping is offered only once the first break has been counted.
		/// </summary>
		public override bool SkipEnabled
		{
			get { return base.SkipEnabled && lastBreak>=0; }
		}
		
		public override void  Skip ()
		{
			if (!SkipEnabled)
			{
				Logger.LogError(LoggerModules.InitSequence,"Call to Skip inspite of SkipEnabled being false!");
			}
			skip = true;
		}

	    /// <summary>
	    /// With skip set it waits one frame and ends; a second caller, while one is already parked,
	    /// returns immediately.
	    /// </summary>
	    public override IEnumerator SignalContinue()
	    {
		    if (skip)
		    {
			    yield return null;
			    yield break;
		    }

		    if (waitingForAck)
		    {
			    Logger.LogWarning(LoggerModules.InitSequence,"SignalContinue received while still waiting for an ack - will be ignored");
			    yield break;
		    }

            
		    waitingForAck = true;
		    while (!ack)
			    yield return null;
		    waitingForAck = false;
		    
	    }
        

	    /// <summary>
	    /// Returns once a SignalContinue is parked or skip is set, then counts the break;
	    /// waitingForAck stays set until ack is pulsed.
	    /// </summary>
	    private IEnumerator WaitForBreak()
	    {
		    if (skip)
		    {
			    lastBreak++;
			    yield break;
		    }

		    if (waitingForAck)
		    {
			    Logger.LogWarning
				    (LoggerModules.InitSequence,"WaitForBreak called while alreadt waiting for ack - better check this out");
		    }

		    while (!waitingForAck && !skip)
			    yield return null;
		    lastBreak++;
	    }

	        protected override IEnumerator Init()
	        {
				// Sub-enumerators are stepped by hand so their yields pass through this coroutine
				// to Unity.
				var loadInitSequenceScene = LoadAndActivateInitSequenceScene();
				while (loadInitSequenceScene.MoveNext())
					yield return loadInitSequenceScene.Current;
				
		        ack = false;
          
		        var wait = WaitForBreak();
		        while (wait.MoveNext())
			        yield return wait.Current;
          

		        GameApplication gameApplication = GameApplication.CreateOrGet();
			 
		        // ack must stay true for a whole frame, because the parked SignalContinue checks
		        // it only once per frame.
		        ack = true;
		        yield return null;
		        ack = false;

          
		        var gameApplicationInitializer = gameApplication.Init(false);
		       
		        var blocker = FindNextBlocker(gameApplicationInitializer);
		        while (blocker.MoveNext())
		        {
			        // Each non-null value from FindNextBlocker costs one break and one RunPhase;
			        // null values just wait a frame.
			        if (blocker.Current!=null)
			        {
				        wait = WaitForBreak();
				        while (wait.MoveNext())
					        yield return wait.Current;
				        var runPhase = RunPhase(gameApplicationInitializer);
				        while (runPhase.MoveNext())
					        yield return runPhase.Current;
				        ack = true;
				        yield return null;
				        ack = false;
			        }
			        else
			        {
				        yield return null;
			        }
		        }
         

		        blocker = FindNextBlocker(gameApplicationInitializer);
		        while (blocker.MoveNext())
		        {
			        if (blocker.Current != null)
			        {
				        wait = WaitForBreak();
				        while (wait.MoveNext())
					        yield return wait.Current;
				        var runPhase = RunPhase(gameApplicationInitializer);
				        while (runPhase.MoveNext())
					        yield return runPhase.Current;
				        ack = true;
				        yield return null;
				        ack = false;
			        }
			        else
			        {
				        yield return null;
			        }
		        }

		        blocker = FindNextBlocker(gameApplicationInitializer);
		        while (blocker.MoveNext())
		        {
			        if (blocker.Current != null)
			        {
				        wait = WaitForBreak();
				        while (wait.MoveNext())
					        yield return wait.Current;
				        var runPhase = RunPhase(gameApplicationInitializer);
				        while (runPhase.MoveNext())
					        yield return runPhase.Current;
				        ack = true;
				        yield return null;
				        ack = false;
			        }
			        else
			        {
				        yield return null;
			        }
		        }

		        string mappedScene = gameApplication.SceneManager.GetMappedScene(_openingScene);
		        var additiveLoadOperation = Application.LoadLevelAdditiveAsync(mappedScene);
		        additiveLoadOperation.priority = int.MaxValue;
		        additiveLoadOperation.allowSceneActivation = false;
		        // Unity holds progress at 0.9 while allowSceneActivation is false, so
		        // additiveWatermark must not exceed 0.9.
		        while (additiveLoadOperation.progress<additiveWatermark)
			        yield return null;
		  

		        // Phase out
		        while (lastBreak<numBreaks-1)
		        {
			        // With numBreaks 5 and lastBreak 2, two more breaks are awaited before
			        // lastBreak reaches 4.
			        ack = false;
			        yield return null;
			        wait = WaitForBreak();
			        while (wait.MoveNext())
				        yield return wait.Current;
			        ack = true;
			        yield return null;
		        }
		        

		        // Fires before activation, so listeners act while the loaded scene is still
		        // withheld.
		        InvokePreOpeningScene();

		        additiveLoadOperation.allowSceneActivation = true;
		        yield return additiveLoadOperation;
		        
		     
		        InvokePostOpeningScene();
		        _done = true;

		        HandleInitSequenceRemovals();
		        ack = true;
	        }
        }
}
