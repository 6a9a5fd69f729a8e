/*
 * Faster start-up without the ack handshake, because SignalContinue only counts a break. Awake
 * registers this object as GameApplication.GameInitializer, and Start launches Init. Init waits
 * for the first break, runs the whole GameApplication initializer at once and pre-loads the
 * opening scene to the watermark. It then sets readyForFirstScene and waits for the last break or
 * a skip before activating the scene between the pre- and post-opening events.
 */
using UnityEngine;
using System.Collections;
using TabTale.Plugins;
using TabTale;


namespace TabTale {
	public class FastInitSequence : BaseGameInitializer {
	    [ReadOnlyAttribute]
	    public bool skip;
        [ReadOnlyAttribute]
	    public bool readyForFirstScene;
        public override System.Collections.IEnumerator SignalContinue()
        {
	        lastBreak ++;
	        yield break;
        }

        public override void Skip()
        {
            if (!SkipEnabled)
            {
                Logger.LogError(LoggerModules.InitSequence,"Call to Skip inspite of SkipEnabled being false!");
            }
            skip = true;
        }

	

        protected override void Start()
        {
            base.Start();
		    StartCoroutine(Init());
        }


        protected override IEnumerator Init()
        {
		    var loadInitSequenceScene = LoadAndActivateInitSequenceScene();
		    while (loadInitSequenceScene.MoveNext())
		    yield return loadInitSequenceScene.Current;

            // Nothing past the init-sequence scene runs until SignalContinue has raised lastBreak
            // to at least 0.
            while (lastBreak<0)
	        yield return null;

         
	        GameApplication gameApplication = GameApplication.CreateOrGet();
	        var gameApplicationInitializer = gameApplication.Init(false);
	        while (gameApplicationInitializer.MoveNext())
		        yield return gameApplicationInitializer.Current;

		
	        string mappedScene = gameApplication.SceneManager.GetMappedScene(_openingScene);
	        var additiveLoadOperation = Application.LoadLevelAdditiveAsync(mappedScene);
	        additiveLoadOperation.priority = int.MaxValue;
	        additiveLoadOperation.allowSceneActivation = false;
	        while (additiveLoadOperation.progress<additiveWatermark)
		        yield return null;

            readyForFirstScene = true;
	  
            // Phase out
	        while (lastBreak<numBreaks-1 && !skip)
	            yield return null;
	        // Reached when lastBreak hits numBreaks-1 or Skip was called; the breaks are not
	        // awaited one by one here.
	        InvokePreOpeningScene();

	        additiveLoadOperation.allowSceneActivation = true;
	        yield return additiveLoadOperation;
            

	     
            InvokePostOpeningScene();
	     
            _done = true;

	        HandleInitSequenceRemovals();
        }

	    protected override void Awake()
	    {
	        base.Awake();
	        GameApplication.GameInitializer = this;
	    }

	    public override bool SkipEnabled
	    {
	        get { 
                // Skipping needs the opening scene pre-loaded as well as a counted first break.
                return base.SkipEnabled && readyForFirstScene && lastBreak >= 0; }
	    }
    }
}
