using UnityEngine;

namespace TabTale
{
	/// <summary>
	/// Marks an inspector field that shows state and is not for editing.
	/// </summary>
	public class ReadOnlyAttribute : PropertyAttribute
	{
	}
}
