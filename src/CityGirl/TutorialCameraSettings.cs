/*
 * On start, copies the positions of four edge markers into an Edges value and passes it to the
 * scene's FixCameraToBoundaries component, replacing its camera limits.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
  public class TutorialCameraSettings : MonoBehaviour
  {
    public Transform leftEdge;
    public Transform rightEdge;
    public Transform topEdge;
    public Transform bottomEdge;

    void Start()
    {
      var fixCameraComp = FindObjectOfType<FixCameraToBoundaries>();
      Edges newEdges;

      newEdges.bottom = bottomEdge.position;
      newEdges.top = topEdge.position;
      newEdges.left = leftEdge.position;
      newEdges.right = rightEdge.position;

      fixCameraComp.OverWriteEdges(newEdges);
    }
  }
}
