/*
 * Passes the camera's rendered image through the material's shader with Graphics.Blit; nothing is
 * blitted while material is null.
 */
using UnityEngine;

namespace TabTale
{
	[RequireComponent(typeof(Camera))]
	public class ShaderProcessor : MonoBehaviour
	{
		public Material material;
		
		void OnRenderImage (RenderTexture src, RenderTexture dst)
		{
			if(material != null)
				Graphics.Blit (src, dst, material);
		}
	}
}
