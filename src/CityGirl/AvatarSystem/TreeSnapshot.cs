using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	/// <summary>
	/// The shape of a transform tree as it was when the snapshot was taken: later children
	/// (attached item parts) do not show in it. Children are keyed by object name.
	/// </summary>
	public class TreeSnapshot
	{
		private readonly Transform _root;
		private readonly IDictionary<string, TreeSnapshot> _children = new Dictionary<string, TreeSnapshot>();

		public TreeSnapshot(Transform root)
		{
			_root = root;
			if (root == null)
				return;
			foreach (var child in root.GetChildren())
			{
				// Two children with one name: the first one wins, as a name lookup would.
				if (!_children.ContainsKey(child.gameObject.name))
					_children[child.gameObject.name] = new TreeSnapshot(child);
			}
		}

		public Transform Root { get { return _root; } }

		public IDictionary<string, TreeSnapshot> Children { get { return _children; } }
	}

	/// <summary>
	/// Finds the lowest common ancestor of transforms, below a given top.
	/// </summary>
	public class LCAFinder
	{
		private readonly Transform _top;

		public LCAFinder(Transform top)
		{
			_top = top;
		}

		/// <summary>
		/// The deepest transform that is an ancestor of (or is) every given one; the top when they
		/// share nothing below it, null when none are given.
		/// </summary>
		public Transform FindLCA(Transform[] nodes)
		{
			var paths = nodes.Where(n => n != null).Select(PathFromTop).ToList();
			if (paths.Count == 0)
				return null;
			Transform lca = _top;
			for (int depth = 0; paths.All(p => p.Count > depth && p[depth] == paths[0][depth]); depth++)
				lca = paths[0][depth];
			return lca;
		}

		private List<Transform> PathFromTop(Transform node)
		{
			var path = new List<Transform>();
			for (var t = node; t != null && t != _top; t = t.parent)
				path.Insert(0, t);
			return path;
		}
	}
}
