/*
 * Switches a card between a closed and an open child with animated expand and collapse. Expand
 * measures the open child's natural size, then resets the shared LayoutElement to the closed size
 * and tweens width and height up to the measured size. The fade groups fade in late and the action
 * button drops in with an elastic ease. Collapse tweens back to the closed size and swaps the
 * children when the height tween completes. _isExtended makes repeated Expand or Collapse calls
 * no-ops, and the card's z is -1 while it is open.
 */
using System.Collections.Generic;

namespace TabTale.CityGirl
{
    using UnityEngine;
    using UnityEngine.UI;
    
    public class MicroEventLayout : MonoBehaviour
    {
        public AnimationCurve openAnimCurve;
        
        [Header("References:")]
        public GameObject open;
        public GameObject closed;
        public List<CanvasGroup> fadeCanvasGroups;
        public RectTransform actionButtonTransform;
        
        [Header("Control:")]
        public float openAnimSec = 0.5f;
        
        private LayoutElement _openLayout;
        /// <summary>
        /// The open layout's preferred width, read in Awake, and reused as the target width on
        /// every expand.
        /// </summary>
        private float _layoutWidth;
        private bool _isExtended;
        
        private void Awake()
        {
            _openLayout = open.GetComponent<LayoutElement>();
            // Read before any tween changes preferredWidth.
            _layoutWidth = _openLayout.preferredWidth;
        }

        public void Expand()
        {
            if (_isExtended)
            {
                return;
            }
            _isExtended = true;
            DoExpandAnim();
        }

        private void DoExpandAnim()
        {
            closed.SetActive(false);
            open.SetActive(true);
            Vector3 pos = transform.position;
            // Stays at -1 while open; OnCollapseAnimComplete sets it back to 0.
            pos.z = -1;
            transform.position = pos;
            UpdateLayoutWidth(_layoutWidth);
            // A value of -1 leaves preferred height unset on the LayoutElement, so the height
            // follows the content during measurement.
            UpdateLayoutHeight(-1);
            // Forces the layout now, so that openRT.rect holds the full open size when it is read
            // below.
            Canvas.ForceUpdateCanvases();
            RectTransform openRT = open.transform as RectTransform;
            var closedRt = closed.GetComponent<RectTransform>();
            float expandTargetWidth = openRT.rect.width;
            float expandTargetHeight = openRT.rect.height;
            // The layout drops back to the closed size with the groups invisible before the tweens
            // start.
            UpdateAlpha(0);
            UpdateLayoutWidth(closedRt.rect.width);
            UpdateLayoutHeight(closedRt.rect.height);
            // The width and height tweens share the same duration and curve, so they finish
            // together.
            LeanTween.value(gameObject,UpdateLayoutWidth, closedRt.rect.width, expandTargetWidth, openAnimSec).setEase(openAnimCurve);
            LeanTween.value(gameObject,UpdateLayoutHeight, closedRt.rect.height, expandTargetHeight, openAnimSec).setEase(openAnimCurve);
            // The fade starts at 0.8 × openAnimSec and lasts 0.3 × openAnimSec; with 0.5 s it runs
            // from 0.4 s to 0.55 s.
            LeanTween.value(gameObject,UpdateAlpha,0,1,openAnimSec * 0.3f).setDelay(0.8f*openAnimSec);
            // The button animation starts halfway through the expand.
            LeanTween.delayedCall(gameObject, openAnimSec*0.5f, DoButtonOpenAnim);
        }
        
        private void DoButtonOpenAnim()
        {
            actionButtonTransform.gameObject.SetActive(true);
            // The tween target is the button's current anchored position, captured before the
            // button is raised by its own height on the next line. The button then drops back
            // elastically over 3 × openAnimSec, which is 1.5 s with the default 0.5.
            LeanTween.move(actionButtonTransform,actionButtonTransform.anchoredPosition,openAnimSec*3).setEase(LeanTweenType.easeOutElastic);
            actionButtonTransform.anchoredPosition = new Vector2(actionButtonTransform.anchoredPosition.x,actionButtonTransform.anchoredPosition.y + actionButtonTransform.rect.height*1);
        }
        
        private void UpdateLayoutWidth(float val)
        {
            _openLayout.preferredWidth = val;
        }
        
        private void UpdateLayoutHeight(float val)
        {
            _openLayout.preferredHeight = val;
        }
        
        private void UpdateAlpha(float val)
        {
            for (int i = 0; i < fadeCanvasGroups.Count; i++)
            {
                var cg = fadeCanvasGroups[i];
                cg.alpha = val;
            }
        }

        /// <summary>
        /// With doAnim false, the children are swapped immediately with no tweens.
        /// </summary>
        public void Collapse(bool doAnim)
        {
            if (!_isExtended)
            {
                return;
            }
            
            if (!doAnim)
            {
                OnCollapseAnimComplete();
                return;
            }
            
            RectTransform closedRT = closed.transform as RectTransform;
            RectTransform openRT = open.transform as RectTransform;
            LeanTween.value(gameObject,UpdateLayoutWidth, openRT.rect.width, closedRT.rect.width, openAnimSec).setEase(openAnimCurve);
            // The completion callback is on the height tween only; the width tween has the same
            // duration.
            LeanTween.value(gameObject,UpdateLayoutHeight, openRT.rect.height, closedRT.rect.height, openAnimSec).setEase(openAnimCurve).setOnComplete(OnCollapseAnimComplete);
            // The groups fade out over 0.3 × openAnimSec while the action button is hidden at
            // once.
            LeanTween.value(gameObject,UpdateAlpha, 1, 0, openAnimSec*0.3f);
            actionButtonTransform.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// The layout's preferred size stays at the closed size; the next expand measures the open
        /// size again.
        /// </summary>
        private void OnCollapseAnimComplete()
        {
            _isExtended = false;

            Vector3 pos = transform.position;
            pos.z = 0;
            transform.position = pos;
            closed.SetActive(true);
            open.SetActive(false);
        }

        /// <summary>
        /// True from Expand until a collapse completes, including during the collapse tweens.
        /// </summary>
        public bool IsExtended
        {
            get { return _isExtended; }
        }
    }
}
