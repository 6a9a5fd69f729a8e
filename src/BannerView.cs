/*
 * Stores the banner on/off choice as a PlayerPrefs int, 1 or 0; an unset key reads as off.
 */
using UnityEngine;


public class BannerView : MonoBehaviour
{
    public GameObject banner;
    public bool IsBannerOn
    {
        get
        {
            return PlayerPrefs.GetInt("BannerEnabled") == 1;
        }
        set
        {
            PlayerPrefs.SetInt("BannerEnabled", value ? 1 : 0);
        }
    }

    void Update()
    {
    }
}
