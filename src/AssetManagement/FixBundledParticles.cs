/*
 * When started, gives each particle renderer material in this object's subtree the shader that
 * Shader.Find returns for the same shader name, so materials coming from bundles use the shader
 * available in the running build.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.AssetManagement
{
	public class FixBundledParticles : MonoBehaviour
	{
		public FixBundledParticles ()
		{
			
		}


		// Use this for initialization
		void Start ()
		{
            var allRenderers = ComponentExtensions.GetComponentsInSubtree<ParticleSystemRenderer>(this);
            foreach (var renderer in allRenderers)
			{
                // renderer.materials gives this renderer its own material instances, so the swap
                // does not touch shared materials.
                foreach (var material in renderer.materials)
				{
					if (material.shader != null)
					{
						var shaderName = material.shader.name;
						var newShader = Shader.Find(shaderName);
						// When no shader with that name is found, the material keeps its current
						// shader.
						if (newShader != null)
						{
							material.shader = newShader;
						}
					}
				}
			}
		}


	}
}
