/*
 * Shows one side-mission task as a row. It builds the description text from config templates,
 * ticks the success and failed boxes, runs a countdown for delayed or timed tasks, and offers a
 * diamond-priced button to skip a delay. SetData stores the task and calls RefreshViews, which
 * caches the description and starts the timer; the timer events wired in AddListeners then rewrite
 * the title by appending to that cached description. OnButtonPressed subscribes to the purchase
 * response before dispatching the request, and OnPurchaseResult unsubscribes itself, then either
 * raises the reward event or dispatches a skip-delay signal and tells the mission state the timer
 * ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl{
    public class SideMissionTaskView : GameView, IGenericListData<TaskData> {
        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does not
        /// throw.
        /// </summary>
        public event Action<TaskData> TextClickedEvent = (t) => {};
        public event Action OnCollectRewardEvent = () => {};
        public event Action OnFailedEvent = () => {};
        public event Action OnButtonClickedEvent = () => {};

        public Text uiTitle;
        public Toggle uiSuccessCheckBox;
        public Toggle uiFailedCheckBox;
        public GameObject uiButtonPanel;
        public CostBoxView buttonCostBox;
        public Text buttonText;
        public CountDownView uiTimer;
        /// <summary>
        /// Cached so each timer tick appends to the bare description rather than to text that
        /// already holds an earlier countdown.
        /// </summary>
        private string _taskDescription;
        private TaskData _data;

        [Inject]
        public SceneConfigModel sceneConfigModel{ get; set; }
        [Inject]
        public NpcConfigModel npcConfigModel{ get; set; }
        [Inject]
        public TextConfigModel textConfigModel{ get; set; }
        [Inject]
        public ServerTimeService serverTime{ get; set; }
        [Inject]
        public MissionStateModel missionStateModel{ get; set; }
        [Inject]
        public PurchaseRequestSignal purchaseRequestSignal{ get; set; }
        [Inject]
        public PurchaseResponseSignal purchaseResponseSignal{ get; set; }
        [Inject]
        public TutorialStateModel tutorialStateModel{ get; set; }
        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel{ get; set; }
        [Inject]
        public SkipDelaySignal skipDelaySignal{ get; set; }

        /// <summary>
        /// Set in ToggleSkipDelayButton, then reused as the purchase price in OnButtonPressed and
        /// in the skip-delay data in OnPurchaseResult.
        /// </summary>
        private CostData _skipCost;

        protected override void AddListeners() {
            base.AddListeners();

            if (uiTimer != null){
                uiTimer.OnTextUpdatedEvent += HandleOnTimerTextUpdated;
                uiTimer.OnTimerEndEvent += HandleOnTimerEndEvent;
            }
        }

        protected override void RemoveListeners() {
            base.RemoveListeners();
            if (uiTimer != null){
                uiTimer.OnTextUpdatedEvent -= HandleOnTimerTextUpdated;
                uiTimer.OnTimerEndEvent -= HandleOnTimerEndEvent;
            }

            // Also drops a purchase subscription still waiting for a response, so a view torn down
            // mid-purchase is not called back.
            purchaseResponseSignal.RemoveListener(OnPurchaseResult);
        }

        public void SetData(TaskData data){
            _data = data;
            RefreshViews();
        }

        private void RefreshViews(){
            // Status is matched as an exact string, so a task whose status is neither "Success"
            // nor "Failed" leaves both boxes unticked.
            uiSuccessCheckBox.isOn = _data.status == "Success";
            uiFailedCheckBox.isOn = _data.status == "Failed";

            var config = _data.GetConfig();
            var taskType = config.type;
            _taskDescription = FormatTaskText(_data, config, taskType);
            uiTitle.text = _taskDescription;	
            // A canceled task keeps its text, but the title alpha drops to 0.4.
            if(_data.status == "Canceled")	
            {	
                var color = uiTitle.color;	
                color.a = 0.4f;	
                uiTitle.color = color;	
            }


            // A timer starts only when the task has a timeout and a timer widget is assigned;
            // statuses other than Delayed and InProgress start none.
            var dueDate = GetDueDate();
            if (!dueDate.IsNullOrEmpty() && uiTimer != null){
                switch (_data.status){ 
                    case "Delayed":
                        uiTimer.StartTimer(dueDate, null);
                        ToggleSkipDelayButton(dueDate);
                        break;
                    case "InProgress":
                        // InProgress tasks count down only when IsOnTimer holds, and the skip
                        // button stays hidden because only delays can be skipped.
                        if (_data.IsOnTimer())
                            uiTimer.StartTimer(dueDate, null);
                        if(uiButtonPanel != null)
                            uiButtonPanel.gameObject.SetActive(false);
                        break;    
                }
            }
        }

        private void ToggleSkipDelayButton(string dueDate) {
            if (uiButtonPanel != null){
                // The panel shows only for delayed tasks; otherwise it is hidden even when the
                // status is Delayed.
                if (_data.IsDelayed()){
                    uiButtonPanel.gameObject.SetActive(true);
                    var cost = missionStateModel.CalculateDelaySkipCost(dueDate);
                    // The tutorial mission id comes from general parameters, with a default; a
                    // task of that mission gets a skip cost of 0, so the skip is free.
                    var FTUEmissionId = generalParameterConfigModel.GetString("FTUE_MissionWithDelayId", "FTUE_Real_Mission1" );
                    if(_data.GetMisisonId() == FTUEmissionId)
                    {
                        cost = 0;
                    }
                    _skipCost = new CostData("Diamonds", cost);
                    buttonCostBox.SetData(_skipCost);

                    if (_data.IsRewardDelay()){
                        buttonText.text = "Now!";
                    }else{
                        buttonText.text = "Now";
                    }
                }else{
                    uiButtonPanel.gameObject.SetActive(false);
                }
            }
        }
            
        /// <summary>
        /// The purchase type tells the handler whether a task delay or a reward delay is being
        /// skipped.
        /// </summary>
        public void OnButtonPressed(){
            if (_data.IsDelayed()){
                var type = !_data.IsRewardDelay() ? "TaskSkipDelay" : "TaskSkipRewardDelay";
                OnButtonClickedEvent();
                // Subscribing before Dispatch means a response sent back during the dispatch call
                // is not missed.
                purchaseResponseSignal.AddListener(OnPurchaseResult);
                purchaseRequestSignal.Dispatch(new List<CostData>{_skipCost}, type);
            }
        }

        public void OnGotoScenePressed(){
            TextClickedEvent(_data);
        }

        private void OnPurchaseResult(bool success){
            // The listener removes itself first, so it acts as a one-shot and later purchases made
            // elsewhere do not reach this row.
            purchaseResponseSignal.RemoveListener(OnPurchaseResult);

            if (success){
                if (_data.IsRewardDelay()){
                    OnCollectRewardEvent();
                }else{
                    // Remaining minutes are truncated by the int cast, so 90.7 minutes becomes 90;
                    // the task id is the mission id, "_", and the task index.
                    var extraData = new SkipDelayExtraData(
                        (int)uiTimer.GetRemainingTime().TotalMinutes,
                        _data.GetConfig().type,
                        _data.GetMisisonId() + "_" + _data.index,
                        _skipCost);
                    skipDelaySignal.Dispatch(extraData);
                    missionStateModel.AvailabilityTimerEnded(_data);
                }
            }
        }

        private void HandleOnTimerTextUpdated(string timerText) {
            var format = GetCountdownTimerTextFormat();
            // With the format " (available in {0})" and timer text "05:00", the title becomes the
            // description followed by " (available in 05:00)".
            uiTitle.text = _taskDescription + string.Format(format, timerText);
        }

        private void HandleOnTimerEndEvent() {
            // Only InProgress tasks get "(Time's Up!)"; other statuses end with just a trailing
            // space.
            uiTitle.text = _taskDescription + " " + GetTimesUpText();
            if (uiButtonPanel != null)
                uiButtonPanel.gameObject.SetActive(false);
            // Only a delayed task reports to the mission state when its countdown runs out.
            if (_data.IsDelayed()){
                missionStateModel.AvailabilityTimerEnded(_data);
            }
        }

        private string GetDueDate(){
            return _data.GetTimeout();
        }

        private string GetCountdownTimerTextFormat()
        {
            if(_data.IsDelayed())
                return " (available in {0})";
            
            return " ({0} remaining)"; 
        }

        private string GetTimesUpText(){
            if (_data.status == "InProgress")
                return "(Time's Up!)";

            return string.Empty;
        }

        /// <summary>
        /// A non-empty text in the task's own config wins outright. Otherwise a template is chosen
        /// by task type, from the text config with a built-in default, and its placeholders are
        /// then filled in order.
        /// </summary>
        private string FormatTaskText(TaskData data, TaskConfigData config, string taskType)
        {
            var text = data.GetConfig().text;
            if(!text.IsNullOrEmpty())
                return text;
            // Job is checked in its own if; "Job" matches no branch of the chain below, so its
            // template survives.
            if (taskType == "Job")
            {
                text = textConfigModel.GetText("HudTaskText_Job", "{JobName} @{JobBuilding}");
                
            }
            if (taskType == "Meetup")
            {
                text = textConfigModel.GetText("HudTaskText_Meetup", "Talk to {NpcName} @{SceneName}");
            }
            else if (taskType == "Shopping Category")
            {
                text = textConfigModel.GetText("HudTaskText_Shopping_Category", "Buy {a}{Category}");
            }
            else if (taskType == "Shopping Quantity")
            {
                text = textConfigModel.GetText("HudTaskText_Shopping_Quantity", "Buy {x} outfit item{s}");
            }
            else if (taskType == "Shopping Shop")
            {
                text = textConfigModel.GetText("HudTaskText_Shopping_Shop", "Buy any item from the {ShopName} shop");
            }
            else if (taskType == "Shopping Style")
            {
                text = textConfigModel.GetText("HudTaskText_Shopping_Style", "Buy {a}outfit item with a minimum rating of {x}");
            }
            else if (taskType == "Shopping Tag")
            {
                text = textConfigModel.GetText("HudTaskText_Shopping_Tag", "Buy {a}{Tag} item to your closet.");
            }
            else if (taskType == "Makeup Category")
            {
                text = textConfigModel.GetText("HudTaskText_Makeup_Category", "Get {a}new {Category}");
            }
            else if (taskType == "Makeup CategoryAndTag")
            {
                text = textConfigModel.GetText("HudTaskText_Makeup_TagAndCategory", "Get {a}{Tag} {Category}");
            }
            else if (taskType == "Skill")
            {
                text = textConfigModel.GetText("HudTaskText_Skill", "Improve your {Skill} skill to level {x}");
            }
            else if (taskType == "Dressup")
            {
                text = textConfigModel.GetText("HudTaskText_Dressup", "Change your outfit");
            }
            else if (taskType == "Create Party")
            {
                text = textConfigModel.GetText("HudTaskText_Create_Party", "Create a party");
            }
            else if (taskType == "Host Party")
            {
                text = textConfigModel.GetText("HudTaskText_Host_Party", "Host a party");
            }
            else if (taskType == "Reward Delay")
            {
                // Reward Delay and Tutorial Step tasks use the config target as literal text, not
                // as a template.
                text = config.target;
            }
            else if (taskType == "Tutorial Step")
            {
                text = config.target;
            }

            if (taskType == "Job")
            {
                text = text.Replace("{JobName}", data.GetName());

                // {JobBuilding} is replaced only when the task has a HUD scene; otherwise the
                // placeholder stays in the text.
                if (!data.GetSceneForHud().IsNullOrEmpty())
                {
                    text = text.Replace("{JobBuilding}", sceneConfigModel.GetConfig(data.GetSceneForHud(), true).name);
                }
            }
            if(taskType == "Meetup")
            {
                var config2 = sceneConfigModel.GetConfig(data.meetup.GetConfig().buildingId, false);
                // When no scene config is found, the raw building id is shown in place of the
                // scene name.
                if(config2 == null)
                    text = text.Replace("{SceneName}", data.meetup.GetConfig().buildingId);
                else
                    text = text.Replace("{SceneName}", config2.name);
                text = text.Replace("{NpcName}", npcConfigModel.GetConfig(data.meetup.GetConfig().npcId, true).name);
            }

            text = text.Replace("{x}", config.value.ToString());

            // One target fills Skill, Category and ShopName, and only the placeholder that the
            // chosen template contains is affected.
            if (!config.target.IsNullOrEmpty())
            {
                text = text.Replace("{Skill}", config.target);
                text = text.Replace("{Category}", CategoryConfigData.ParseName(config.target));
                text = text.Replace("{ShopName}", config.target);
            }

            // Tags are lowercased; when no tags are set, {Tag} is removed entirely.
            var tagText = !config.tags.IsNullOrEmpty() ? config.tags.ToLower() : string.Empty;
            text = text.Replace("{Tag}", tagText);

            text = text.Replace("{Progress}", data.progress.ToString());

            // Plural suffix: a value of 3 gives "Buy 3 outfit items", while 1 or 0 gives "Buy 1
            // outfit item".
            text = text.Replace("{s}", config.value <= 1 ? string.Empty : "s");

            // The article is resolved last, so it sees the final word. In "Buy {a}dress", the code
            // skips the spaces after the first {a}, passes 'd' to ParseArticle, and replaces every
            // {a} with that result. An {a} at the very end of the text is left unreplaced.
            if (text.Contains("{a}")){
                var method = text.IndexOf("{a}");
                method += 3;
                while (method < text.Length && text[method] == ' '){
                    method++;
                }
                if (method < text.Length){
                    text = text.Replace("{a}", CategoryConfigData.ParseArticle(config.target, text[method]));
                }
            }
            
            return text;
        }
    }
}
