/*
 * Button handler that asks the scene's CaptureAvatarTexture for a capture and shows the resulting
 * texture in an Image.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale.CityGirl;

public class TriggerAvatarCapture : MonoBehaviour
{
    public Image targetImage;

    CaptureAvatarTexture _captureAvatarTexture;

    public void OnClick()
    {
        _captureAvatarTexture = FindObjectOfType<CaptureAvatarTexture>();
        _captureAvatarTexture.CaptureTextureEvent += HandleCaptureTextureEvent;
        _captureAvatarTexture.TriggerCapture();
    }

    void HandleCaptureTextureEvent (Texture2D texture)
    {
        // Unsubscribes first so each capture result is handled once.
        _captureAvatarTexture.CaptureTextureEvent -= HandleCaptureTextureEvent;

        // The sprite spans the whole texture with a centred pivot, and the white colour shows it
        // untinted.
        Sprite s = Sprite.Create(texture, new Rect(0,0,texture.width,texture.height), new Vector2(0.5f,0.5f));
        targetImage.sprite = s;
        targetImage.color = Color.white;
    }
}
