using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.Events;
#endif

namespace TabTale.CityGirl
{
	public class RankCarouselView : MonoBehaviour
	{
		public List<CarouselStarView> rankStars;
		public int myRank = 1;
		private List<CarouselStarView> orderedList;
		private float[] ScaleByDistanceArray = { 1.799867f, 1.529281f, 1.278261f, .9724051f, .7793129f };
		private int[,] PositionXByRank = new int[5, 5]
		{
			{-217, -47, 99, 220, 306},
			{-234, -61, 93, 208, 297},
			{-273, -138, 0, 150, 275},
			{-292, -188, -56, 95, 255},
			{-302, -201, -71,  79, 240} 
		};
		



		// Mono
		void Awake()
		{
			Init();
		}

		void OnValidate()
		{
		}

		void Update()
		{
		}

		void Init()
		{
			// get all children views
			if(rankStars.Count == 0)
			{
				rankStars = transform.GetChildren().Select(t => t.GetComponent<CarouselStarView>()).ToList();
				rankStars.Reverse();
			}

			SetDefaultStarValues();
		}
		public void SetData(int rank, bool animated = true)
		{
			if(rank == 0)
			{
				rank = 1;
			}
			myRank = rank;
			SetOrderedListByDistance(rank);
			SetStarViewsByRank(animated, rank);

		}

		void SetOrderedListByDistance(int rank)
		{
			// fill list by order of importenace

			orderedList = new List<CarouselStarView>();
			int mainIndex = rank - 1;
			int rightIndex = mainIndex - 1;
			int leftIndex = mainIndex + 1;
			orderedList.Add(rankStars[mainIndex]);

			while(orderedList.Count < rankStars.Count)
			{
				if(rightIndex >= 0)
				{
					orderedList.Add(rankStars[rightIndex]);
					rightIndex--;
				}

				if(orderedList.Count == rankStars.Count)
				{
					break;
				}

				if(leftIndex < rankStars.Count)
				{
					orderedList.Add(rankStars[leftIndex]);
					leftIndex++;
				}
				
			}
		}

		public void SetStarViewsByRank(bool animated, int rank)
		{
			// set view
			var mainStar = orderedList[0];
			mainStar.SetColor(Color.white);
			mainStar.ToggleGlow(true);

			for (int i = 0; i < orderedList.Count; i++)
			{
				var star = orderedList[i];
				if(i > 0)
				{
					star.SetColor(ColorUtils.HexToColor("858585"));
					star.ToggleGlow(false);
				}
				var scale = ScaleByDistanceArray[i];
				star.SetScale(scale, animated);
				var siblingIndex = orderedList.Count - i - 1;
				star.SetSiblingIndex(siblingIndex);
				var starIndex = rankStars.IndexOf(star);
				var posX = PositionXByRank[rank-1, starIndex];
				star.SetPosX(posX, animated);

			}
		}

		public GameObject GetMyRankStarView()
		{
			return orderedList[0].gameObject;
		}

		public void SetDefaultStarValues()
		{
			rankStars.ForEach(star =>{
				star.ToggleGlow(false);
			});
		}

		void OnDisable()
		{
			CancelInvoke();
			LeanTween.cancel(gameObject);
		}

	}
}
