/*
 * One item requirement of a job: index, type, optional target and tags, the style points it is
 * worth and a description. ToString prints target and tags only when they are non-empty. Clone
 * copies every field.
 */
namespace TabTale.CityGirl
{
	[System.Serializable]
	public class ItemRestrictionData
	{
		public int index;
		public string type;
		
		public string target;
		public string tags;

		public int stylePoints;
		public string description = string.Empty;

		public override string ToString()
		{
			// Example: index 2, type "Outfit", target "Top", empty tags and 5 points prints as
			// [2]Outfit: target=Top stylePoints=5 description="".
			return "[" + index + "]" + type + ":" + (!target.IsNullOrEmpty()?" target="+target:string.Empty) + (!tags.IsNullOrEmpty() ?" tags="+tags:string.Empty) + " stylePoints="+stylePoints+" description=\""+description+"\"";
		}

		public ItemRestrictionData Clone()
		{
			ItemRestrictionData newData = new ItemRestrictionData();
			
			newData.index = this.index;
			newData.type = this.type;
			newData.target = this.target;
			newData.tags = this.tags;
			newData.stylePoints = this.stylePoints;
			newData.description = this.description;

			return newData;
		}
	}
}
