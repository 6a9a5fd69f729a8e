/*
 * Shows the configured personal visit messages as selectable answers and passes the picked
 * message, and any scroll movement, to subscribers through two events. Show loads the
 * "VisitPersonalMessages" selection pool, subscribes to the answers list and fills it. Hide
 * unsubscribes and deactivates the object.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;


namespace TabTale.CityGirl
{
    public class VisitPersonalMessagesView : GameView
    {

        private SelectionPoolConfigData _personalMessagesPool;
        public AnswersListView answersList; 
        [Inject]
        public SelectionPoolConfigModel selectionPool { get; set; }

        private string _selectedMessage;
        private ScrollRect _scrollRect;
        /// <summary>
        /// Both delegates start as empty lambdas, so they can be invoked before anyone subscribes
        /// without a null check.
        /// </summary>
        private Action<string> _onMessageSelected = (s) =>{};
        private Action<Vector2> _scrollChanged = (v) =>{};


        /// <summary>
        /// These custom accessors route subscriptions to the private delegates above, which
        /// OnMessageSelected and OnScrollChanged invoke.
        /// </summary>
        public event Action<string> MessageSelectedEvent{
			add{_onMessageSelected += value;}
			remove{_onMessageSelected -= value;}
		}

        public event Action<Vector2> ScrollChangedEvent
        {
            add { _scrollChanged += value; }
            remove { _scrollChanged -= value; }
        }
            

        //////////////////////////////////////////////////////


        protected override void Start()
        {
            base.Start();

            _scrollRect = GetComponent<ScrollRect>();
            // Scroll changes are forwarded only if a ScrollRect sits on the same GameObject.
            // Otherwise ScrollChangedEvent never fires.
            if(_scrollRect != null)
            {
                _scrollRect.onValueChanged.AddListener(OnScrollChanged);
            }
        }

        private void OnScrollChanged(Vector2 scrollAmount)
        {
            _scrollChanged.Invoke(scrollAmount);
        }
            
        public void Show ()
        {
            gameObject.SetActive(true);

            _personalMessagesPool = selectionPool.GetConfig("VisitPersonalMessages", true);

            // Each Show should be matched by a Hide, or the handler is added twice. The items of
            // an earlier Show are cleared before they are added again.
            answersList.SelectEvent += OnMessageSelected;
            answersList.Reset();

            // Each pool item's data serves as both the shown text and the result, so subscribers
            // receive the message text itself. Every answer carries the fixed "JumpToLine" action.
            var answerBaseDataList = _personalMessagesPool.items.Select((item) => new AnswerTextData(item.data, item.data, "JumpToLine", "")).ToList();
            for (int i = 0; i < answerBaseDataList.Count; i++)
            {
                answersList.AddItem(answerBaseDataList[i]);
            }
        }

        public void Hide ()
        {
            answersList.SelectEvent -= OnMessageSelected;
            gameObject.SetActive(false);
        }

        private void OnMessageSelected(AnswerBaseData answer){
            // The selection is kept in _selectedMessage as well as passed straight to subscribers.
            _selectedMessage = answer.result;
            _onMessageSelected(_selectedMessage);
        }

    }
}
