using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// A modal whose close can play a chosen animation of its Animator first.
    /// </summary>
    public class AnimatorModalView : AppModalView
    {
        /// <summary>
        /// Sets the trigger on the modal's Animator, then closes.
        /// </summary>
        public void Close(string trigger)
        {
            var animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger(trigger);
            }
            Close();
        }
    }
}
