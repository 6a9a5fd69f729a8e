/*
 * Drives a dressable avatar. It binds dress-up items to its skeleton, tracks which attachment
 * points each item covers, and puts underwear on points left uncovered. BindItem resolves item
 * parts against a cached snapshot of the body mesh's root bone. Attach and Detach then keep the
 * binding dictionary and the per-point lists in step, and refresh every other attached binding
 * after each change. Awake must run before items are attached, since it builds the per-point
 * lists. The class also recolors body and item materials with an undo record, keeps screen markers
 * for customization targets, and creates an animator override controller on demand.
 */
using TabTale.Data;
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace TabTale.CityGirl.AvatarSystem
{
	[RequireComponent(typeof(Animator))]
	public class AvatarDoll : MonoBehaviour
	{
		/// <summary>
		/// Pairs a customization target id, set in the inspector, with a joint. The position is
		/// read from the joint when called, together with a zero vector and the screen offset.
		/// </summary>
		[Serializable]
		public class LocationMarker
		{
			public string customizationTargetId;
			public Transform joint;
			public Vector2 screenOffset = Vector2.zero;

			public TranslatedPosition GetTranlatedPosition()
			{
				return new TranslatedPosition(joint.position, Vector3.zero, screenOffset);
			}
		}
	
		public Transform bodyRoot;
		public LocationMarker[] locationMarkers;
		
		private SkinnedMeshRenderer _bodyMesh;
		private TreeSnapshot _originalTree;
		/// <summary>
		/// Underwear binding for each attachment point; a point without one reads as the null
		/// default given here.
		/// </summary>
		private DefaultingDictionary<AttachmentPoint, IDressupItemBinding> _underwear = new DefaultingDictionary<AttachmentPoint, IDressupItemBinding>(null);
		/// <summary>
		/// Bindings covering each point, filled by Attach(item, points). Awake creates one empty
		/// list per point; before Awake the field is null.
		/// </summary>
		private DefaultingDictionary<AttachmentPoint, IList<IDressupItemBinding>> _pointsToItems;
		private DefaultingDictionary<CustomizationTarget, TranslatedPosition> _locationMarkers = new DefaultingDictionary<CustomizationTarget, TranslatedPosition>(null);
		/// <summary>
		/// The keys form the set of attached bindings; each value is the same object cast to
		/// DressupItemBinding.
		/// </summary>
		private DefaultingDictionary<IDressupItemBinding, DressupItemBinding> _attachments = new DefaultingDictionary<IDressupItemBinding, DressupItemBinding>(null);
		private Animator _animator;
		private AnimatorOverrideController _animationOverrider;
		private Vector3 _locatinoMarkersParentPosition;

		/// <summary>
		/// Wraps the animator's current controller in an override controller and installs it, so
		/// the animator then plays through the override.
		/// </summary>
		private void CreateAnimationOverrider()
		{
			var animator = Animator;
			if (animator == null)
				return;

			_animationOverrider = new AnimatorOverrideController();
			_animationOverrider.runtimeAnimatorController = _animator.runtimeAnimatorController;
			_animator.runtimeAnimatorController = _animationOverrider;
		}

		/// <summary>
		/// Binds each underwear item and stores the bindings that succeed. A point whose item fails
		/// to bind keeps no underwear. Underwear is then attached on every point no item covers.
		/// </summary>
		public void SetUnderwear(DefaultingDictionary<AttachmentPoint, DressupItem> underwear)
		{
			foreach (var item in underwear)
			{
				var binding = BindItem(item.Value);
				if (binding != null)
					_underwear[item.Key] = binding;
			}
		
			MakeDecent();
		}

		/// <summary>
		/// A point counts as uncovered when its list in _pointsToItems is empty; each such point's
		/// underwear is attached unless it is already attached.
		/// </summary>
		private void MakeDecent()
		{
			var notCovered = _underwear.Where(kvp => _pointsToItems[kvp.Key].Count < 1);
			foreach (var uw in notCovered)
			{
				if (_attachments[uw.Value] == null)
					Attach(uw.Value);
			}		
		}

		public Layer Layer
		{
			get
			{
				return TabTale.CityGirl.Layer.Get(this.gameObject.layer);
			}
			// Moves every attached item, then the avatar itself, to the layer's index.
			set
			{ 
				foreach (var a in _attachments.Keys)
				{
					a.Item.gameObject.MoveToLayer(value.Index);
				}
				this.gameObject.MoveToLayer(value.Index);
			}
		}

		/// <summary>
		/// Built on first access; stays null if no Animator is found.
		/// </summary>
		public AnimatorOverrideController AnimationOverrider
		{
			get 
			{ 
				if (_animationOverrider == null)
					CreateAnimationOverrider();
				
				return _animationOverrider; 
			}
		}

		public Animator Animator
		{
			get 
			{ 
				if (_animator == null)
				{
					_animator = GetComponentInChildren<Animator>();
				}
				return _animator; 
			}
		}

		/// <summary>
		/// Markers are built here as well as in OnShow.
		/// </summary>
		void Awake()
		{
			RefreshLocationMarkers ();
			_pointsToItems = AttachmentPoint.Points.ToDefaultingDictionary(p => p, p => (IList<IDressupItemBinding>)new List<IDressupItemBinding>());
		}

		void Start()
		{
			_animator = GetComponentInChildren<Animator>();
		}

		/// <summary>
		/// Shifts every cached marker by how far the avatar moved since the last call or refresh.
		/// Moving from (0,0,0) to (2,0,0) adds 2 to each marker's x. The stored marker objects are
		/// changed in place. An unknown target returns the dictionary's null default.
		/// </summary>
		public TranslatedPosition GetLocationMarker(CustomizationTarget target)
		{
			Vector3 delta = transform.position - _locatinoMarkersParentPosition;
			foreach (var tp in _locationMarkers.Values)
			{
				tp.Position += delta;
			}
			_locatinoMarkersParentPosition = transform.position;
			return _locationMarkers[target];
		}

		public SkinnedMeshRenderer[] Meshes
		{
			get
			{
				return this.GetComponentsInSubtree<SkinnedMeshRenderer>().ToArray();
			}
		}

		/// <summary>
		/// Prefers the first skinned mesh under bodyRoot. Otherwise it finds the lowest common
		/// ancestor of all mesh root bones, stores it as bodyRoot, and picks the mesh whose root
		/// bone is that node. Once found, the mesh is cached.
		/// </summary>
		public SkinnedMeshRenderer BodyMesh
		{
			get
			{
				if (_bodyMesh == null)
				{
					if (bodyRoot != null)
					{
						_bodyMesh = bodyRoot.GetComponentInChildren<SkinnedMeshRenderer>();
					}
						
					
					if (_bodyMesh == null)
					{
						var lca = new LCAFinder(transform);
						bodyRoot = lca.FindLCA(Meshes.Select(m => m.rootBone).ToArray());

						_bodyMesh = Meshes.FirstOrDefault(m => m.rootBone == bodyRoot);
					}
				}
				return _bodyMesh;
			}
		}

		public void OnHide (Transform parent)
		{
			Animator.enabled = false;
		}

		/// <summary>
		/// Refreshes every binding and rebuilds markers from the joints' current positions before
		/// the avatar reappears.
		/// </summary>
		public void OnShow (Transform parent)
		{
			foreach (var item in _attachments.Keys)
			{
				item.Refresh();
			}
			Animator.enabled = true;
			_locationMarkers = RefreshLocationMarkers();

		}

		/// <summary>
		/// Also resets the movement baseline, so GetLocationMarker's next delta is measured from
		/// here.
		/// </summary>
		public DefaultingDictionary<CustomizationTarget, TranslatedPosition> RefreshLocationMarkers()
		{
			_locatinoMarkersParentPosition = transform.position;
			_locationMarkers = locationMarkers.ToDefaultingDictionary(
				lm => CustomizationTarget.IdToTarget(lm.customizationTargetId),
				lm => lm.GetTranlatedPosition()
			);
			return _locationMarkers;
		}

		public DefaultingDictionary<CustomizationTarget, TranslatedPosition> CustomizationTargetMarkers
		{
			get { return _locationMarkers; }
		}

		/// <summary>
		/// Taken once from the body mesh's root bone and reused for every later BindItem call.
		/// </summary>
		private TreeSnapshot FindOriginalTree()
		{
			if (_originalTree == null)
			{
				var realParent = BodyMesh.rootBone;
				_originalTree = new TreeSnapshot(realParent);
			}
			return _originalTree;
		}

		public TreeSnapshot OriginalTree
		{
			get { return FindOriginalTree(); }
		}

		public IEnumerable<IDressupItemBinding> AttachedItems
		{
			get { return _attachments.Keys; }
		}

		/// <summary>
		/// Resolves which item branches hang from which skeleton nodes and wraps them in a binding;
		/// the binding is not attached yet.
		/// </summary>
		public IDressupItemBinding BindItem(DressupItem item)
		{
			var parts = AttachmentResolver.FindParts(OriginalTree, item);
			IDressupItemBinding	res = DressupItemBinding.Create(this, item, parts);
			if (res == null)
				return null;
			return res;
		}

		public void DumpAnimationOverrides()
		{
			if (_animationOverrider != null)
			{
				string wut = _animationOverrider.GetDump();
			}
		}

		void OnEnable()
		{
		}

		/// <summary>
		/// Iterates over a copy because Detach removes keys from _attachments. Each Detach may
		/// re-attach underwear, and underwear put back after its own turn stays attached.
		/// </summary>
		public void DetachAll()
		{
			IList<IDressupItemBinding> boundItems = _attachments.Keys.ToList();
			foreach (var item in boundItems)
			{
				Detach(item);
			}
		}

		/// <summary>
		/// Low-level attach that never touches _pointsToItems, so underwear attached here never
		/// counts as covering a point. An already attached binding is returned unchanged.
		/// </summary>
		private IDressupItemBinding Attach(IDressupItemBinding item)
		{
			DressupItemBinding test = _attachments[item];
			if (test != null)
				return test;

			item.Attach();

			_attachments[item] = item as DressupItemBinding;
			item.Item.gameObject.MoveToLayer(this.gameObject.layer);

			foreach (var a in _attachments.Keys.Where(key => key != item))
			{
				a.Refresh();
			}

			
			return item;
		}

		private void PutUnderwear(AttachmentPoint point)
		{
			var uw = _underwear[point];

			Attach(uw);
		}

		/// <summary>
		/// Detaches without MakeDecent because its caller is about to cover the point with another
		/// item.
		/// </summary>
		private void RemoveUnderwear(AttachmentPoint point)
		{
			var uw = _underwear[point];
			if (uw == null)
			{
				Logger.LogWarning(LoggerModules.AvatarSystem, string.Format("trying to remove a null underwear binding from point {0}", point.Name));
				return;
			}
			Detach(uw, false);
		}

		/// <summary>
		/// Registers the item on each of its points, first taking off the underwear from any point
		/// that was empty. An already attached item returns its existing binding and does not
		/// register its points again.
		/// </summary>
		public IDressupItemBinding Attach(IDressupItemBinding item, IEnumerable<AttachmentPoint> itemPoints)
		{
			DressupItemBinding test = _attachments[item];
			if (test != null)
				return test;

			foreach (var point in itemPoints)
			{
				var current = _pointsToItems[point];
				if (current.Count == 0)
				{
						if (_underwear.ContainsKey(point))
						RemoveUnderwear(point);
				}		
				current.Add(item);
			}

			Attach(item);
			return item;
		}

		/// <summary>
		/// Removes the binding, refreshes the rest, and clears it from every point list. With
		/// handleDecency, any point left empty gets its underwear back.
		/// </summary>
		private void Detach(IDressupItemBinding attachedObject, bool handleDecency)
		{
			if (attachedObject == null)
			{
				Logger.LogWarning(LoggerModules.AvatarSystem, string.Format("avatar {0} trying to detach a null object", name));
				return;
			}
			if (!_attachments.ContainsKey(attachedObject))
			{
				Logger.LogWarning(LoggerModules.AvatarSystem, string.Format("avatar {0} trying to detach binding for item {1}, which does not appear to be attached!", name, attachedObject.Item.name));
				return;
			}

			attachedObject.Detach();
			
			_attachments.Remove(attachedObject);

			foreach (var key in _attachments.Keys)
			{
				key.Refresh();
			}

			foreach (var list in _pointsToItems.Values)
			{	
				if (list.Contains(attachedObject))
					list.Remove(attachedObject);
			}

			if (handleDecency)
				MakeDecent();
		}

		public void Detach(IDressupItemBinding attachedObject)
		{
			Detach(attachedObject, true);
		}

		/// <summary>
		/// Applies a record shaped property → mesh name → material name → value, such as the one
		/// SetColor(target, color) returns, to avatar materials that have the property.
		/// </summary>
		private void SetProperty(DataElement value, Action<Material, string, string> setter)
		{
			foreach (KeyValuePair<string, DataElement> prop in value)
			{
				foreach (var mesh in Meshes)
				{
					foreach (var material in mesh.materials)
					{
						if (material.HasProperty(prop.Key))
						{
							setter(material, prop.Key, (string)prop.Value[mesh.name][material.name]);
						}
					}
				}
			}
		}

		public void SetColor(DataElement color)
		{
			SetProperty(color, (m, p, v) => m.SetColor(p, v.HexToColor()));
		}

		/// <summary>
		/// Sets the color on every matching property of the avatar meshes and of each attached
		/// item's meshes. It records each old value as hex for SetColor(DataElement). The null
		/// target returns DataElement.Null.
		/// </summary>
		public DataElement SetColor(CustomizationTarget target, Color color)
		{
			//search all materials.
			var undo = new DataObject();
			if (target == CustomizationTarget.NullTarget)
			{
				Logger.LogWarning(LoggerModules.AvatarSystem, string.Format("unknown shader property for customization target {0}", target));
				return DataElement.Null;
			}
			foreach (var property in target.ColorProperties)
			{
				undo[property] = new DataObject();
				foreach (var mesh in Meshes)
				{
					undo[property][mesh.name] = new DataObject();
					foreach (var material in mesh.materials)
					{
						if (material.HasProperty(property))
						{
							undo[property][mesh.name][material.name] = material.GetColor(property).ToHex();
							material.SetColor(property, color);
						}
					}
				}
				foreach (var a in _attachments.Keys)
				{
					var item = a.Item;
					foreach (var mesh in item.GetComponentsInChildren<SkinnedMeshRenderer>())
					{
						undo[property][mesh.name] = new DataObject();
						foreach (var material in mesh.materials)
						{
							if (material.HasProperty(property))
							{
								undo[property][mesh.name][material.name] = material.GetColor(property).ToHex();
								material.SetColor(property, color);
							}
						}
					}
				}
			}
			return undo;
		}
	}
}
