/*
 * A one-shot task picker. Show fills the list and stores a callback. Selecting a task passes it to
 * that callback and then destroys the view, while a background press destroys the view without
 * calling anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TaskSelectionView : GameView
    {
        [Inject] public MissionStateModel missionStateModel { get; set; }
        [Inject] public BgDownSignal bgClickedSignal { get; set; }
        public TaskSelectionListView jobListView;

        private Action<TaskData> _onTaskSelected;

        protected override void AddListeners()
        {
            base.AddListeners();
            bgClickedSignal.AddListener(OnBgClicked);
            jobListView.OnTaskSelectedEvent += OnTaskSelected;
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            bgClickedSignal.RemoveListener(OnBgClicked);
            jobListView.OnTaskSelectedEvent -= OnTaskSelected;
        }

        public void Show(List<TaskData> tasks, Action<TaskData> onTaskSelected)
        {
            // Calling Show again replaces both the stored callback and the listed tasks.
            _onTaskSelected = onTaskSelected;
            jobListView.SetItems(tasks);
        }

        private void OnTaskSelected(TaskData obj)
        {
            if (_onTaskSelected != null)
            {
                _onTaskSelected(obj);
            }

            Hide();
        }

        private void OnBgClicked(bool isDrag)
        {
            Hide();
        }

        public void Hide()
        {
            Destroy(gameObject);
        }

        protected override void OnDestroy()
        {
            // The stored callback is cleared on destroy, whichever path destroyed the view.
            _onTaskSelected = null;
            base.OnDestroy();
        }
    }
}
