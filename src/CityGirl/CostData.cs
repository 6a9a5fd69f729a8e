/*
 * CostData describes a price or amount as a resource type paired with an integer value, and its
 * static helpers work on lists of such entries. AddCosts merges a second list into the first by
 * type. GiveDiscount lowers every value in place by a percentage, rounding up. GetCostValue reads
 * the value for one type, and GetIconPath maps the known resource types to an icon path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale;
using UnityEngine;

namespace TabTale.CityGirl
{
    [Serializable]
    public class CostData
    {
        public string type = string.Empty;
        public int    index;
        public int value;

        public CostData()
        {
            type  = string.Empty;
            value = 0;
        }

        public CostData(string costType)
        {
            type  = costType;
            value = 0;
        }

        public CostData(string costType, int costValue)
        {
            type  = costType;
            value = costValue;
        }

        public override string ToString()
        {
            // Formats as "[index]type=value", the form GiveDiscount writes into its log line.
            return "[" + index + "]" + type + "=" + value;
        }

        /// <summary>
        /// Copies type and value only; the copy's index starts at 0.
        /// </summary>
        public CostData Clone()
        {
            return new CostData(type, value);
        }

        /// <summary>
        /// Returns the value of the first entry whose type matches, or 0 when the list is null or
        /// has no such entry.
        /// </summary>
        public static int GetCostValue(List<CostData> costs, string costType)
        {
            if (costs == null)
                return 0;

            foreach (CostData cost in costs)
            {
                if (cost.type == costType)
                {
                    return cost.value;
                }
            }
            return 0;
        }

        public static bool IsDiamonds(CostData cost)
        {
            return cost.type == "Diamonds";
        }

        public static bool IsFree(CostData cost)
        {
            return cost.value == 0;
        }

        /// <summary>
        /// Mutates and returns costs1 itself when it is non-null. Each entry of costs2 is added to
        /// the first entry of the same type already in the result, or appended as a clone if there
        /// is none.
        /// </summary>
        public static List<CostData> AddCosts(List<CostData> costs1, List<CostData> costs2)
        {
            List<CostData> res = costs1 != null ? costs1 : new List<CostData>();

            if (costs2 == null)
                return res;

            foreach (CostData cost2 in costs2)
            {
              CostData sameType = res.FirstOrDefault(cost => cost.type == cost2.type);
              if (sameType == null)
              {
                  res.Add(cost2.Clone());
              }
              else
              {
                  sameType.value = sameType.value + cost2.value;
              }
            }

          return res;
        }

     public static bool GiveDiscount(ref List<CostData> costs, int discount)
     {
         string sb = "GiveDiscount before=";
         if (costs == null)
         {
             sb += "null ";
         }
         else
         {
             foreach (var dd in costs)
             {
                 sb += dd.ToString();
             }
         }

        // A discount outside 1..100 returns false and leaves the values unchanged, with nothing
        // logged.
        if (discount > 100 || discount <= 0)
            return false;

        double fraction = ((100f - discount) / 100f);

        sb += " discount=" + discount + " newPercentage=" + fraction + " after=";
        
        if (costs != null)
        {
            foreach (CostData cost in costs)
            {
                // Rounds up, so 15 at a 30% discount gives 1050 / 100.0 = 10.5, which becomes 11.
                // A discount of 100 gives 0. The long cast keeps the product from overflowing int.
                cost.value = (int)Math.Ceiling(cost.value * (long)(100 - discount) / 100.0);
            }
        }

         if (costs == null)
         {
             sb += "null ";
         }
         else
         {
             foreach (var dd in costs)
             {
                 sb += dd.ToString();
             }
         }

         Debug.Log(sb);
         return true;
     }

    /// <summary>
    /// Cash, Diamonds and Energy map to "ResIcons/" plus the type; any other type gets an empty
    /// string.
    /// </summary>
    public string GetIconPath()
    {
        switch(type)
        {
            case "Cash":
                return "ResIcons/" + type;
            case "Diamonds":
                return "ResIcons/" + type;
            case "Energy":
                return "ResIcons/" + type;
            default:
                return string.Empty;
        }
    }
  }
}
