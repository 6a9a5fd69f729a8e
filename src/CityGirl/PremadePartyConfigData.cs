/*
 * Describes one premade party entry (theme, dress code, catering, minimum level and optional cost)
 * as a serializable config record. The record is keyed by id, read from the table
 * "premade_party_config" and reported as not local. Clone builds a fresh record field by field and
 * copies cost through cost.Clone() instead of sharing the reference.
 */
using System;


namespace TabTale.CityGirl
{
    [System.Serializable]
    public class PremadePartyConfigData : IConfigData
    {
        public string id;
        public int index;
        public string theme;
        public string dresscode;
        public string catering;
        public int minLevel;
        public CostData cost;

        public string ToLogString()
        {
            // A null cost is logged as "no cost" rather than throwing.
            return "[" + this.index + "] minLevel=" + this.minLevel + " theme=" + this.theme + " catering=" + catering + " dresscode=" + this.dresscode + " cost=" + (this.cost == null ? "no cost" : this.cost.ToString());
        }
        public IConfigData Clone()
        {
            PremadePartyConfigData data = new PremadePartyConfigData();
            data.id = id;
            data.catering = this.catering;
            data.theme = this.theme;
            data.dresscode = this.dresscode;
            data.minLevel = this.minLevel;
            data.cost = this.cost != null ? this.cost.Clone() : null;
            return data;
        }
        public bool IsLocal()
        {
            return false;
        }
        public string GetTableName()
        {
            return "premade_party_config";
        }
        
        public string GetId()
        {
            return id;
        }
        
    }
}
