/*
 * Holds an answer's data and, on click, hands that data to every SelectEvent subscriber;
 * subclasses override SetData to fill in visuals.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class AnswerBaseView : GameView, IGenericListData<AnswerBaseData>
    {
        /// <summary>
        /// Starts as an empty delegate, so OnClick can invoke it with no subscribers.
        /// </summary>
        private Action<AnswerBaseData> _callback = (s) => { };

        public event Action<AnswerBaseData> SelectEvent
        {
            add { _callback += value; }
            remove { _callback -= value; }
        }

        public AnswerBaseData data;

        public virtual void SetData(AnswerBaseData data)
        {
            this.data = data;
        }

        public virtual void Disable()
        {
            // Any exception, such as having no Button on the object, is swallowed.
            try
            {
                GetComponent<Button>().interactable = false;
            }
            catch (Exception)
            {

            }
        }

        public virtual void ShowTutorialHand()
        {
            GetComponentInChildren<TutorialHand>().Show();
        }

        public void OnClick()
        {
            _callback(data);
        }
    }
}
