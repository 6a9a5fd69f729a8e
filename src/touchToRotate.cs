/*
 * Lets the player spin objectToRotate around the world up axis by dragging horizontally. Input is
 * read only while a press is active, and OnDown starts one. Each frame, the change in the
 * pointer's world x is scaled into degrees of yaw, and the release fires OnRotateDoneEvent. Enable
 * shows uguiCollider. Disable hides it and tweens the object back to the yaw saved by
 * SaveOriginalRotation.
 */
using System;
using UnityEngine;

namespace TabTale
{
    public class TouchToRotate : MonoBehaviour
    {
        /// <summary>
        /// Multiplied by 100 to turn world-space x movement into degrees. Example: 0.02 units of
        /// drag at the default 1.5 gives 0.02 × 150 = 3 degrees.
        /// </summary>
        public float rotateAmount = 1.5f;
        public Transform objectToRotate;
        public Camera sceneCamera;
        public Vector3 lastPos;
        public float orgRotation;
        public GameObject uguiCollider;

        private bool m_isDown = false;
        private bool _isEnabled;

        /// <summary>
        /// Starts with an empty delegate so OnTouchEnd can invoke it without a null check.
        /// </summary>
        private event Action OnRotateDone = delegate { };

        public event Action OnRotateDoneEvent
        {
            add { OnRotateDone += value; }
            remove { OnRotateDone -= value; }
        }

        void Awake()
        {
            if(sceneCamera == null)
                sceneCamera = Camera.main;
        }

        void Start()
        {
            // The collider stays hidden until Enable, and the starting yaw becomes the value
            // Disable returns to.
            uguiCollider.SetActive(false);
            SaveOriginalRotation();
        }

        public void SaveOriginalRotation()
        {
            orgRotation = objectToRotate.rotation.eulerAngles.y;
        }

        public void Enable()
        {
            _isEnabled = true;
            uguiCollider.SetActive(true);
        }

        public void Disable()
        {
            // Does nothing when already disabled. Otherwise it ends any drag and tweens back over
            // 0.5 s, but only if the yaw differs from orgRotation.
            if (!_isEnabled)
                return;

            m_isDown = false;
            _isEnabled = false;
            uguiCollider.SetActive(false);
            if (orgRotation != objectToRotate.rotation.eulerAngles.y)
            {
                LeanTween.rotateY(objectToRotate.gameObject, orgRotation, 0.5f).setEase(LeanTweenType.easeInOutSine);
            }
            
        }

        void Update()
        {
            // Follows objectToRotate's position before input is handled each frame.
            transform.position = objectToRotate.transform.position;
            UpdateInput();
        }

        void RotateRight(float amount)
        {
            objectToRotate.Rotate(Vector3.up, amount);
        }

        void RotateLeft(float amount)
        {
            objectToRotate.Rotate(Vector3.up, -amount);
        }

        void UpdateInput()
        {
            if (!m_isDown)
                return;
            // Android and iPhone players read touches; every other platform reads the mouse.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                UpdateTouches();
            else
                UpdateMouse();
        }

        void UpdateTouches()
        {
            // Only single-finger gestures rotate. Stationary and Canceled phases fall through the
            // switch and change nothing.
            if (Input.touchCount == 1)
            {
                Touch touch = Input.touches[0];
                // The position comes from TouchUtils, not from touch.position.
                Vector3 touchPos = TouchUtils.TouchPointToWorldPoint(sceneCamera);
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        OnTouchBegin(touchPos);
                        break;
                    case TouchPhase.Moved:
                        OnTouchMove(touchPos);
                        break;
                    case TouchPhase.Ended:
                        OnTouchEnd(touchPos);
                        break;
                }
            }
        }

        void UpdateMouse()
        {            
            Vector3 touchPos = TouchUtils.TouchPointToWorldPoint(sceneCamera);

            if (m_isDown) {
                // Releasing the button ends the drag. Every other held frame counts as a move,
                // giving zero rotation when the pointer is still.
                if (Input.GetMouseButtonUp(0)) {
                    OnTouchEnd(touchPos);
                }else{
                    OnTouchMove(touchPos);
                }
            }
            else if(Input.GetMouseButtonDown(0)) {
                m_isDown = true;
                OnTouchBegin(touchPos);
            }
        }

        private void OnTouchBegin(Vector3 pos)
        {
            lastPos = pos;
        }

        private void OnTouchMove(Vector3 pos)
        {
            Vector3 touch = lastPos;
            // The sign is lastPos minus pos, so moving toward larger world x gives a negative
            // angle.
            float amount = touch.x - pos.x;
            amount *= rotateAmount*100;
            RotateRight(amount);
            lastPos = pos;
        }

        private void OnTouchEnd(Vector3 pos)
        {
            // The event fires before the press flag is cleared.
            OnRotateDone();
            m_isDown = false;
        }

        /// <summary>
        /// Starts a drag from the current pointer position. UpdateInput reads no input until this
        /// has set m_isDown.
        /// </summary>
        public void OnDown()
        {
            m_isDown = true;
            OnTouchBegin(TouchUtils.TouchPointToWorldPoint(sceneCamera));
        }

    }
}
