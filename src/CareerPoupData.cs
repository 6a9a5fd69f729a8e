using UnityEngine;

/// <summary>
/// Empty base type with no members.
/// </summary>
public class PopupBaseData
{

}

/// <summary>
/// MonoBehaviour whose Start and Update do nothing.
/// </summary>
public class CareerPoupData : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
