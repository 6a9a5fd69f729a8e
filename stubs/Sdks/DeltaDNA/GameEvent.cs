// Stands in for the DeltaDNA analytics SDK's event builders: an event, its nested parameters and
// the products of a transaction hold what they are given; DDNA logs recorded events.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DeltaDNA
{
    /// <summary>Named values, written out as a JSON object.</summary>
    public class Params
    {
        readonly List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();

        public Params AddParam(string key, object value)
        {
            values.Add(new KeyValuePair<string, object>(key, value));
            return this;
        }

        public override string ToString()
        {
            return ToJson(this);
        }

        internal static string ToJson(object value)
        {
            if (value == null) return "null";
            var ps = value as Params;
            if (ps != null)
                return "{" + string.Join(",", ps.values.Select(kv => Quote(kv.Key) + ":" + ToJson(kv.Value))) + "}";
            var product = value as Product;
            if (product != null) return ToJson(product.ToParams());
            if (value is string) return Quote((string)value);
            if (value is bool) return (bool)value ? "true" : "false";
            var formattable = value as System.IFormattable;
            if (formattable != null && !(value is System.Enum)) return formattable.ToString(null, CultureInfo.InvariantCulture);
            return Quote(value.ToString());
        }

        static string Quote(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }

    /// <summary>An analytics event: a name and its parameters.</summary>
    public class GameEvent
    {
        readonly Params parameters = new Params();

        public GameEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public GameEvent AddParam(string key, object value)
        {
            parameters.AddParam(key, value);
            return this;
        }

        public override string ToString()
        {
            return "{\"eventName\":" + Params.ToJson(Name) + ",\"eventParams\":" + parameters + "}";
        }
    }

    /// <summary>What a transaction spent or received: real money, virtual currencies and items.</summary>
    public class Product
    {
        string realCurrencyType;
        int realCurrencyAmount;
        readonly List<Params> virtualCurrencies = new List<Params>();
        readonly List<Params> items = new List<Params>();

        /// <summary>The amount is in the currency's minor units (cents).</summary>
        public Product SetRealCurrency(string currencyType, int amount)
        {
            realCurrencyType = currencyType;
            realCurrencyAmount = amount;
            return this;
        }

        public Product AddVirtualCurrency(string name, string type, int amount)
        {
            virtualCurrencies.Add(new Params()
                .AddParam("virtualCurrencyName", name)
                .AddParam("virtualCurrencyType", type)
                .AddParam("virtualCurrencyAmount", amount));
            return this;
        }

        public Product AddItem(string name, string type, int amount)
        {
            items.Add(new Params()
                .AddParam("itemName", name)
                .AddParam("itemType", type)
                .AddParam("itemAmount", amount));
            return this;
        }

        internal Params ToParams()
        {
            var p = new Params();
            if (realCurrencyType != null)
                p.AddParam("realCurrency", new Params()
                    .AddParam("realCurrencyType", realCurrencyType)
                    .AddParam("realCurrencyAmount", realCurrencyAmount));
            foreach (var vc in virtualCurrencies) p.AddParam("virtualCurrency", vc);
            foreach (var item in items) p.AddParam("item", item);
            return p;
        }

        public override string ToString()
        {
            return Params.ToJson(this);
        }
    }
}
