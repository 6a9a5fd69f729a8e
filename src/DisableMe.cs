using UnityEngine;

/// <summary>
/// Deactivates its own GameObject on request.
/// </summary>
public class DisableMe : MonoBehaviour {
    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
