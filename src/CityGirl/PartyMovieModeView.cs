/*
 * Drives a camera "movie" over the party scene. ShowMovie stores the avatar list and runs a
 * coroutine that raises the start event, pans left, then right, then onto the last avatar, and
 * finally raises the end event. A mask object is switched on for the whole sequence, blocking
 * input while the camera moves. MoveToPosition is a separate coroutine that pans to one point
 * under the same mask. Each camera step is awaited by polling IsAnimating once per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl {
    public class PartyMovieModeView : MonoBehaviour {
        public MoveCameraToPoint     moveCameraToPoint;
        public List<PartyAvatar>     avatars;
        public GameObject            movieModeMask;
        private GameObject           giftObj;
        /// <summary>
        /// Both events start with an empty handler, so they can be invoked without a null check
        /// even when nobody subscribed.
        /// </summary>
        public  event Action         PartyMovieModeStartEvent = () => {};
        public  event Action         PartyMovieModeEndEvent   = () => {};

        /*============================================================================*/
        // Public Methods

        public void ShowMovie(List<PartyAvatar> avatars) {
            this.avatars = avatars;
            StartCoroutine(StartMovieMode());
        }
        
        /*============================================================================*/
        // Private Methods
        
        private IEnumerator RunMovie() {
            yield return new WaitForSeconds(1);
            
            moveCameraToPoint.MoveToScreenLeft();
            
            while (moveCameraToPoint.IsAnimating) {
                yield return 0;
            }
            
            yield return new WaitForSeconds(1);
            
            moveCameraToPoint.MoveToScreenRight();
            
            while (moveCameraToPoint.IsAnimating) {
                yield return 0;
            }
            
            // The avatar list must not be empty; its last element's placeholder is the final
            // camera target.
            moveCameraToPoint.MoveCameraX(avatars[avatars.Count-1].placeHolder.position);
            
            while (moveCameraToPoint.IsAnimating) {
                yield return 0;
            }
        }
        
        private IEnumerator StartMovieMode() {
            ShowEventBlockerMask();
            
            PartyMovieModeStartEvent();
            
            // Yielding the nested coroutine keeps the mask up and holds back the end event until
            // the whole pan sequence has finished.
            yield return StartCoroutine(RunMovie());
            
            HideEventBlockerMask();
            
            PartyMovieModeEndEvent();
        }

        public void ShowEventBlockerMask() {
            movieModeMask.SetActive(true);
        }
        
        public void HideEventBlockerMask() {
            movieModeMask.SetActive(false);
        }
        
        public IEnumerator MoveToPosition(Vector3 target, float delayAfterReachingPosition = 1) {
            ShowEventBlockerMask();
            
            var delta = moveCameraToPoint.MoveCameraX(target);
            
            while (moveCameraToPoint.IsAnimating) {
                yield return 0;
            }
            
            // A zero delta from MoveCameraX is treated as no movement. The wait then shrinks to
            // 0.1 second instead of the requested delay, which is 1 second by default.
            if (delta == 0) {
                delayAfterReachingPosition = 0.1f;
            }
            
            yield return new WaitForSeconds(delayAfterReachingPosition);
            
            HideEventBlockerMask();
        }

        private IEnumerator ShowPresent(Vector3 pos) {
            Debug.LogWarning("show present");
            
            yield return new WaitForSeconds(1);
        }
    }
}
