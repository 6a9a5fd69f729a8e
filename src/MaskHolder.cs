/*
 * Holds a mask GameObject reference for others to read.
 */
using UnityEngine;

public class MaskHolder : MonoBehaviour {

    public GameObject mask;
}
