/*
 * Drives app startup as a MonoBehaviour that persists across scene loads. Awake classifies the
 * session by comparing a build id saved in player prefs with the one in the framework build stamp,
 * copies the inspector opening scene and registers the instance with GameApplication. Start then
 * runs the virtual Init coroutine, which subclasses fill in. They use the protected helpers to
 * load the init-sequence scene with delayed activation, step through ISequencePhase enumerators,
 * destroy registered splash and init objects, and raise the opening-scene events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TabTale.Data;
using UnityEngine;

namespace TabTale
{
  public class BaseGameInitializer : MonoBehaviour, IGameInitializer
  {

    /// <summary>
    /// Holds masterTextureLimit values per memory tier. Unity drops that many mip levels from every
    /// texture, so 0 is full resolution and 1 halves width and height.
    /// </summary>
    [Serializable]
    public class TextureLevels
    {
      public int LevelFor256Mb = 2;
      public int LevelFor512Mb = 1;
      public int LevelFor1024Mb;
      public int DefaultLevel;

      public TextureLevels()
      {
      }

      public TextureLevels(int levelFor256, int levelFor512, int levelFor1024, int defaultLevel)
      {
        LevelFor256Mb = levelFor256;
        LevelFor512Mb = levelFor512;
        LevelFor1024Mb = levelFor1024;
        DefaultLevel = defaultLevel;
      }

      /// <summary>
      /// Checks tiers from smallest up and returns on the first match: system memory at most 256
      /// MB, then graphics memory at most 512 MB, then at most 1024 MB, else DefaultLevel. With the
      /// iOS levels (2, 1, 0, 0), a device with 2048 MB RAM and 512 MB graphics memory gets 1. Each
      /// read also writes both sizes to the debug loading view.
      /// </summary>
      private int Level
      {
        get
        {
          DebugLoadingView.SetText("System memory: " + SystemInfo.systemMemorySize);
          DebugLoadingView.SetText("GFX memory: " + SystemInfo.graphicsMemorySize);
          if (SystemInfo.systemMemorySize <= 256)
            return LevelFor256Mb;
          if (SystemInfo.graphicsMemorySize <= 512)
            return LevelFor512Mb;
          if (SystemInfo.graphicsMemorySize <= 1024)
            return LevelFor1024Mb;
          return DefaultLevel;
        }
      }

      /// <summary>
      /// Applies the tier chosen by Level as a global limit affecting all textures.
      /// </summary>
      public void Set()
      {
        int level = Level;
        DebugLoadingView.SetText(string.Format("setting texture level to {0}", level));
        QualitySettings.masterTextureLimit = level;
      }
    }

    public ThreadPriority backgroundLoadingPriority;
    public float cooldown;
    /// <summary>
    /// Load progress at which LoadAndActivateInitSequenceScene lets the scene activate. Unity holds
    /// progress at 0.9 while activation is held back, so a value above 0.9 would keep that loop
    /// waiting forever.
    /// </summary>
    public float additiveWatermark = 0.9f;
    /// <summary>
    /// Number of frames waited after the init scene activates and the splash objects are removed.
    /// </summary>
    public int cooldownFrames = 10;
    public string initSequenceScene = "InitSequence";
    public int numBreaks = 5;
    [ReadOnly]
    public int lastBreak = -1;
    public string openingScene = "Home";
    public bool simulateSkip;
    public List<GameObject> splashScreenRemovals;
    protected string _openingScene;
    /// <summary>
    /// Groups of objects registered through AddRemovals and destroyed together by
    /// HandleInitSequenceRemovals.
    /// </summary>
    protected IList<IEnumerable<GameObject>> _initSceneRemovals = new List<IEnumerable<GameObject>>();
    public BaseGameInitializer.TextureLevels iosTextureLevels = new BaseGameInitializer.TextureLevels(2, 1, 0, 0);
    public BaseGameInitializer.TextureLevels androidTextureLevels = new BaseGameInitializer.TextureLevels(0, 0, 0, 0);
    public BaseGameInitializer.TextureLevels editorTextureLevels = new BaseGameInitializer.TextureLevels(0, 0, 0, 0);
    protected bool _done;
    [ReadOnly]
    public SessionType sessionType;
    [ReadOnly]
    public string actualOpeningScene;
    /// <summary>
    /// Backing delegates start as no-op lambdas, so the Invoke helpers need no null check, even
    /// with no subscribers or after every subscriber has been removed.
    /// </summary>
    private Action<string> _openingSceneRequested = s => { };
    private Action _preOpeningScene = () => { };
    private Action _postOpeningScene = () => { };

    public event Action<string> OpeningSceneRequested
    {
      add
      {
        this._openingSceneRequested += value;
      }
      remove
      {
        this._openingSceneRequested -= value;
      }
    }

    public event Action PreOpeningScene
    {
      add
      {
        this._preOpeningScene += value;
      }
      remove
      {
        this._preOpeningScene -= value;
      }
    }

    public event Action PostOpeningScene
    {
      add
      {
        this._postOpeningScene += value;
      }
      remove
      {
        this._postOpeningScene -= value;
      }
    }

    public virtual IEnumerator SignalContinue()
    {
      yield break;
    }

    protected void InvokePreOpeningScene()
    {
      DebugLoadingView.SetText("InvokePreOpeningScene");
      this._preOpeningScene.Invoke();
    }

    protected void InvokePostOpeningScene()
    {
      this._postOpeningScene.Invoke();
      DebugLoadingView.SetText("InvokePostOpeningScene");
    }

    protected void InvokeOpeningSceneRequested(string sceneName)
    {
      this._openingSceneRequested.Invoke(sceneName);
    }

    public string OpeningScene
    {
      get
      {
        return this._openingScene;
      }
    }

    public virtual void Skip()
    {
    }

    /// <summary>
    /// Treats sequence.Current as the phase start and yields each following item that is the same
    /// phase object, without re-yielding the start itself. It stops at the first item of a
    /// different phase and leaves that item as Current, so the next RunPhase call picks it up as
    /// its start. If Current is not a phase, it yields nothing and does not advance.
    /// </summary>
    protected IEnumerator RunPhase(IEnumerator sequence)
    {
      ISequencePhase phaseStart = sequence.Current as ISequencePhase;
      if (phaseStart != null)
      {
        while (sequence.MoveNext())
        {
          ISequencePhase currentPhase = sequence.Current as ISequencePhase;
          if (currentPhase != phaseStart)
            yield break;
          else
            yield return sequence.Current;
        }
      }
    }

    /// <summary>
    /// If Current is already interactive, it is yielded once without advancing. Otherwise the
    /// sequence advances, yielding null for each non-interactive item, which is one frame each when
    /// run as a coroutine. It then yields the first interactive phase and stops with it left as
    /// Current. If the sequence runs out, nothing further is yielded.
    /// </summary>
    protected IEnumerator FindNextBlocker(IEnumerator sequence)
    {
      ISequencePhase phase = sequence.Current as ISequencePhase;
      if (phase != null && phase.ActivityLevel == ActivityLevel.Interactive)
      {
        yield return phase;
      }
      else
      {
        while (sequence.MoveNext())
        {
          phase = sequence.Current as ISequencePhase;
          if (phase != null && phase.ActivityLevel == ActivityLevel.Interactive)
          {
            yield return phase;
            yield break;
          }
          else
            yield return null;
        }
      }
    }

    /// <summary>
    /// Clearing the list afterwards makes repeated calls do nothing.
    /// </summary>
    protected void HandleSplashScreenRemovals()
    {
      if (splashScreenRemovals == null)
        return;
      HandleRemovals(splashScreenRemovals);
      splashScreenRemovals.Clear();
    }

    public bool Done
    {
      get
      {
        return this._done;
      }
    }

    protected void HandleInitSequenceRemovals()
    {
      // Each stored group is enumerated here, not when it was added, so its contents at this
      // moment are what gets destroyed. The list is then cleared so the groups are not processed
      // again.
      using (IEnumerator<GameObject> enumerator = Enumerable.SelectMany<IEnumerable<GameObject>, GameObject>(this._initSceneRemovals, l => l).GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          GameObject current = enumerator.Current;
          UnityEngine.Object.DestroyObject(current);
        }
      }
      this._initSceneRemovals.Clear();
    }

    public void AddRemovals(IEnumerable<GameObject> removals)
    {
      this._initSceneRemovals.Add(removals);
    }

    /// <summary>
    /// Skipping is offered only when the build matches the last recorded session, not on first run
    /// or after an update.
    /// </summary>
    public virtual bool SkipEnabled
    {
      get
      {
        return this.SessionType == SessionType.Normal;
      }
    }

    private void HandleRemovals(IEnumerable<GameObject> removals)
    {
      // Unity's overloaded == also treats destroyed objects as null, so this filter skips objects
      // that are already gone.
      using (IEnumerator<GameObject> enumerator = removals.Where<GameObject>(go => go != null).GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          GameObject current = enumerator.Current;
          UnityEngine.Object.DestroyObject(current);
        }
      }
    }

    public SessionType SessionType
    {
      get
      {
        return this.sessionType;
      }
    }

    public string Name
    {
      get
      {
        return this.name;
      }
    }

    /// <summary>
    /// Updates both the working value returned by OpeningScene and the read-only inspector field,
    /// so the chosen scene shows in the editor.
    /// </summary>
    public void SetOpeningScene(string sceneName)
    {
      this._openingScene = sceneName;
      this.actualOpeningScene = sceneName;
    }

    protected virtual IEnumerator Init()
    {
      yield break;
    }

    private void LogBuildStamp(DataElement buildStamp)
    {
    }

    /// <summary>
    /// Any missing piece gives FirstOnDevice: no stored last version, no buildId in it, no build
    /// stamp configuration, or no buildId in the stamp. Otherwise equal ids give Normal and
    /// different ids give Update; a stored "41" against a stamp "42" yields Update.
    /// </summary>
    private void HandleLastVersion()
    {
      DataElement lastVersion;
      bool hasLastVersion = PlayerPrefs.GetValue(PlayerPrefsKeys.LastSessionVersion, out lastVersion);
      if (!hasLastVersion)
      {
        this.sessionType = SessionType.FirstOnDevice;
      }
      else
      {
        DataPrimitve lastBuildIdElement = lastVersion["buildId"] as DataPrimitve;
        if (lastBuildIdElement == null)
        {
          this.sessionType = SessionType.FirstOnDevice;
        }
        else
        {
          string lastBuildId = (string) lastBuildIdElement;
          DataElement buildStamp = GameApplication.ReadFrameworkConfiguration(Configurations.BuildStamp);
          if (buildStamp.IsNull)
          {
            Logger.LogWarning(LoggerModules.InitSequence, string.Format("unable to find configuration {0}, which serves as the build stamp - if this is an official build, it's a problem, if it's an editor run, it's not a problem", Configurations.BuildStamp));
            this.sessionType = SessionType.FirstOnDevice;
          }
          else
          {
            this.LogBuildStamp(buildStamp);
            DataPrimitve buildIdElement = buildStamp["buildId"] as DataPrimitve;
            if (buildIdElement == null)
            {
              Logger.LogError(LoggerModules.InitSequence, "value buildId not present in configuration!");
              this.sessionType = SessionType.FirstOnDevice;
            }
            else
            {
              string buildId = (string) buildIdElement;
              if (buildId == lastBuildId)
                this.sessionType = SessionType.Normal;
              else
                this.sessionType = SessionType.Update;
            }
          }
        }
      }
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this initializer alive when LoadSceneAsync replaces the current
    /// scene. The Init coroutine, empty here, runs on it.
    /// </summary>
    protected virtual void Start()
    {
      UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
      this.StartCoroutine(this.Init());
    }

    private void LogDevice()
    {
    }

    /// <summary>
    /// iOS returns without changing anything; every other platform is set to full texture
    /// resolution.
    /// </summary>
    public void SetQuality()
    {
      if (Application.platform == RuntimePlatform.IPhonePlayer)
        return;
      if (Application.platform == RuntimePlatform.Android)
      {
        DebugLoadingView.SetText(string.Format("android device, setting texture level to {0}", 0));
        QualitySettings.masterTextureLimit = 0;
      }
      else
      {
        DebugLoadingView.SetText(string.Format("setting texture level to {0}", 0));
        QualitySettings.masterTextureLimit = 0;
      }
    }

    /// <summary>
    /// Runs before Start, so SessionType and SkipEnabled are already valid when Init begins and
    /// when other objects read GameApplication.GameInitializer.
    /// </summary>
    protected virtual void Awake()
    {
      this.LogDevice();
      this.HandleLastVersion();
      this._openingScene = this.openingScene;
      GameApplication.GameInitializer = this;
    }

    /// <summary>
    /// Loads initSequenceScene with activation held back and waits until progress reaches
    /// additiveWatermark. It then allows activation and waits for it to finish, removes the splash
    /// objects, and waits cooldownFrames frames; with the default of 10, that is ten frames.
    /// </summary>
    protected IEnumerator LoadAndActivateInitSequenceScene()
    {
      UnityEngine.Application.backgroundLoadingPriority = this.backgroundLoadingPriority;
      DebugLoadingView.SetText("load init sequence scene");
      AsyncOperation additiveLoadOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(this.initSequenceScene);
      additiveLoadOperation.allowSceneActivation = false;
      // Polls once per frame.
      while (additiveLoadOperation.progress < this.additiveWatermark)
        yield return null;
      DebugLoadingView.SetText("reached watermark");
      additiveLoadOperation.allowSceneActivation = true;
      // Yielding the operation resumes only after activation completes, so the splash objects are
      // removed once the new scene is active.
      yield return additiveLoadOperation;
      DebugLoadingView.SetText("reached activated");
      this.HandleSplashScreenRemovals();
      DebugLoadingView.SetText("removed old splash");
      for (int frames = 0; frames < this.cooldownFrames; ++frames)
        yield return null;
      DebugLoadingView.SetText("finish cooldownFrames");
    }
  }

}
