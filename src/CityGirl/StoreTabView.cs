/*
 * Store tab component identified by a string id, matched by exact string equality.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
	public class StoreTabView : MonoBehaviour, IIdentifiable<string>
	{
		public string id;

		public string GetId()
		{
			return id;
		}

		public bool Identify(string other)
		{
			return(id == other);
		}
	}
}
