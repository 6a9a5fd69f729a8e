/*
 * Spawns skirt and hair prefabs at the origin and points their skinned meshes at the body's bones
 * so they deform with it, then moves the scene objects named "Skirt1" and "Hair" to layer 8.
 */
using UnityEngine;

public class Instantiate_Clothing : MonoBehaviour
{
    public Transform Skirt;

    public Transform Body; //Base of the model we want to apply a texture to
    public SkinnedMeshRenderer Source_smr;
    public SkinnedMeshRenderer Target_smr;

    public GameObject Skirt1;

    public Transform Hair;
    public SkinnedMeshRenderer hair_smr;
    public GameObject blond_hair;
	
	// Use this for initialization
	void Start ()
	{

	    Transform s = Instantiate(Skirt, new Vector3(0, 0, 0), Quaternion.identity) as Transform;
        Source_smr = s.GetComponentInChildren<SkinnedMeshRenderer>();
        
        Target_smr = Body.GetComponent<SkinnedMeshRenderer>();

	    // Sharing the bone array drives the skirt mesh with the body's skeleton; both meshes must
	    // list their bones in the same order.
	    Source_smr.bones = Target_smr.bones;

        // GameObject.Find returns an active object with that name anywhere in the scene, not
        // necessarily the new instance, or null if none exists.
        Skirt1 = GameObject.Find("Skirt1");
        Skirt1.layer = 8;

	    
        Transform h = Instantiate(Hair, new Vector3(0, 0, 0), Quaternion.identity) as Transform;
        hair_smr = h.GetComponentInChildren<SkinnedMeshRenderer>();

        hair_smr.bones = Target_smr.bones;

        blond_hair = GameObject.Find("Hair");
        blond_hair.layer = 8;
	}
}
