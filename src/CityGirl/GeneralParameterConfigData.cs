using System;

namespace TabTale.CityGirl
{
	/// <summary>
	/// One general game setting: an id, a type tag ("string", "int", "bool" or "float") and the
	/// value as a string.
	/// </summary>
	[Serializable]
	public class GeneralParameterConfigData : IConfigData
	{
		public string id;
		public bool isLocal;
		public string value;
		public string type;

		public string GetTableName()
		{
			return "general_param_config";
		}

		public string GetId()
		{
			return id;
		}

		public bool IsLocal()
		{
			return isLocal;
		}

		public string ToLogString()
		{
			return "{ GeneralParameter: (" + type + ") \"" + id + "\"=\"" + value + "\" }";
		}

		public IConfigData Clone()
		{
			GeneralParameterConfigData clone = new GeneralParameterConfigData();

			clone.id = this.id;
			clone.isLocal = this.isLocal;
			clone.value = this.value;
			clone.type = this.type;

			return clone;
		}
	}
}
