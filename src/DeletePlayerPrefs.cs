using UnityEngine;

public class DeletePlayerPrefs : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
        // Clears every UnityEngine.PlayerPrefs key once, when this component starts.
        UnityEngine.PlayerPrefs.DeleteAll();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
