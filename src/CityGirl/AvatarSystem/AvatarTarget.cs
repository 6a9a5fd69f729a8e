/*
 * Gives each named target an id and registers it in one static name map shared by all subclasses,
 * so that Get can look up targets by name.
 */
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	public class AvatarTarget
	{
		private string _id;
		private string _name;

		protected static DefaultingDictionary<string,AvatarTarget> s_nameToReaction;

		protected AvatarTarget(string id, string name)
		{
			_id=id;
			_name = name;
			s_nameToReaction[name] = this;
		}

		/// <summary>
		/// The id also serves as the name.
		/// </summary>
		protected AvatarTarget(string id) : this(id, id)
		{
		}

		/// <summary>
		/// Runs before any constructor, so the map exists before the first registration.
		/// </summary>
		static AvatarTarget()
		{
			s_nameToReaction = new DefaultingDictionary<string, AvatarTarget>(null);
		}

		public string Id { get { return _id; } }
		public string Name { get { return _name; } }

		public static AvatarTarget Get (string name)
		{
			var r = s_nameToReaction[name];
			return r;
		}
	}
}
