/*
 * Holds a visit count with its average, and maps between letter grades and scores. StringToGrade
 * turns a letter into its fixed threshold. GradeToString reads a comma-separated table of
 * letter:threshold pairs and returns the first letter, in table order, whose threshold is at or
 * above the average.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TabTale;
using System.Linq;


namespace TabTale.CityGirl
{
	[Serializable]
	public struct RatingData
	{
		public int visitCount;
		public double visitAverage;

		public override string ToString()
		{
			return "visitAverage=" + this.visitAverage + " visitCount=" + this.visitCount;
		}
	}
	public static class VisitGrades
	{
		public static float A = 4.5f;
		public static float B = 3.5f;
		public static float C = 2.5f;
		public static float F = 0f;
		
		
		public static float StringToGrade(string grade)
		{
			switch (grade)
			{
			
				case "A":
					return A;
					
				case "B":
					return B;
				
				case "C":
					return C;

				case "F":
					return F;
			}		
			// Any other input, lowercase letters included, falls back to B (3.5).
			return B;
		}
		
		public static string GradeToString(float avarageScore, string tableData)
		{
			string[] split = tableData.Split(',');
			
			List<Pair<string,float>> whatGrade = new List<Pair<string, float>>();
			
			foreach(string item in split)
			{
				string[] data = item.Split(':');
				Pair<string,float> gradePair = new Pair<string,float>(data[0],float.Parse(data[1], System.Globalization.CultureInfo.InvariantCulture));
				whatGrade.Add(gradePair);
			}
			
			// For "F:2.5,C:3.5,A:5" and an average of 3.0, F fails (3.0 > 2.5), so C is returned.
			Pair<string,float> grade  = whatGrade.FirstOrDefault(item => avarageScore <= item.Second);

			return grade.First;
		}

	}
}
