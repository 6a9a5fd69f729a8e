using UnityEngine;

namespace TabTale.CityGirl
{
	public static class TextureUtils
	{
		/// <summary>
		/// A new texture the size of the background, with the overlay drawn over it through the
		/// material.
		/// </summary>
		public static Texture2D MergeTextures(Texture2D background, Texture2D overlay, Material material)
		{
			int width = background.width;
			int height = background.height;
			RenderTexture target = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
			Graphics.Blit(background, target);
			Graphics.Blit(overlay, target, material);

			RenderTexture previous = RenderTexture.active;
			RenderTexture.active = target;
			Texture2D merged = new Texture2D(width, height, TextureFormat.ARGB32, false);
			merged.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			merged.Apply();
			RenderTexture.active = previous;
			target.Release();
			return merged;
		}
	}
}
