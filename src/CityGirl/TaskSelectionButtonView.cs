/*
 * A list button that shows a task's name and, when clicked, raises OnTaskSelectedEvent with the
 * task last given to SetData.
 */
using System;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class TaskSelectionButtonView : GameView, IGenericListData<TaskData>
    {
        public event Action<TaskData> OnTaskSelectedEvent = (t) => { }; 
        public Text uiJobName;

        private TaskData _data;

        public void SetData(TaskData data)
        {
            _data = data;
            uiJobName.text = data.GetName();
        }

        public void OnClick()
        {
            OnTaskSelectedEvent(_data);
        }
    }
}
