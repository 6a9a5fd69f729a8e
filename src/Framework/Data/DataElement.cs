using System;
using System.Collections;
using System.Globalization;

namespace TabTale.Data
{
	/// <summary>
	/// A JSON-shaped value: an object (DataObject), an array (DataArray), a string, number or
	/// boolean (DataPrimitve), or Null. Reading never throws for a missing piece: the indexer of
	/// anything that has no such key gives Null, and Null's own indexer gives Null again, so
	/// element["a"]["b"] is safe on any shape.
	/// </summary>
	public abstract class DataElement : IEnumerable
	{
		/// <summary>
		/// The one Null element: a missing key, a JSON null, a null string. It is not a
		/// DataPrimitve, so "x as DataPrimitve" tells a present value from a missing one.
		/// </summary>
		public static readonly DataElement Null = new DataNull();

		public abstract DataType Type { get; }

		public bool IsNull
		{
			get { return Type == DataType.Null; }
		}

		/// <summary>
		/// Reads a member of an object; Null for anything else. Writing needs a DataObject.
		/// </summary>
		public virtual DataElement this[string key]
		{
			get { return Null; }
			set { throw new InvalidOperationException("cannot set key '" + key + "' on a " + Type + " element"); }
		}

		public virtual bool ContainsKey(string key)
		{
			return false;
		}

		/// <summary>
		/// Arrays enumerate their elements, objects their key/value pairs, the rest nothing.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return EnumerateItems();
		}

		protected virtual IEnumerator EnumerateItems()
		{
			yield break;
		}

		/// <summary>
		/// Parses JSON text; null for text that isn't JSON.
		/// </summary>
		public static DataElement Parse(string json)
		{
			if (json == null)
				return null;
			try
			{
				return new DataJsonReader(json).ReadDocument();
			}
			catch (FormatException)
			{
				return null;
			}
		}

		/// <summary>
		/// The element as JSON text.
		/// </summary>
		public override string ToString()
		{
			var writer = new System.Text.StringBuilder();
			WriteJson(writer);
			return writer.ToString();
		}

		internal abstract void WriteJson(System.Text.StringBuilder writer);

		/// <summary>
		/// The text of a primitive (numbers in invariant form, booleans as "true"/"false"); null
		/// for Null, objects and arrays.
		/// </summary>
		public static explicit operator string(DataElement element)
		{
			var primitive = element as DataPrimitve;
			return primitive == null ? null : primitive.Text;
		}

		public static explicit operator int(DataElement element)
		{
			return (int)ToDouble(element);
		}

		public static explicit operator long(DataElement element)
		{
			return (long)ToDouble(element);
		}

		public static explicit operator float(DataElement element)
		{
			return (float)ToDouble(element);
		}

		public static explicit operator double(DataElement element)
		{
			return ToDouble(element);
		}

		public static explicit operator bool(DataElement element)
		{
			var primitive = element as DataPrimitve;
			if (primitive == null)
				throw new InvalidCastException("not a primitive: " + element);
			if (primitive.Type == DataType.Boolean)
				return primitive.Text == "true";
			return bool.Parse(primitive.Text);
		}

		public static implicit operator DataElement(string value)
		{
			return value == null ? Null : new DataPrimitve(value);
		}

		private static double ToDouble(DataElement element)
		{
			var primitive = element as DataPrimitve;
			if (primitive == null)
				throw new InvalidCastException("not a number: " + element);
			return double.Parse(primitive.Text, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		private class DataNull : DataElement
		{
			public override DataType Type
			{
				get { return DataType.Null; }
			}

			internal override void WriteJson(System.Text.StringBuilder writer)
			{
				writer.Append("null");
			}
		}
	}
}
