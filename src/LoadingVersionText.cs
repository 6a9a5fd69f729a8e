/*
 * Polls each frame until GameApplication.Instance exists, then writes the client version into the
 * Text once and stops checking.
 */
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class LoadingVersionText : MonoBehaviour
{
	private bool _setTextFlag = false;
	private void Update ()
	{
		if(GameApplication.Instance != null && !_setTextFlag)
        {
            GetComponent<Text>().text = GameApplication.ClientVersion;
            _setTextFlag = true;
        }
	}
}
