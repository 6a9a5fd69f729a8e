#if LOG_ERROR
#define LOG_WARNING
#endif

using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TabTale.CityGirl {
    public class ConversationController : GameView {
        [Serializable]
        public struct ConversationViewById {
            public ConversationView view;
            public string id;
        }

        private Dictionary<string, ConversationView> _conversationViewsDict = new Dictionary<string, ConversationView>();

        public List<ConversationViewById> originalViews;
        public List<NpcAvatarZone> npcsList;
        private int _currentLineIndex = -1;
        private List<ConversationItemData> _lines;
        private List<AnswerBaseData> _endAnswersList;
        private string _convId;
        private bool _pendingCost;
        private ConversationView _currentConversationView;
        private ConversationView _prevConversationView;
        private string _defaultNpc;
        private string _convResult;
        private AnswerBaseData _lastAnswer;

        private Action<string> _conversationResultEvent = delegate (string s) { };

        private Action<string> _conversationCompleteEvent = delegate (string s) { };
        public event Action<string> OnConversationResultEvent {
            add { _conversationResultEvent += value; }
            remove { _conversationResultEvent -= value; }
        }
        public event Action<string> OnConversationCompleteEvent {
            add { _conversationCompleteEvent += value; }
            remove { _conversationCompleteEvent -= value; }
        }

        private Action<string> _conversationAnswerEvent = delegate (string s) { };
        public event Action<String> ConversationAnswerEvent
        {
            add { _conversationAnswerEvent += value; }
            remove { _conversationAnswerEvent -= value; }
        }

        private Action _expandEvent = delegate { };
        public event Action ExpandEvent {
            add { _expandEvent += value; }
            remove { _expandEvent -= value; }
        }

#region Injected

        [Inject]
        public PlayerStateModel playerStateModel {
            get;
            set;
        }

        [Inject]
        public TutorialStateModel tutorialStateModel {
            get;
            set;
        }

        [Inject]
        public NpcConfigModel npcConfigModel {
            get;
            set;
        }

        [Inject]
        public PurchaseRequestSignal purchaseRequestSignal {
            get;
            set;
        }

        [Inject]
        public PurchaseResponseSignal purchaseResponseSignal {
            get;
            set;
        }

        [Inject]
        public CreateRewardRequestSignal createRewardRequestSignal {
            get;
            set;
        }

        [Inject]
        public ConversatinoCostUpdateSignal conversatinoCostUpdateSignal {
            get;
            set;
        }

        [Inject]
        public SfxChannel SfxChannel
        {
            get;
            set;
        }

        [Inject]
        public GlobalSounds globalSounds
        {
            get;
            set;
        }

        [Inject]
        public ConversationRewardSignal conversationRewardSignal
        {
            get;
            set;
        }

        [Inject]
        public AnalyticsUISignal analyticsUISignal
        {
            get;
            set;
        }
#endregion

        public ConversationView CurrentConversationView {
            get { return _currentConversationView; }
        }

        protected override void OnRegister() {
            base.OnRegister();
            if (originalViews != null) {
                originalViews.ForEach(delegate(ConversationViewById viewById) {
                    AddConversationView(viewById.id, viewById.view);
                });
            }
        }

        public void SetNPCs(ConversationConfigData conv) {
            SetNPCs(conv.GetOrderedNpcIds());
        }

        public void SetNPCs(List<string> npcsIds) {
            int i = 0;
            for (; i < npcsIds.Count; i++) {
                if (i >= npcsList.Count) break;
                npcsList[i].SetNpc(npcsIds[i]);
            }

            for (; i < npcsList.Count; i++) {
                npcsList[i].RemoveAvatar();
            }
        }

        public void AddConversationView(string avatarId, ConversationView view, string title = "") {
            if (string.IsNullOrEmpty(title)) {
                if (avatarId == "Player") {
                    title = playerStateModel.GetName();
                }
                else {
                    if (string.IsNullOrEmpty(_defaultNpc)) {
                        _defaultNpc = avatarId;
                    }

                    NpcConfigData npcConfig = npcConfigModel.GetConfig(avatarId, false);
                    if (npcConfig != null) {
                        title = npcConfig.name;
                    }
                }
            }

            view.SetTitle(title);
            _conversationViewsDict[avatarId] = view;
        }

        public void DoConversation(ConversationConfigData conversation, bool expand = false) {
            DoConversation(conversation, null, expand);
        }

        public void DoConversation(ConversationConfigData conversation, List<AnswerBaseData> endAnswers, bool expand = false) {
            _convId = conversation.id;
            _endAnswersList = endAnswers;
            _lines = conversation.lines.OrderBy(line => line.index).ToList();
            if (_currentConversationView != null) {
                _currentConversationView.layoutView.WithdrawCompleteEvent -= OnAnswerWithdrawComplete;
            }
            _currentLineIndex = 0;
            _prevConversationView = null;
            _currentConversationView = null;

            if (!expand) {
                expand = conversation.autoExpand;
            }

            MoveToLine(_currentLineIndex, expand);
        }

        public void MoveCamaraToConversation(bool anim = true) {
            if (_lines.IsNullOrEmpty()) return;
            if (_currentLineIndex >= _lines.Count) return;
            var line = _lines[_currentLineIndex];
            if (line == null) return;
            var focusedView = _conversationViewsDict[line.character];
            if (focusedView == null) return;

            if (anim) {
                focusedView.layoutView.MoveCamara(null);    
            }
            else {
                focusedView.layoutView.MoveCamaraNoAnim();
            }
        }

        private void MoveToLine(int line, bool expand = true) {
            var data = _lines[line];
            if (!_conversationViewsDict.ContainsKey(data.character)) {
                if (string.IsNullOrEmpty(_defaultNpc)) {
                    Logger.LogError("WorkConversationController", "MoveToNextMessage cannot find Conversation for " + data.character);
                    return;
                }

                data.character = _defaultNpc;
            }

            _prevConversationView = _currentConversationView;
            _currentConversationView = _conversationViewsDict[data.character];
            RemoveAllEvents();
            ConversationData conversationData = new ConversationData();
            conversationData.question.text = data.text.Replace("{PlayerName}", playerStateModel.GetName());

            if (line == _lines.Count - 1 && _endAnswersList != null) { //the last message, show the "end" answers
                conversationData.answers = _endAnswersList;
            } else {
                AddAnswersToConversationData(conversationData, data);    
            }

            _currentConversationView.AnswerSelectedEvent += OnAnswerSelected;
            _currentConversationView.SetData(conversationData);
            _currentConversationView.ExpandEvent += HandleExpandEvent;
            if (!expand) {
                if(_prevConversationView != null) { 
                    _prevConversationView.Hide();
                }
                _currentConversationView.Collapse();
            } else if (_currentConversationView == _prevConversationView || _prevConversationView == null) {
                _currentConversationView.Expand();
            } else {
                _prevConversationView.layoutView.WithdrawCompleteEvent += OnWithdrawComplete;
                _prevConversationView.Hide();
            }
        }

        private void OnWithdrawComplete() {
            _prevConversationView.layoutView.WithdrawCompleteEvent -= OnWithdrawComplete;
            _currentConversationView.Expand();
        }

        private void AddAnswersToConversationData(ConversationData viewData, ConversationItemData data) {
            var buttons = data.Buttons();
            if(buttons.IsNullOrEmpty()) {    //add a default BTN
                viewData.answers.Add(new AnswerTextData("1", "Ok", "JumpToLine", string.Empty ));         
            } else {
                buttons.ForEach(delegate (ConversationButtonData button) {
                    var text = button.text.Replace("{PlayerName}", playerStateModel.GetName());
                    AnswerBaseData answerData;
                    if (button.cost.IsValid()) {
                        answerData = new AnswerCostAndRewardData(button.result, text, button.cost, button.type, null);
                        answerData.value = button.value;
                    } else {
                        answerData = new AnswerTextData(button.result, button.value, text, button.type, button.pathToImage);
                    }

                    answerData.rewardId = button.rewardId;
                    viewData.answers.Add(answerData);
                });
            }
        }

        private void HandleExpandEvent() {
            _currentConversationView.CollapsedClickEvent -= HandleExpandEvent;
            _expandEvent();
        }

        private void OnAnswerSelected(AnswerBaseData answer) {
            var cost = answer as AnswerCostAndRewardData;
            if (cost != null) {
                _pendingCost = true;
                _lastAnswer = answer;
                purchaseResponseSignal.AddOnce(OnAnswerPurchaseResponse);
                purchaseRequestSignal.Dispatch(new List<CostData> { cost.cost }, "ConversationAnswer");
            } else {
                DoAnswerSelected(answer);
            }
        }

        private void DoAnswerSelected(AnswerBaseData answer) {
            if (_pendingCost) {
                conversatinoCostUpdateSignal.Dispatch(_convId);
                _pendingCost = false;
            }

            if (!string.IsNullOrEmpty(answer.rewardId)) {
                tutorialStateModel.AddToAccumulatedReward(_convId, answer.rewardId);
                createRewardRequestSignal.Dispatch(answer.rewardId, _currentConversationView.transform.position, false);
                conversationRewardSignal.Dispatch(answer.rewardId);
                SfxChannel.Play(globalSounds.rewardSound);
            }

            if (tutorialStateModel.IsTutorialActiveInCurrentScene) {
                AnswerTextData textData = answer as AnswerTextData;
                if (textData != null) {
                    analyticsUISignal.Dispatch(new AnalyticsUIData(textData.text, "conversationAnswerButton", "Click"));    
                }
            }

            switch (answer.type) {
                case "Result":
                    ConversationComplete(answer.result);
                    break;
                case "JumpToLine":
                    if (!string.IsNullOrEmpty(answer.result)) {
                        _conversationAnswerEvent(answer.result);
                    }
                    int newLine = _lines.FindIndex(item => item.index == answer.value);
                    if (newLine != -1) {
                        _currentLineIndex = newLine;
                        MoveToLine(_currentLineIndex);
                    } else {
                        TryShowNextLine();
                    }
                    break;
                default :
                    TryShowNextLine();
                    break;
            }
        }

        private void OnAnswerPurchaseResponse(bool didPurchase) {
            if (didPurchase && _lastAnswer != null) {
                DoAnswerSelected(_lastAnswer);
                _lastAnswer = null;
            }
        }

        private void ConversationComplete(string result) {
            _convResult = result;
            _currentConversationView.layoutView.WithdrawCompleteEvent += OnAnswerWithdrawComplete;
            Hide(true);
            _conversationResultEvent (result);
        }

        private void OnAnswerWithdrawComplete() {
            _currentConversationView.layoutView.WithdrawCompleteEvent -= OnAnswerWithdrawComplete;
            _conversationCompleteEvent(_convResult);
        }

#region Hide

        public void Hide(bool hasAnimation) {
            foreach (var kvp in _conversationViewsDict) {
                kvp.Value.Hide();

                if (!hasAnimation) {
                    kvp.Value.HideMask();
                }
            }
        }

#endregion

        private void TryShowNextLine() {
            _currentLineIndex++;
            if (_currentLineIndex == _lines.Count) {
                ConversationComplete(string.Empty);
            } else {
                MoveToLine(_currentLineIndex);
            }
        }

        private void RemoveAllEvents() {
            foreach (var kvp in _conversationViewsDict) {
                kvp.Value.AnswerSelectedEvent -= OnAnswerSelected;
                kvp.Value.ExpandEvent -= HandleExpandEvent;
                kvp.Value.layoutView.WithdrawCompleteEvent -= OnAnswerWithdrawComplete;
                kvp.Value.layoutView.WithdrawCompleteEvent -= OnWithdrawComplete;
            }
        }

        protected override void OnDestroy() {
            RemoveAllEvents();
            base.OnDestroy();
        }
       
    }
}
