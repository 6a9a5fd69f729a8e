using UnityEngine;

public class TestInvisible : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Called when [became invisible].
    /// </summary>
    void OnBecameInvisible()
    {
        // Logs an error each time this object's renderer leaves every camera's view.
        Debug.LogError("inivisible");
    }
}
