using System.Collections;
using System.Collections.Generic;

namespace TabTale.Data
{
	/// <summary>
	/// A JSON object. Keys keep their insertion order; setting a key again replaces its value in
	/// place, and setting it to null stores Null.
	/// </summary>
	public class DataObject : DataElement, IEnumerable<KeyValuePair<string, DataElement>>
	{
		private readonly List<string> _keys = new List<string>();
		private readonly Dictionary<string, DataElement> _values = new Dictionary<string, DataElement>();

		public override DataType Type
		{
			get { return DataType.Object; }
		}

		public override DataElement this[string key]
		{
			get
			{
				DataElement value;
				return _values.TryGetValue(key, out value) ? value : Null;
			}
			set
			{
				if (!_values.ContainsKey(key))
					_keys.Add(key);
				_values[key] = value ?? Null;
			}
		}

		/// <summary>
		/// For collection initializers; a key already present is replaced.
		/// </summary>
		public void Add(string key, DataElement value)
		{
			this[key] = value;
		}

		public override bool ContainsKey(string key)
		{
			return _values.ContainsKey(key);
		}

		public IEnumerable<DataElement> Values
		{
			get
			{
				foreach (string key in _keys)
					yield return _values[key];
			}
		}

		public IEnumerator<KeyValuePair<string, DataElement>> GetEnumerator()
		{
			foreach (string key in _keys)
				yield return new KeyValuePair<string, DataElement>(key, _values[key]);
		}

		protected override IEnumerator EnumerateItems()
		{
			return GetEnumerator();
		}

		internal override void WriteJson(System.Text.StringBuilder writer)
		{
			writer.Append('{');
			for (int i = 0; i < _keys.Count; ++i)
			{
				if (i > 0)
					writer.Append(',');
				DataJsonWriter.WriteString(writer, _keys[i]);
				writer.Append(':');
				_values[_keys[i]].WriteJson(writer);
			}
			writer.Append('}');
		}
	}
}
