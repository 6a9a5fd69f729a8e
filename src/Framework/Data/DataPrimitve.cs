namespace TabTale.Data
{
	/// <summary>
	/// A string, number or boolean, kept as its text.
	/// </summary>
	public class DataPrimitve : DataElement
	{
		private readonly DataType _type;
		private readonly string _text;

		public DataPrimitve(string value)
			: this(value, DataType.String)
		{
		}

		internal DataPrimitve(string text, DataType type)
		{
			_text = text;
			_type = type;
		}

		public override DataType Type
		{
			get { return _type; }
		}

		internal string Text
		{
			get { return _text; }
		}

		internal override void WriteJson(System.Text.StringBuilder writer)
		{
			if (_type == DataType.String)
				DataJsonWriter.WriteString(writer, _text);
			else
				writer.Append(_text);
		}
	}
}
