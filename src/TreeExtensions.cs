using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale
{
	public static class TransformExtensions
	{
		/// <summary>
		/// The direct children, in sibling order.
		/// </summary>
		public static IEnumerable<Transform> GetChildren(this Transform transform)
		{
			return transform.Cast<Transform>().ToList();
		}

		public static RectTransform GetRectTransform(Transform transform)
		{
			return transform as RectTransform;
		}
	}

	public static class ComponentExtensions
	{
		/// <summary>
		/// Components of type T on the component's own object and on every object below it.
		/// </summary>
		public static IEnumerable<T> GetComponentsInSubtree<T>(this Component component)
		{
			return component.GetComponentsInChildren<T>();
		}
	}

	public static class GameObjectExtensions
	{
		/// <summary>
		/// Puts the object and everything below it on the layer.
		/// </summary>
		public static void MoveToLayer(this GameObject gameObject, int layer)
		{
			gameObject.layer = layer;
			foreach (var child in gameObject.transform.GetChildren())
				child.gameObject.MoveToLayer(layer);
		}

		/// <summary>
		/// The world bounds that hold every renderer under the object; empty bounds at the object's
		/// position when it has none.
		/// </summary>
		public static Bounds GetBounds(this GameObject gameObject)
		{
			var renderers = gameObject.GetComponentsInChildren<Renderer>();
			if (renderers.Length == 0)
				return new Bounds(gameObject.transform.position, Vector3.zero);
			var bounds = renderers[0].bounds;
			foreach (var renderer in renderers.Skip(1))
				bounds.Encapsulate(renderer.bounds);
			return bounds;
		}
	}
}
