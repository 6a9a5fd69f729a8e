/*
 * Cycles text tips in a canvas group, once StartShowingTips is called. Each round sets the next
 * tip, fades it in over 0.1 s, waits showTime, fades it out and waits hideTime, repeating forever.
 * The first tip is picked at random and later ones follow in list order, wrapping around at the
 * end.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class RandomTipSelector : MonoBehaviour
	{
		public float showTime;
		public float hideTime;
		public Text text;
		public CanvasGroup canvasGroup;

		/// <summary>
		/// -1 marks that no tip has been chosen yet, which triggers the random first pick.
		/// </summary>
		private int _currentRandomIndex = -1;

		String[] tips = new String[]
		{
			"You were born to be real, not perfect.",
			"If you obey all the rules, you miss all the fun.",
			"Be a first-rate version of you, not a second-rate version of somebody else.",
			"Don't compromise yourself. You are all you've got.",
			"The question isn’t who’s going to let me; it’s who’s going to stop me.",
			"Get a perfect score on the style meter to earn gems!",
			"Change your hairstyle, makeup, nails & more in the beauty salon.",
			"I am a woman. What’s your super power?",
			"Changing outfits every day helps getting better style score.",
			"Girls compete with each other. Women empower each other.",
			"Each hairstyle comes in a range of colors. Just scroll & choose.",
			"When shopping in the mall, rotate to see each item from all angles.",
			"I never lose. I either win or I learn.",
			"There is no force more powerful than a woman determined to rise."
		};


		void Start()
		{
		}

		public void StartShowingTips()
		{
			// Each call starts another independent loop; a loop runs until the object is
			// deactivated or destroyed.
			StartCoroutine(UpdateTip());
		}

		private string GetRandomTip()
		{
			if(_currentRandomIndex == - 1)
			{
				_currentRandomIndex = UnityEngine.Random.Range(0, tips.Length);
			}
			else
			{
				// After the random start, tips advance in order; with 14 tips, index 13 wraps to
				// 0.
				_currentRandomIndex = (_currentRandomIndex+1)%tips.Length ;
			}

			return  (tips[_currentRandomIndex]);
		}

		private string SelectTip()
		{
			String result = GetRandomTip();

			return result;
		}

		void Show()
		{
			// Fades in over a fixed 0.1 s, separate from showTime, which only sets how long the
			// tip stays visible.
			LeanTween.value(gameObject,UpdateAlpha,0.0f,1.0f,0.1f);	
		}

		void UpdateAlpha(float val)
		{
			canvasGroup.alpha = val;
		}

		void Hide()
		{
			LeanTween.value(gameObject,UpdateAlpha,1.0f,0.0f,0.1f);	
		}
	
		IEnumerator UpdateTip()
		{
			while(true)
			{
				text.text = SelectTip();
				Show();
				yield return new WaitForSeconds(showTime);
				Hide();
				yield return new WaitForSeconds(hideTime);
			}
		}
	}
}
