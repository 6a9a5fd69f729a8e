using UnityEngine;

namespace TabTale.CityGirl.Tools
{
    /// <summary>
    /// Size of a camera's render texture, to make a readable texture (or another render texture)
    /// that matches it pixel for pixel.
    /// </summary>
    public class RenderTextureParameters
    {
        private readonly int _width;
        private readonly int _height;

        public RenderTextureParameters(RenderTexture texture)
        {
            _width = texture.width;
            _height = texture.height;
        }

        public Texture2D CreateTexture2D()
        {
            return new Texture2D(_width, _height, TextureFormat.ARGB32, false);
        }

        public RenderTexture CreateRenderTexture()
        {
            return new RenderTexture(_width, _height, 24, RenderTextureFormat.ARGB32);
        }
    }

    public static class RenderTextureExtensions
    {
        /// <summary>A new render texture of the same size (its pixels are not copied).</summary>
        public static RenderTexture Clone(this RenderTexture texture)
        {
            return new RenderTextureParameters(texture).CreateRenderTexture();
        }
    }
}
