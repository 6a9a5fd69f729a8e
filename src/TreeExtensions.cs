using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale
{
	public static class TransformTreeExtensions
	{
		/// <summary>
		/// The direct children, in sibling order; a copy, so the caller may reparent them.
		/// </summary>
		public static IEnumerable<Transform> GetChildren(this Transform transform)
		{
			return transform.Cast<Transform>().ToList();
		}

		/// <summary>
		/// Destroys every child object.
		/// </summary>
		public static void RemoveAllChildren(this Transform transform)
		{
			foreach (var child in transform.GetChildren())
				Object.Destroy(child.gameObject);
		}
	}

	public static class RectTransformExtensions
	{
		public static Vector2 GetSize(this RectTransform rectTransform)
		{
			return rectTransform.rect.size;
		}

		public static float GetWidth(this RectTransform rectTransform)
		{
			return rectTransform.rect.width;
		}

		public static float GetHeight(this RectTransform rectTransform)
		{
			return rectTransform.rect.height;
		}

		public static void SetSize(this RectTransform rectTransform, Vector2 size)
		{
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
		}

		public static void SetHeight(this RectTransform rectTransform, float height)
		{
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
		}

		public static void SetPivotX(this RectTransform rectTransform, float x)
		{
			rectTransform.pivot = new Vector2(x, rectTransform.pivot.y);
		}

		/// <summary>
		/// Sets x and y of the local position; z stays.
		/// </summary>
		public static void SetLocalPosition(this RectTransform rectTransform, Vector2 position)
		{
			rectTransform.localPosition = new Vector3(position.x, position.y, rectTransform.localPosition.z);
		}
	}

	public static class VectorExtensions
	{
		public static float DistanceTo(this Vector3 from, Vector3 to)
		{
			return Vector3.Distance(from, to);
		}

		/// <summary>
		/// A copy with x replaced.
		/// </summary>
		public static Vector3 SetX(this Vector3 vector, float x)
		{
			return new Vector3(x, vector.y, vector.z);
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

	public static class GameObjectTreeExtensions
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

		/// <summary>
		/// The first component on the object that is a T, where T may be a component class or an
		/// interface a component implements.
		/// </summary>
		public static T GetComponentOrInterface<T>(this GameObject gameObject)
		{
			return gameObject.GetComponent<T>();
		}

		/// <summary>
		/// The first T on a direct child (not on the object itself, nor deeper).
		/// </summary>
		public static T GetComponentInImmediateChildren<T>(this GameObject gameObject) where T : class
		{
			foreach (var child in gameObject.transform.GetChildren())
			{
				var component = child.GetComponent<T>();
				if (component != null)
					return component;
			}
			return null;
		}
	}
}
