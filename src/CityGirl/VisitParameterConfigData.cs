/*
 * Describes one visit parameter entry from the visit_param_config table, with an id, a value, a
 * type label and a local flag. Clone builds a new instance and copies all four fields into it.
 */
using System;

namespace TabTale.CityGirl
{
	[Serializable]
	public class VisitParameterConfigData : IConfigData
	{
		public VisitParameterConfigData()
		{
		}

		public string GetTableName()
		{
			return "visit_param_config";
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
			return "{ VisitParameter: (" + type  + ") \"" + id + "\"=\"" + value + "\" }";	
		}	

		public IConfigData Clone()
		{
			VisitParameterConfigData clone = new VisitParameterConfigData();

			clone.id = this.id;
			clone.isLocal = this.isLocal;
			clone.value = this.value;
			clone.type = this.type;
			
			return clone;
		}

		public string id;
		public bool isLocal;
		public string value;
		public string type;
	}
}
