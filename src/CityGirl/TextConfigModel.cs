/*
 * Resolves text strings from the loaded text configs, either by exact id or by picking at random
 * among ids that share a prefix, with fallback values when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
    public class TextConfigModel : ConfigModel<TextConfigData>
    {
        public string GetText(string id, string defaultValue= "")
        {
            TextConfigData data = _configs.FirstOrDefault( config => config.id == id );
            return ( data != null ) ? data.value : defaultValue;
        }

        public string GetTipText(string id, string defaultValue = "")
        {
            TextConfigData data = _configs.FirstOrDefault(config => config.id == id);
            // Same lookup as GetText, but every "<br>" in the value becomes a newline.
            return (data != null) ? data.value.Replace("<br>", "\n") : defaultValue;
        }

        public TextConfigData SelectFromPool(string poolSuffix)
        {
            // The parameter is matched as an id prefix via StartsWith; the result is a clone of
            // one random match, or null when no id matches.
            var items = _configs.Where(item => item.id.StartsWith(poolSuffix));
            var config = items.SelectRandom(1).FirstOrDefault();
            return config != null ? config.Clone() as TextConfigData : null;
        }
        
        public List<string> SelectFromPool(string poolSuffix, int count)
        {
            var result = _configs.Where(item => item.id.StartsWith(poolSuffix)).Select(item => item.value ).SelectRandom(count).ToList();

            // An empty pool yields the placeholder "Text". The list is then padded by repeating
            // its first entry until it holds count strings, so two picks for count 4 end with the
            // first pick repeated twice.
            if (result.Count() == 0)
            {
                result.Add("Text");
            }

            while (result.Count() < count)
            {
                result.Add(result.First().Clone() as string);
            }
            return result;
        }
    }
}
