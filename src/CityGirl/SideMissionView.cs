/*
 * Shows one side mission as a card that is either collapsed (NPC and mission icons) or expanded
 * (title, tasks, timer, rewards and a collect or failed button). Clicks do not change its size
 * directly: they raise request events carrying the mission id, and an outside owner then calls
 * Expand or Collapse, which end by raising the matching complete event. Size changes are LeanTween
 * tweens on the openLayout preferred width and height, with _state set to Animating and _nextState
 * holding the target until the tween ends. Each view refresh re-reads the mission from the mission
 * state model by id, so SetData must run before any refresh. Collect and failed clicks also pan
 * the camera to the building of the current task.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TabTale.SceneManager;


namespace TabTale.CityGirl
{
    /// <summary>
    /// Implements identification and list data by mission id, so a list owner can find the card for
    /// a given mission string.
    /// </summary>
    public class SideMissionView : GameView, IIdentifiable<string>, IGenericListData<MissionData>
    {
        [Header("UI")]
        public Text uiMissionTitle;
        public Image uiMissionIcon;
        public Image uiNPCOuterIcon;
        public Image uiNPCIcon;
        public Image extractButtonTriangle;
        public GameObject titlePanel;
        public GameObject tasksPanel;
        public GameObject timePanel;
        public GameObject rewardPanel;
        public GameObject collectRewardButtonPanel;
        public LayoutElement openLayout;
        public RectTransform mainTransform;
        public GameObject successButton;
        public GameObject failedButton;
        public List<CanvasGroup> alphaCanvases;

        [Header("Components")]
        public SideMissionTaskList taskList;
        public CountDownView countDownView;
        public RewardBoxesListView rewardsList;
        public TutorialHand hand;

        [Header("Resources")]
        public AudioClip collectSound;

        [Header("Parameters")]
        public Color missionCompleteColor;
        public float animTime = 0.5f;
        public AnimationCurve openAnimCurve;
        public AnimationCurve closeAnimCurve;
        /// <summary>
        /// Ease curve for the height shrink in StartLeanTweenRemoveCollapseAnimation; the name is
        /// used as spelled throughout.
        /// </summary>
        public AnimationCurve removeAnimatinoCurve;
        /// <summary>
        /// Target preferred width of openLayout when expanded; the collapsed width is not
        /// configured here but measured when an animated expand starts.
        /// </summary>
        public float expandedWidth = 800f;
        /// <summary>
        /// Animating is only a transitional state; while in it, _nextState records whether
        /// Collapsed or Expanded will be applied when the tween ends.
        /// </summary>
        public enum State { Collapsed, Expanded, Animating }

        /// <summary>
        /// Only StartExpandAnimation writes these two values; both collapse paths read them back to
        /// return the card to its pre-expand size.
        /// </summary>
        private float _collapsedWidth;
        private float _closedHeight;
        /// <summary>
        /// Set by SetNew and read when the open animation finishes, so a newly added mission asks
        /// to be expanded once it has appeared.
        /// </summary>
        private bool _expandWhenAdded = false;

        private State _state;
        private State _nextState;
        private MissionData _data;

        /// <summary>
        /// Each event starts with an empty delegate, so invoking it needs no null check even when
        /// nobody has subscribed.
        /// </summary>
        private System.Action<string> _requestExpandEvent = delegate (string s){};
        private System.Action<string> _requestCollapseEvent = delegate (string s){};

        private System.Action<string> _expandCompleteEvent = delegate (string s){};
        private System.Action<string> _collapseCompleteEvent = delegate (string s){};

        private System.Action<string, Vector3> _collectRewardClickEvent = delegate (string s, Vector3 v){};
        private System.Action<string> _failedClickEvent = delegate (string s){};
        private System.Action<string> _removeAnimationCompleteEvent = delegate (string s){};

        public SideMissionView()
        {
        }

        public event System.Action<string> RequestExpandEvent
        {
            // Synchronized add and remove accessors serialize subscription changes on this
            // instance.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _requestExpandEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _requestExpandEvent -= value; }
        }

        public event System.Action<string> RequestCollapseEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _requestCollapseEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _requestCollapseEvent -= value; }
        }

        public event System.Action<string> ExpandCompleteEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _expandCompleteEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _expandCompleteEvent -= value; }
        }

        public event System.Action<string> CollapseCompleteEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _collapseCompleteEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _collapseCompleteEvent -= value; }
        }

        public event System.Action<string, Vector3> CollectRewardClickEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _collectRewardClickEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _collectRewardClickEvent -= value; }
        }

        public event System.Action<string> FailedClickEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _failedClickEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _failedClickEvent -= value; }
        }

        public event System.Action<string> RemoveAnimationCompleteEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _removeAnimationCompleteEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _removeAnimationCompleteEvent -= value; }
        }

        [Inject]
        public RewardConfigModel rewardConfigModel { get; set; }

        [Inject]
        public MissionStateModel missionStateModel { get; set; }

        [Inject]
        public SceneConfigModel sceneConfigModel { get; set; }

        [Inject]
        public TabTale.SceneManager.ISceneManager ISceneManager { get; set; }
        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        [Inject]
        public SfxChannel sfxChannel { get; set; }

        [Inject]
        public GlobalSounds globalSounds { get; set; }

        [Inject]
        public ShowCallToActionSignal showCallToActionSignal { get; set; }

        public bool DontAllowInnerCollapse { get; set; }

        /// <summary>
        /// Start always resets the state to Collapsed; the call to action is shown only if SetData
        /// already ran, because it needs the mission id.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            _state = State.Collapsed;
            if (this._data != null)
            {
                ShowCallToAction();
            }
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            taskList.ButtonClickedEvent += MoveCameraToTaskBuilding;
            taskList.OnCollectRewardEvent += OnCollectButtonClicked;
            taskList.OnFailedEvent += OnFailedButtonClicked;
            taskList.TextClickedEvent += HandleTextClickedEvent;
        }

        /// <summary>
        /// Asks the model for a call-to-action scene for this mission and dispatches the signal
        /// only when the name is non-empty.
        /// </summary>
        public void ShowCallToAction()
        {
            string sceneName = missionStateModel.GetCallToActionSceneForMission(_data.id);
            if (!string.IsNullOrEmpty(sceneName)) 
            {
                showCallToActionSignal.Dispatch(sceneName);
            }
        }

	    /// <summary>
	    /// Marks the task as opened in the model and then switches to its call-to-action scene, but
	    /// only when that scene name (queried without the flag) is non-empty.
	    /// </summary>
	    private void DebugSwitchScene(TaskData data)
	    {
	        if (!(data.GetCallToActionScene(false)).IsNullOrEmpty())
	        {
                missionStateModel.OpenTaskInScene(data);
                ISceneManager.SwitchScene(data.GetCallToActionScene(false));	            
	        }
	    }

        /// <summary>
        /// Clicking a task's text is handled exactly like clicking the card's own toggle, so it can
        /// expand, collapse, collect or report failure depending on state and stage.
        /// </summary>
        private void HandleTextClickedEvent(TaskData data)
        {
            OnClickCollapseExpand();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            taskList.ButtonClickedEvent -= MoveCameraToTaskBuilding;
            taskList.OnCollectRewardEvent -= OnCollectButtonClicked;
            taskList.OnFailedEvent -= OnFailedButtonClicked;
            taskList.TextClickedEvent -= this.HandleTextClickedEvent;
        }

        /// <summary>
        /// Expanding is allowed only from Collapsed; from Expanded or Animating it logs a warning
        /// and does nothing. Forcing a canvas update first makes the sizes measured by
        /// StartExpandAnimation reflect the current layout.
        /// </summary>
        public void Expand (bool animate = false)
        {
            if (_state != State.Collapsed)
            {
                DebugLoadingView.SetWarning("SideMissionView: calling expand but state is " + _state);
                return;
            }
            DebugLoadingView.SetText("will expand");
            Canvas.ForceUpdateCanvases();
            if (animate)
            {
                StartExpandAnimation();
                // The camera pans only on an animated expand, and not while a tutorial is running
                // in the current scene.
                if (!tutorialStateModel.IsTutorialActiveInCurrentScene)
                {
                    MoveCameraToTaskBuilding();
                }
            }
            else
            {
                ExpandImmediate();
            }
        }

        public void Collapse (bool animate = false)
        {
            // The tutorial hand is hidden even when the collapse itself is skipped, because both
            // collapse paths return early unless the state is Expanded.
            HideTutorialHand();
            if (animate)
            {
                StartCollapseAnimation();
            }
            else
            {
                CollapseImmediate();
            }
        }

        /// <summary>
        /// Cancels running tweens, pins the height to 125 and disables the VerticalLayoutGroup so
        /// the children cannot push the height back up, then shrinks the height from 125 to 0 over
        /// 0.5 seconds. OnRemoveAnimationComplete does not apply _nextState, so the card stays
        /// Animating afterwards.
        /// </summary>
        public void StartLeanTweenRemoveCollapseAnimation()
        {
            LeanTween.cancel(gameObject);
            _nextState = State.Collapsed;
            _state = State.Animating;
            const float height = 125f;
            UpdateLayoutHeight(height);
            this.GetComponent<VerticalLayoutGroup>().enabled = false;
            Canvas.ForceUpdateCanvases();
            LeanTween.value(gameObject, UpdateLayoutHeight, height, 0f, 0.5f).setEase(removeAnimatinoCurve).setOnComplete(OnRemoveAnimationComplete);

        }

        /// <summary>
        /// Drives the Animator "open" trigger; SetData schedules this half a second after the data
        /// is assigned.
        /// </summary>
        public void StartOpenAnimation()
        {
            GetComponent<Animator>().SetTrigger("open");
        }

	    public void StartRemoveAnimation()
        {
            GetComponent<Animator>().SetTrigger("close");
        }

        public void SetNew()
        {
            this._expandWhenAdded = true;
        }

        /// <summary>
        /// Raises a request instead of expanding directly, leaving the decision to whoever listens.
        /// </summary>
        public void OnOpenAnimationComplete()
        {
            if (_expandWhenAdded)
            {
                _requestExpandEvent(GetId());
            }
        }

        public void OnRemoveAnimationComplete()
        {
            _removeAnimationCompleteEvent(GetId());
        }

        /// <summary>
        /// Runs only from Expanded. The height is first pinned to the measured rect height, because
        /// after an expand the preferred height is -1 (unset) and tweening from -1 would jump.
        /// Width and height shrink over the same animTime, but only the width tween carries the
        /// completion callback.
        /// </summary>
        void StartCollapseAnimation()
        {
            if (_state != State.Expanded)
            {
                return;
            }
            LeanTween.cancel(gameObject);
            _nextState = State.Collapsed;
            _state = State.Animating;
            float prefferedHeight = TransformExtensions.GetRectTransform(openLayout.transform).rect.height;
            UpdateLayoutHeight(prefferedHeight);
            Canvas.ForceUpdateCanvases();
            HideInnerViews();
            LeanTween.value (gameObject, UpdateLayoutWidth, openLayout.preferredWidth, _collapsedWidth, animTime).setEase(closeAnimCurve).setOnComplete(OnCollapseAnimationComplete);
            LeanTween.value(gameObject, UpdateLayoutHeight, prefferedHeight, _closedHeight, animTime).setEase(closeAnimCurve);
            ToggleTriangleMarker(false);
        }

        /// <summary>
        /// Measures the expanded height by building the expanded layout off-screen within one
        /// frame. Example: a card 300 wide and 120 high is set to width 800 with height -1 and
        /// filled with expanded content; after ForceUpdateCanvases it measures, say, 540. It is
        /// then restored to 300 by 120 with alpha 0, and tweens to 800 by 540.
        /// </summary>
        void StartExpandAnimation()
        {
            DebugLoadingView.SetText("start expand animation");
            LeanTween.cancel(gameObject);
            _nextState = State.Expanded;
            _state = State.Animating;

            _collapsedWidth = openLayout.preferredWidth;
            _closedHeight = TransformExtensions.GetRectTransform(openLayout.transform).rect.height;
            // Hidden before measuring, but UpdateViewsWithData(Expanded) re-enables the tasks and
            // rewards panels and possibly the timer, so the measured height includes them.
            HideInnerViews();
            UpdateLayoutWidth(expandedWidth);
            UpdateLayoutHeight(-1);
            UpdateViewsWithData(State.Expanded);
            Canvas.ForceUpdateCanvases();

            var futureExpandedHeight = TransformExtensions.GetRectTransform(openLayout.transform).rect.height;
            UpdateLayoutWidth (_collapsedWidth);
            UpdateLayoutHeight (_closedHeight);
            UpdateAlpha(0f);
            // The panels are hidden again so they do not show inside a card that is still small;
            // OnExpandAnimationComplete shows them.
            HideInnerViews();

            // Content fades in only after the full animTime, once the size tween has reached its
            // end.
            LeanTween.delayedCall(gameObject, animTime, FadeInContent);
            LeanTween.value (gameObject, UpdateLayoutWidth, _collapsedWidth, expandedWidth, animTime).setEase(openAnimCurve).setOnComplete(OnExpandAnimationComplete);
            LeanTween.value(gameObject, UpdateLayoutHeight, _closedHeight, futureExpandedHeight, animTime).setEase(openAnimCurve);
            ToggleTriangleMarker(true);
        }

        void HideInnerViews()
        {
            tasksPanel.SetActive(false);
            rewardPanel.SetActive(false);
            timePanel.SetActive(false);
        }

        void ShowInnerViews()
        {
            ShowtasksPanel();
            ShowRewardsPanel();
            UpdateTimerPanel();
        }

        /// <summary>
        /// On a LayoutElement, a negative preferred size means unset, so passing -1 hands sizing
        /// back to the layout system.
        /// </summary>
        void UpdateLayoutWidth(float val)
        {
            openLayout.preferredWidth = val;
        }

        void UpdateLayoutHeight(float val)
        {
            openLayout.preferredHeight = val;
        }

        void UpdateAlpha(float f)
        {
            // Every listed CanvasGroup gets the same alpha, so all of them fade together.
            alphaCanvases.ForEach (cg => cg.alpha = f);
        }

        void FadeInContent()
        {
            // Applies the pending state (Expanded here), then fades the content from 0 to 1 over
            // half of animTime.
            _state = _nextState;
            LeanTween.value(gameObject, UpdateAlpha, 0f, 1f, animTime / 2f).setEase(openAnimCurve);
        }

        void OnExpandAnimationComplete()
        {
            _state = _nextState;
            ShowInnerViews();
            // Releasing the fixed height lets the expanded card resize by itself when the task
            // list or other content changes later.
            UpdateLayoutHeight(-1);
            _expandCompleteEvent(GetId());
        }

        void OnCollapseAnimationComplete()
        {
            // Panels are hidden before the state changes and before listeners hear that the
            // collapse finished.
            HideInnerViews();
            _state = _nextState;
            _collapseCompleteEvent(GetId());
        }

        public bool IsCollapsed()
        {
            return _state == State.Collapsed;
        }

        /// <summary>
        /// Runs only from Expanded. It restores only the width captured at the last animated expand
        /// and leaves the preferred height as it is.
        /// </summary>
        void CollapseImmediate()
        {
            if (_state != State.Expanded)
            {
                return;
            }
            HideInnerViews();
            ToggleTriangleMarker(false);
            UpdateLayoutWidth(_collapsedWidth);
            _state = State.Collapsed;
            _collapseCompleteEvent(GetId());
        }

        void ToggleTriangleMarker(bool show)
        {
            // The triangle points up (0 degrees) when expanded and turns to 180 degrees when
            // collapsed, over 0.2 seconds.
            LeanTween.rotateZ(extractButtonTriangle.gameObject, show == false ? 180f : 0f, 0.2f);
        }

        /// <summary>
        /// Unlike the animated path, this fills the expanded content and sets the width without
        /// measuring height, fading or moving the camera.
        /// </summary>
        void ExpandImmediate()
        {
            if (_state != State.Collapsed)
            {
                return;
            }
            _state = State.Expanded;
            UpdateViewsWithData(State.Expanded);
            UpdateLayoutWidth(expandedWidth);
            ToggleTriangleMarker(true);
            _expandCompleteEvent(GetId());
        }

        /// <summary>
        /// Does nothing while Animating. When expanded, a Success stage triggers collection and a
        /// Failed stage reports failure in place of collapsing; any other stage collapses unless
        /// DontAllowInnerCollapse is set.
        /// </summary>
        public void OnClickCollapseExpand()
        {
            DebugLoadingView.SetText("SideMissionView: clicked on collapse/expand, state: " + _state);
            switch (_state)
            {
                case State.Collapsed:
                    OnClickExpand();
                    break;
                case State.Expanded:
                {
                    if (_data.stage == "Success")
                    {
                        OnCollectButtonClicked();
                    }
                    else if (_data.stage == "Failed")
                    {
                        OnFailedButtonClicked();
                    }
                    else if (!this.DontAllowInnerCollapse)
                    {
                        OnClickCollapse();
                    }
                }
                break;
            }
        }

        public bool IsAnimating()
        {
            return _state == State.Animating;
        }

        void MoveCameraToTaskBuilding()
        {
            // Chooses the in-progress active task with the lowest index and falls back to the
            // lowest-index delayed task; with neither there is no camera move.
            var currentTask = _data.GetActiveTasks().Where(task => task.IsInProgress()).OrderBy(task => task.index).ToList();
            if (currentTask.Count <= 0)
            {
                currentTask = _data.GetActiveTasks().Where(task => task.IsDelayed()).OrderBy(task => task.index).ToList();
            }
            if (currentTask.Count <= 0)
            {
                return;
            }
            var scene = currentTask.First().GetCallToActionScene(true);
            if (scene.IsNullOrEmpty())
            {
                return;
            }
            // Looks for a map structure whose id equals the scene name. If none is found and that
            // scene's config has a shop id, it uses the structure with id "Mall" instead.
            MapStructureView mapStructure = FindObjectsOfType<MapStructureView>().FirstOrDefault(x => x.id == scene);
            if (mapStructure == null && !sceneConfigModel.GetAllConfigs().FirstOrDefault(x => x.id == scene).shopId.IsNullOrEmpty())
            {
                mapStructure =
                    FindObjectsOfType<MapStructureView>().FirstOrDefault(x => x.id == "Mall");
            }
            if (mapStructure != null)
            {
                var moveTo = FindObjectOfType<MoveCameraToPoint>();
                if (moveTo != null)
                {
                    // Only the X movement method is called, with the structure's world position;
                    // nothing happens if no MoveCameraToPoint exists in the scene.
                    moveTo.MoveCameraX(mapStructure.transform.position, true);
                }
            }
        }

        void OnClickExpand()
        {
            sfxChannel.Play(globalSounds.tapSnd);
            _requestExpandEvent(GetId());
        }

        void OnClickCollapse()
        {
            sfxChannel.Play(globalSounds.tapSnd);
            _requestCollapseEvent(GetId());
        }

        /// <summary>
        /// Pans the camera, plays the collect sound and reports the mission id with the rewards
        /// list's world position. The tutorial hand is hidden last.
        /// </summary>
        public void OnCollectButtonClicked()
        {
            MoveCameraToTaskBuilding();
            sfxChannel.Play(collectSound);
            _collectRewardClickEvent(GetId(), rewardsList.transform.position);
            HideTutorialHand();
        }

        public void OnFailedButtonClicked()
        {
            MoveCameraToTaskBuilding();
            _failedClickEvent(GetId());
            HideTutorialHand();
        }

        /// <summary>
        /// The passed object is replaced at once, because UpdateViewsWithData calls RefreshData,
        /// which reloads the active mission with the same id from the model. The open animation is
        /// scheduled without a gameObject, so LeanTween.cancel(gameObject) does not cancel it.
        /// </summary>
        public void SetData(MissionData data)
        {
            this._data = data;
            UpdateViewsWithData(State.Collapsed);
            LeanTween.delayedCall(0.5f, StartOpenAnimation);
        }

        public string GetId()
        {
            return _data.id;
        }

        public bool Identify(string other)
        {
            return GetId() == other;
        }

        /// <summary>
        /// Searches the active missions by the current id; if none matches, _data becomes null.
        /// </summary>
        void RefreshData()
        {
            this._data = missionStateModel.GetState().activeMissions.FirstOrDefault(mission => mission.id == GetId());
        }

        public void UpdateViewsWithData()
        {
            UpdateViewsWithData(_state);
        }

        /// <summary>
        /// Stage handling runs in every state: Success tints the NPC ring and Failed shows the
        /// failed button even when collapsed. Collapsed then refreshes only the icons, Expanded
        /// refreshes every panel, and Animating gets no panel refresh.
        /// </summary>
        public void UpdateViewsWithData(State state)
        {
            RefreshData();
            if (_data.stage == "Success")
            {
                uiNPCOuterIcon.color = missionCompleteColor;
            }
            else if (_data.stage == "Failed")
            {
                UpdateCollectButton();
            }
            if (state == State.Collapsed)
            {
                UpdateIcons();
            }
            else if (state == State.Expanded)
            {
                UpdateTitle();
                UpdateTasksPanel();
                UpdateTimerPanel();
                UpdateRewardsPanel();
                UpdateCollectButton();
            }
        }

        /// <summary>
        /// Only Success and Failed are handled; for any other stage the button panel and buttons
        /// keep their current active state.
        /// </summary>
        void UpdateCollectButton()
        {
            switch (_data.stage)
            {
                case "Success":
                    collectRewardButtonPanel.SetActive(true);
                    successButton.SetActive(true);
                    failedButton.SetActive(false);
                    uiNPCOuterIcon.color = missionCompleteColor;

                    // Show tutorial hand
                    ShowTutorialHandIfActive();

                    break;

                case "Failed":
                    collectRewardButtonPanel.SetActive(true);
                    successButton.SetActive(false);
                    failedButton.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Each icon is loaded by resource path; SetIcon leaves the old sprite in place when
        /// loading fails.
        /// </summary>
        void UpdateIcons()
        {
            SetIcon(uiNPCIcon, _data.GetNpcThumbPath());
            SetIcon (uiMissionIcon, GetMissionIconPath());
        }

        string GetMissionIconPath () 
        {
            // The path is the fixed Missions/Icons folder plus the icon name from the mission
            // config.
            return "Missions/Icons/" + _data.GetConfig().icon;
        }

        /// <summary>
        /// A null path or a sprite that cannot be loaded only logs a warning, so the image keeps
        /// whatever sprite it had before.
        /// </summary>
        void SetIcon (Image iconImage, string resourcePath)
        {
            if (resourcePath == null)
            {
                Debug.LogWarning ("SetIcon, icon resource path is null");
                return;
            }
            Sprite sprite = GameApplication.Instance.AssetManager.GetResource<Sprite>(resourcePath);
            if (sprite == null) 
            {
                Debug.LogWarning ("SetIcon, sprite for icon is null at: " + resourcePath);
            }
            else 
            {
                iconImage.sprite = sprite;
            }
        }

        /// <summary>
        /// Maps each unlocked item type to a fixed icon under LevelUp/UnlockedIcons; types without
        /// a case return null.
        /// </summary>
        static string GetResourcePath(UnlockedItemData data)
        {
            string s = "LevelUp/UnlockedIcons/";
            switch (data.itemType)
            {
                case UnlockedItemData.UnlockedItemType.Building:
                    return s + "cityIcon";
                case UnlockedItemData.UnlockedItemType.Outfit:
                    return s + "shoeIcon";
                case UnlockedItemData.UnlockedItemType.Makeup:
                    return s + "makeupIcon";
                case UnlockedItemData.UnlockedItemType.Shop:
                    return s + "mallIcon";
                case UnlockedItemData.UnlockedItemType.Energy:
                    return s + "energyIcon";
                default:
                    return null;
            }
        }



        void UpdateRewardsPanel()
        {
            // The panel is activated before the reward lookup, so it stays visible and keeps its
            // previous items when the reward id is missing.
            ShowRewardsPanel();
            RewardConfigData rewardConfigData = rewardConfigModel.GetConfig(_data.GetConfig().rewardId, true);
            if (rewardConfigData == null)
            {
                Logger.LogError("SideMissionView", "UpdateRewardsPanel missing reward id:" + _data.GetConfig().rewardId + " for mission:" + _data.id + " in GLD");
                return;
            }
            rewardsList.SetItems(rewardConfigData.rewardItems);
        }

        void ShowRewardsPanel()
        {
            rewardPanel.SetActive(true);
        }


        void UpdateTimerPanel()
        {
            // A configured timeout of zero or less hides the timer. Otherwise the timer shows only
            // when the mission reports a non-empty stage timeout, which is passed on as the
            // countdown value.
            if (_data.GetConfig().timeout <= 0)
            {
                this.timePanel.SetActive(false);
                return;
            }

            string stageTimeout = _data.GetTimeout();
            if (!string.IsNullOrEmpty(stageTimeout))
            {
                timePanel.SetActive(true);
                countDownView.StartTimer(stageTimeout, null);
            }
            else
            {
                timePanel.SetActive(false);
            }
        }

        void UpdateTasksPanel()
        {
            ShowtasksPanel();
            // Tasks are sorted by index so they appear in config order no matter how the model
            // returns them.
            this.taskList.SetItems(_data.GetActiveTasks().OrderBy(task => task.index).ToList());
        }

        void ShowtasksPanel()
        {
            tasksPanel.SetActive(true);
        }

        void UpdateTitle()
        {
            uiMissionTitle.text = _data.GetConfig().title;
        }

        void ShowTutorialHandIfActive()
        {
            // Only on a Success stage during the first tutorial: earlier tweens on the hand are
            // cancelled so repeated refreshes do not queue several shows, then the hand appears
            // after one second.
            if (_data.stage == "Success" && tutorialStateModel.IsFirstTutorialActive)
            {
                LeanTween.cancel(hand.gameObject);
                LeanTween.delayedCall(hand.gameObject, 1f, () => { hand.Show(); });
            }
        }

        void HideTutorialHand()
        {
            // Cancelling the hand's tweens also drops any pending delayed show, so a hand that was
            // scheduled cannot appear after being hidden.
            if (tutorialStateModel.IsFirstTutorialActive)
            {
                LeanTween.cancel(hand.gameObject);
                hand.Hide();
            }
        }

    } // class
} // namespace
