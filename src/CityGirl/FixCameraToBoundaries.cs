/*
 * Checks the camera against four scene edges every frame and after each camera move, through
 * CameraUtils. A non-zero result is broadcast on cameraFixToBoundariesSignal. It also answers
 * other components' queries for the extreme camera X and Y allowed by those edges.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class FixCameraToBoundaries : GameView
    {
        public Transform leftEdge;
        public Transform rightEdge;
        public Transform topEdge;
        public Transform bottomEdge;
        public CameraMovementData movementData;

        /// <summary>
        /// Edge positions are copied once in Awake; Vector3 is a value, so later moves of the edge
        /// transforms aren't seen unless OverWriteEdges replaces them.
        /// </summary>
        private Edges _edges;
        
        #region Signals

        [Inject]
        public CameraMoveSignal cameraMoveSignal { get; set; }

        [Inject]
        public CameraFixToBoundariesSignal cameraFixToBoundariesSignal { get; set; }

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

        protected override void Awake()
        {
            // Edges come from movementData only if leftEdge wasn't assigned; the other three are
            // taken alongside it without their own checks.
            if (movementData != null && leftEdge == null)
            {
                leftEdge = movementData.sceneEdges.left;
                rightEdge = movementData.sceneEdges.right;
                topEdge = movementData.sceneEdges.top;
                bottomEdge = movementData.sceneEdges.bottom;
            }

            base.Awake();

            _edges.bottom = bottomEdge.position;
            _edges.top = topEdge.position;
            _edges.left = leftEdge.position;
            _edges.right = rightEdge.position;
        }

        private void Update()
        {
            FixCameraToBoundries();
        }

        private void HandlecameraTranslatedEvent(Vector3 prevPos, Vector3 currPos)
        {
            FixCameraToBoundries();
        }

        private void FixCameraToBoundries()
        {
            var fix = CameraUtils.FixCameraToBoundries(movementData.contentCamera, movementData.cameraTransform,
                _edges, movementData.allowHorizontalMove, movementData.allowVerticalMove);
            // Only a result with a non-zero component is dispatched, so an in-bounds camera sends
            // nothing.
            if (fix.x != 0 || fix.y != 0)
            {
                cameraFixToBoundariesSignal.Dispatch(fix);
            }
        }

        public float GetLeftMostCameraPosition(float cameraZ = float.PositiveInfinity)
        {
            return CameraUtils.GetLeftMostCameraPosInScene(movementData.contentCamera, _edges.left, cameraZ);
        }

        public float GetRightMostCameraPosition(float cameraZ = float.PositiveInfinity)
        {
            return CameraUtils.GetRightMostCameraPosInScene(movementData.contentCamera, _edges.right, cameraZ);
        }

        public float GetTopMostCameraPosition(float cameraZ = float.PositiveInfinity)
        {
            return CameraUtils.GetTopMostCameraPosInScene(movementData.contentCamera, _edges.top, cameraZ);
        }

        public float GetBottomMostCameraPosition(float cameraZ = float.PositiveInfinity)
        {
            return CameraUtils.GetBottomMostCameraPosInScene(movementData.contentCamera, _edges.bottom, cameraZ);
        }

        /// <summary>
        /// Replaces the whole edge set used by the boundary check and the extreme-position queries.
        /// </summary>
        public void OverWriteEdges(Edges edges)
        {
            _edges = edges;
        }
    }
}
