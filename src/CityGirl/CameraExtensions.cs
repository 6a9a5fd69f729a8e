using UnityEngine;

namespace TabTale.CityGirl
{
    public static class CameraExtensions
    {
        /// <summary>
        /// Where a world point seen by this camera lies in the local space of a rect that covers the
        /// whole screen (the UI root): screen pixels scaled to the rect's size, measured from its pivot.
        /// </summary>
        public static Vector3 WorldToTransformRectPos(this Camera camera, Vector3 worldPosition, RectTransform screenRect)
        {
            Vector3 screenPoint = camera.WorldToScreenPoint(worldPosition);
            Rect rect = screenRect.rect;
            float x = screenPoint.x / UnityEngine.Screen.width * rect.width - rect.width * screenRect.pivot.x;
            float y = screenPoint.y / UnityEngine.Screen.height * rect.height - rect.height * screenRect.pivot.y;
            return new Vector3(x, y, 0f);
        }
    }
}
