/*
 * Matches an item's transform hierarchy against a snapshot of the avatar skeleton by child name.
 * It collects each item branch with no same-named skeleton node as a part, paired with the deepest
 * matching skeleton node. The static FindParts creates a one-use resolver, walks both trees from
 * their roots, and returns the collected parts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl.AvatarSystem
{
	public class AttachmentResolver
	{
		private TreeSnapshot _target;
		private Transform _attachmentRoot;
		private ICollection<AttachableItemPart> _parts = new List<AttachableItemPart>();

		private AttachmentResolver(TreeSnapshot target, DressupItem attachment)
		{
			_target = target;
			_attachmentRoot = attachment.Root;
		}

		/// <summary>
		/// Returns an empty collection when the item has no root transform.
		/// </summary>
		public static ICollection<AttachableItemPart> FindParts(TreeSnapshot avatarTarget, DressupItem item)
		{
			AttachmentResolver resolver = new AttachmentResolver(avatarTarget, item);
			resolver.FindParts();
			return resolver.Parts;
		}

		private void FindParts()
		{
			if (_attachmentRoot == null)
				return;

			FindParts(_target, _attachmentRoot);
		}

		/// <summary>
		/// Splits the union of child names into three groups. Shared names carry the Root of a's
		/// snapshot, not b's transform; b-only names carry b's transform.
		/// </summary>
		private static void Intersect(
			IDictionary<string, TreeSnapshot> a,
			IDictionary<string, Transform> b,
			out ICollection<KeyValuePair<string, Transform>> exclusiveA,
			out ICollection<KeyValuePair<string, Transform>> exclusiveB,
			out ICollection<KeyValuePair<string, Transform>> intersection)
		{
			exclusiveA = new List<KeyValuePair<string, Transform>>();
			exclusiveB = new List<KeyValuePair<string, Transform>>();
			intersection = new List<KeyValuePair<string, Transform>>();

			var aa = a.Select(kvp => new KeyValuePair<string, Transform>(kvp.Key, kvp.Value.Root));
			foreach (var item in aa)
			{
				if (!b.ContainsKey(item.Key))
					exclusiveA.Add(item); //in a but not in b
				else
					intersection.Add(item); //in both
			}

			foreach (var item in b)
			{
				if (!a.ContainsKey(item.Key))
					exclusiveB.Add(item);
			}
		}

		/// <summary>
		/// Shared names descend one level, so target Hips/Spine with item Hips/Spine/Bow yields Bow
		/// paired with the target Spine's root. Names present only in the target are ignored.
		/// Item-only children are skipped when the target node has no Root.
		/// </summary>
		private void FindParts(TreeSnapshot targetRoot, Transform attachmentRoot)
		{

			var targetChildren = targetRoot.Children;
			var attachmentChildren = attachmentRoot.GetChildren().ToDefaultingDictionary(t => t.gameObject.name);

			ICollection<KeyValuePair<string, Transform>> exclusiveInTarget
				, exclusiveAttachment
				, intersection;

			Intersect(targetChildren, attachmentChildren, out exclusiveInTarget, out exclusiveAttachment, out intersection);

			// Matching continues only down paths that exist in both trees.
			foreach (var sharedBounds in intersection)
			{
				var a = targetChildren[sharedBounds.Key];
				var ae = attachmentChildren[sharedBounds.Key];
				FindParts(a, ae);
			}

			foreach (var attachmentOnly in exclusiveAttachment)
			{
				var parent = targetRoot.Root;
				if (parent != null)
				{
					AttachableItemPart part = new AttachableItemPart(parent, attachmentOnly.Value);
					_parts.Add(part);
				}
			}
		}

		private ICollection<AttachableItemPart> Parts
		{
			get { return _parts; }
		}
	}
}
