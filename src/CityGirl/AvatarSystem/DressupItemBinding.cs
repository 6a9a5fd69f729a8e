using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	/// <summary>
	/// An item bound to one doll: the item's parts, each hung on its bone while the binding is
	/// attached, shown and not covered. Parts are clones of the item's subtrees, so the item itself
	/// stays untouched and can be bound again.
	/// </summary>
	public class DressupItemBinding : IDressupItemBinding
	{
		private readonly AvatarDoll _avatar;
		private readonly DressupItem _item;
		private readonly ICollection<AttachableItemPart> _parts;
		private bool _attached;
		private bool _shown = true;
		private bool _partsOn;
		private int _coverCount;

		private DressupItemBinding(AvatarDoll avatar, DressupItem item, ICollection<AttachableItemPart> parts)
		{
			_avatar = avatar;
			_item = item;
			_parts = parts ?? new List<AttachableItemPart>();
		}

		/// <summary>
		/// Null when there is no doll or no item to bind.
		/// </summary>
		public static DressupItemBinding Create(AvatarDoll avatar, DressupItem item, ICollection<AttachableItemPart> parts)
		{
			if (avatar == null || item == null)
				return null;
			return new DressupItemBinding(avatar, item, parts);
		}

		public DressupItem Item { get { return _item; } }

		public AvatarDoll Avatar { get { return _avatar; } }

		public IEnumerable<Transform> ActiveBones
		{
			get { return _parts.Select(p => p.ConnectionPoint).Distinct(); }
		}

		public int CoverCount { get { return _coverCount; } }

		public bool IncludesBones { get { return _parts.Count > 0; } }

		public void Attach()
		{
			_attached = true;
			Apply();
		}

		public void Detach()
		{
			_attached = false;
			Apply();
		}

		public void Refresh()
		{
			Apply();
		}

		public void Show()
		{
			_shown = true;
			Apply();
		}

		public void Hide()
		{
			_shown = false;
			Apply();
		}

		public void Cover(int count = 1)
		{
			_coverCount += count;
			Apply();
		}

		/// <summary>
		/// Never goes below no cover.
		/// </summary>
		public void Expose(int count = 1)
		{
			_coverCount = Mathf.Max(0, _coverCount - count);
			Apply();
		}

		/// <summary>
		/// Hangs the parts on their bones or takes them off, so that they are on exactly while the
		/// binding is attached, shown and uncovered.
		/// </summary>
		private void Apply()
		{
			bool on = _attached && _shown && _coverCount == 0;
			if (on == _partsOn)
				return;
			foreach (var part in _parts)
			{
				if (on)
				{
					part.Attach();
					// The hung copy renders with the doll, whatever layer the item itself is on.
					var hung = part.ConnectionPoint.Find(part.Name);
					if (hung != null)
						hung.gameObject.MoveToLayer(_avatar.gameObject.layer);
				}
				else
				{
					part.Detach();
				}
			}
			_partsOn = on;
		}
	}

	/// <summary>
	/// Key of a binding in the binding cache: one item resource on one doll.
	/// </summary>
	public class BindingKey
	{
		private readonly AvatarDoll _doll;
		private readonly string _resourceName;

		public BindingKey(AvatarDoll doll, string resourceName)
		{
			_doll = doll;
			_resourceName = resourceName;
		}

		public AvatarDoll Doll { get { return _doll; } }

		public string ResourceName { get { return _resourceName; } }

		public override bool Equals(object obj)
		{
			var other = obj as BindingKey;
			return other != null && ReferenceEquals(other._doll, _doll) && other._resourceName == _resourceName;
		}

		public override int GetHashCode()
		{
			int doll = ReferenceEquals(_doll, null) ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(_doll);
			return doll * 31 + (_resourceName == null ? 0 : _resourceName.GetHashCode());
		}

		public override string ToString()
		{
			return string.Format("{0}:{1}", ReferenceEquals(_doll, null) ? "null" : _doll.name, _resourceName);
		}
	}
}
