/*
 * Get keeps one Layer per index in a static dictionary, so equal indices yield the same object.
 */
using System.Collections.Generic;

namespace TabTale.CityGirl
{
	/// <summary>
	/// A render layer by index (0-31); one instance per index.
	/// </summary>
	public class Layer
	{
		/// <summary>
		/// This must stay above Default, because static initializers run in order and Get needs the
		/// dictionary.
		/// </summary>
		private static readonly Dictionary<int, Layer> s_layers = new Dictionary<int, Layer>();

		public static readonly Layer Default = Get(0);

		private readonly int _index;

		private Layer(int index)
		{
			_index = index;
		}

		public int Index { get { return _index; } }

		public static Layer Get(int index)
		{
			Layer layer;
			if (!s_layers.TryGetValue(index, out layer))
			{
				layer = new Layer(index);
				s_layers[index] = layer;
			}
			return layer;
		}
	}
}
