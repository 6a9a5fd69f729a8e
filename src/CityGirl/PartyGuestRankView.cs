/*
 * Shows a guest's faceoff place, with set icons for first and second place and a generic icon with
 * the number for any other rank.
 */
using UnityEngine;
using TabTale.CityGirl;
using UnityEngine.UI;


namespace TabTale.CityGirl
{
	public class PartyGuestRankView : GameView
	{
		public Image icon;
		public Text rankTxt;

		/// <summary>
		/// Activates itself on every call; any rank other than 1 or 2, including 0 or negatives,
		/// takes the numbered branch.
		/// </summary>
		public void SetRank(int rank)
		{
			gameObject.SetActive (true);
	
			if (rank==1) 
			{
				IconUtils.LoadIcon(icon, "Party/FashionFaceoff/FF_1stPlace");
				rankTxt.enabled = false;
			} 
			else
			if (rank==2) 
			{
				IconUtils.LoadIcon(icon, "Party/FashionFaceoff/FF_2ndPlace");
				rankTxt.enabled = false;
			}
			else
			{
				IconUtils.LoadIcon(icon, "Party/FashionFaceoff/FF_lowPlace");
				rankTxt.enabled = true;
				rankTxt.text = rank.ToString ();
			}
		}

		public void Hide()
		{
			gameObject.SetActive (false);
		}

	}
}
