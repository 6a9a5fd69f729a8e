/*
 * Component that fills its SpriteRenderer with a sprite loaded by name through the application's
 * asset manager. It does this only when a name is set and the renderer has no sprite yet.
 */
using System;
using UnityEngine;

namespace TabTale
{
    [RequireComponent (typeof (SpriteRenderer))] 
    public class SpriteProxy : MonoBehaviour
    {
        public String spriteName = String.Empty;

        private SpriteRenderer _spriteRenderer;
        private TabTale.AssetManagement.IAssetManager _assetManager;
        private IRequest<string, Sprite> _request;

        void Start ()
        {
            if (spriteName == String.Empty) return;

            _spriteRenderer = GetComponent<SpriteRenderer> ();

            if (_spriteRenderer == null) return;
            // A sprite already assigned to the renderer wins, and no request is made.
            if (_spriteRenderer.sprite != null) return;

            _assetManager = GameApplication.Instance.AssetManager;
       
            _request = _assetManager.RequestAsset<Sprite>(spriteName);

            _request.AddListener(OnSprite);
        }

        private void OnSprite(IRequest<string, Sprite> sender, Sprite sprite)
        {
            if (sprite != null)
            {
                _spriteRenderer.sprite = sprite;
            }
            else
            {
                Logger.LogWarning (LoggerModules.AssetManager, String.Format ("failed to load sprite {0}", spriteName));
            }

            // The first callback removes the listener, so the result is applied once. A null
            // sprite only logs a warning.
            _request.RemoveListener(OnSprite);

            _request = null;
        }
    }
}
