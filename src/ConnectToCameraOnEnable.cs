/*
 * Polls each frame until its Canvas has a world camera, then assigns the main camera. A missing
 * Canvas or main camera just waits.
 */
using UnityEngine;

public class ConnectToCameraOnEnable : MonoBehaviour
{
    Canvas _canvas;

    void Start ()
    {
        _canvas = GetComponent<Canvas>();
    }

    void Update ()
    {
        
        if (_canvas == null)
        {
            return;
        }

        if (_canvas.worldCamera == null)
        {
            if (Camera.main == null)
            {
                return;
            }

            var cam = Camera.main.GetComponent<Camera>();
            if (cam != null)
            {
                _canvas.worldCamera = cam;
            }
        }
    }
}
