/*
 * Shortens integers for display using K and M suffixes.
 */
using System;
namespace TabTale.CityGirl
{
	public static class NumberUtils 
	{
		/// <summary>
		/// Below 1000 a number is unchanged; otherwise it is scaled to thousands or millions. Under
		/// 10 of a unit one decimal is kept, otherwise it is truncated: 1234 gives "1.2K", 25999
		/// gives "25K", 12345678 gives "12M". Because "0.#" rounds, 9999 gives "10K".
		/// </summary>
		public static string FormatNumber( int number )
		{
			if( number < 1000 )
			{
				return number.ToString();
			}

			if( number < 10*1000*1000 )
			{
				var num = number * 1.0f / 1000.0f;
				if( num < 10.0f )
				{
					return String.Format("{0:0.#}",num) + "K";
				}

				return (int)num + "K";
			}

			var num2 = number * 1.0f / (1000.0f * 1000.0f);

			if( num2 < 10.0f )
			{
				return String.Format("{0:0.#}",num2) + "M";
			}

			return (int)num2 + "M";
		}
	}
}
