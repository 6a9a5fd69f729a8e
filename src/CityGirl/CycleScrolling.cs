/*
 * Keeps a looping strip of screens under the camera. On each real camera move, it checks a
 * viewport corner against the midpoint of the strip. Once that corner passes the midpoint, the end
 * screen in the direction of travel is moved by the strip's full width to the other end, and the
 * list order is rotated to match. The list is assumed to span from screens[0].left to the last
 * screen's right edge.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class CycleScrolling : GameView
    {
        public List<Screen> screens;
        public CameraMovementData movementData;

        #region Signals

        [Inject]
        public CameraMoveSignal cameraMoveSignal { get; set; }

        #endregion

        #region Register

        protected override void OnRegister()
        {
            base.OnRegister();

            cameraMoveSignal.AddListener(HandlecameraTranslatedEvent);
        }

        protected override void OnUnRegister()
        {
            base.OnUnRegister();

            cameraMoveSignal.RemoveListener(HandlecameraTranslatedEvent);
        }

        #endregion
        
        /// <summary>
        /// Middle element by integer division, e.g. index 2 for both 4 and 5 screens. An empty list
        /// throws.
        /// </summary>
        private Screen GetCenterScreen()
        {
            var allScreens = screens.ToArray();
            return allScreens[allScreens.Length / 2];
        }

        private void HandlecameraTranslatedEvent(Vector3 prevPos, Vector3 currPos)
        {
            if (currPos == prevPos)
            {
                return;
            }

            var centerScreen = GetCenterScreen();
            var worldCenterPoint = GetWorldCenterPoint();

            // Moving right tests viewport corner (0,0); moving left tests (1,1). Both are taken at
            // the depth of the centre screen's right edge, so the point lies on the screens'
            // plane.
            var toRight = prevPos.x < currPos.x;
            if (toRight)
            {
                var positionRight = movementData.contentCamera.ViewportToWorldPoint(
                    new Vector3(0f, 0f, centerScreen.right.position.z - movementData.contentCamera.transform.position.z));
                if (positionRight.x > worldCenterPoint.x)
                {
                    CycleScreens(true);
                }
            }
            else
            {
                var positionLeft = movementData.contentCamera.ViewportToWorldPoint(
                    new Vector3(1f, 1f, centerScreen.right.position.z - movementData.contentCamera.transform.position.z));
                if (positionLeft.x < worldCenterPoint.x)
                {
                    CycleScreens(false);
                }
            }
        }

        /// <summary>
        /// Midpoint between the first screen's left edge and the last screen's right edge.
        /// </summary>
        private Vector3 GetWorldCenterPoint()
        {
            var firstScreen = screens[0];
            var lastScreen = screens[screens.Count - 1];
            return (lastScreen.right.position + firstScreen.left.position) / 2;
        }

        private float GetWorldWidth(Screen first, Screen last)
        {
            var lastRightPos = last.right.position;
            return lastRightPos.x - first.left.position.x;
        }

        /// <summary>
        /// UpdatePositions runs on both ends before measuring, so the width uses their current
        /// edges. For example, with edges at -10 and 20, the width is 30 and a screen jumps 30
        /// units.
        /// </summary>
        private void CycleScreens(bool cycleRight)
        {
            var rightMostScreen = screens[0];
            var leftMostScreen = screens[screens.Count - 1];

            rightMostScreen.UpdatePositions();
            leftMostScreen.UpdatePositions();

            var width = GetWorldWidth(rightMostScreen, leftMostScreen);

            if (cycleRight)
            {
                CycleRight(rightMostScreen, width);
            }
            else
            {
                CycleLeft(leftMostScreen, width);
            }
        }

        /// <summary>
        /// Moves screens[0] right by the width and appends it, keeping the list in spatial order.
        /// </summary>
        private void CycleRight(Screen first, float width)
        {
            first.transform.Translate(new Vector3(width, 0));
            screens.RemoveAt(0);
            screens.Add(first);
        }

        /// <summary>
        /// Moves the last screen left by the width and puts it at the front.
        /// </summary>
        private void CycleLeft(Screen last, float width)
        {
            last.transform.Translate(new Vector3(-width, 0));
            screens.RemoveAt(screens.Count - 1);
            screens.Insert(0, last);
        }
    }
}
