/*
 * Plays the startup sound, then the background music after one second. Three seconds later it gets
 * or creates the GameApplication and waits for the "Home" scene to load, then unsubscribes and
 * destroys this object. If no music channel can be obtained, nothing after Start runs.
 */
using System.Collections;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;

public class LoadingMusic : MonoBehaviour
{
    GameApplication _ga;
    public AudioClip bgMusic;
    public AudioClip startUpSound;

    BgMusicChannel _musicChannel;

    void Start()
    {
        try
        {
            // A failure here is logged, and _musicChannel stays null, which skips the coroutine.
            _musicChannel = ComponentUtils.GetSingleton<BgMusicChannel>();
        }
        catch (System.Exception ex)
        {
            Debug.LogError(@"Error: can't create bg music channel: " + ex.Message);
        }

        if (_musicChannel != null)
        {
            StartCoroutine(Go());
        }
    }

    IEnumerator Go()
    {
        _musicChannel.PlaySfx(startUpSound);
        yield return new WaitForSeconds(1);
        _musicChannel.Play(bgMusic, true);
        yield return new WaitForSeconds(3);
        var ga = GameApplication.CreateOrGet();
        RegisterGameApplicationEvents(ga);
    }

    public void RegisterGameApplicationEvents(GameApplication ga)
    {
        // Stored so that HandleSceneLoaded can unsubscribe from the same scene manager.
        _ga = ga;

        ga.SceneManager.SceneLoaded += HandleSceneLoaded;
    }

    void HandleSceneLoaded(string obj)
    {
        // Other scene loads are ignored, and the object survives them.
        if (obj == "Home")
        {
            _ga.SceneManager.SceneLoaded -= HandleSceneLoaded;
            Remove();
        }
    }

    public void Remove()
    {
        try
        {
            Destroy(gameObject);
        }
        catch (System.Exception)
        {

        }
    }
}
