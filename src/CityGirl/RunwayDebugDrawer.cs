/*
 * Draws a 0.1-radius gizmo sphere at each child transform's position in the editor. Start only
 * resets the drawMarkers flag to false.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
public class RunwayDebugDrawer : MonoBehaviour
{
    public bool drawMarkers;

    void OnDrawGizmos()
    {
        foreach (Transform c in transform.GetChildren())
        {
            Gizmos.DrawSphere(c.position, 0.1f);
        }
    }

    // Use this for initialization
    void Start()
    {
        drawMarkers = false;
    }
}
}
