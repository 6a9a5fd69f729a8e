/*
 * A JSON array element that keeps its items in insertion order, enumerates them, and writes them
 * as JSON.
 */
using System.Collections;
using System.Collections.Generic;

namespace TabTale.Data
{
	/// <summary>
	/// A JSON array.
	/// </summary>
	public class DataArray : DataElement, IEnumerable<DataElement>
	{
		private readonly List<DataElement> _items = new List<DataElement>();

		public override DataType Type
		{
			get { return DataType.Array; }
		}

		internal void Add(DataElement item)
		{
			// A null item is stored as Null, so that WriteJson can call WriteJson on every item.
			_items.Add(item ?? Null);
		}

		public IEnumerator<DataElement> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		protected override IEnumerator EnumerateItems()
		{
			return _items.GetEnumerator();
		}

		internal override void WriteJson(System.Text.StringBuilder writer)
		{
			writer.Append('[');
			for (int i = 0; i < _items.Count; ++i)
			{
				// A comma goes before every item but the first, so three items write as [a,b,c].
				if (i > 0)
					writer.Append(',');
				_items[i].WriteJson(writer);
			}
			writer.Append(']');
		}
	}
}
