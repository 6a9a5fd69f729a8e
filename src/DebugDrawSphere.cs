/*
 * Editor gizmo that draws a small sphere at the object's position, with an optional vertical line
 * ten units long.
 */
using UnityEngine;

public class DebugDrawSphere : MonoBehaviour {

	public bool drawLine = false;
	public Color color 	= Color.red;

	void OnDrawGizmos() 
	{
		Gizmos.DrawSphere(transform.position, 0.1f);
		if (drawLine == true)
		{
			Gizmos.color = color;
			Vector3 position = transform.position;
			// The line stays in the z = 0 plane whatever the object's depth is.
			Gizmos.DrawLine(new Vector3(position.x, transform.position.y - 5, 0), new Vector3(transform.position.x, transform.position.y + 5, 0));
		}
    }
}
