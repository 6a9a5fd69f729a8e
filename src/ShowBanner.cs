/*
 * Moves the camera between its start position and bannerSettingsTransform's position, both
 * recorded in Start, according to a persisted banner flag.
 */
using UnityEngine;


public class ShowBanner : MonoBehaviour
{
    public Transform cameraTransform;
    public Transform bannerSettingsTransform;

    private Vector3 _normalSettingsPosition;
    private Vector3 _bannerSettingsPosition;

	public bool IsBannerOn
	{
		get
		{
			// Stored in PlayerPrefs as 1 or 0, so it survives restarts. A missing key reads as
			// off.
			return PlayerPrefs.GetInt("BannerEnabled", 0)==1;
		}
		set
		{
			PlayerPrefs.SetInt("BannerEnabled", value ? 1 : 0);
		}
	}

	public void ToggleBanner()
	{
		// The camera is repositioned right after the flag flips.
		IsBannerOn = !IsBannerOn;

		UpdateCameras();
	}

    void Start()
    {
        _normalSettingsPosition = cameraTransform.position;
        _bannerSettingsPosition = bannerSettingsTransform.position;

        UpdateCameras();
    }
	
	void UpdateCameras()
	{
		if(cameraTransform != null)
			cameraTransform.position = IsBannerOn ? _bannerSettingsPosition : _normalSettingsPosition;
	}
}
