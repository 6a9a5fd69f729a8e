/*
 * Animates a step button between a compact closed look and an opened panel by tweening a
 * LayoutElement's preferred width with LeanTween and fading a set of CanvasGroups. A four-state
 * machine keeps open and close requests from overlapping, and subscribers learn when each
 * animation ends through the two events. The open width is measured once, on the first open, and
 * reused for every later tween.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class PartyStepActionButtonLayout : MonoBehaviour
	{

		[Header("Control:")]
		public float openAnimSec = 0.3f;

		public float fillAnimSec = 0.3f;

		/// <summary>
		/// When set, the layout starts Open, so DoOpenAnim returns at once and DoCloseAnim always
		/// bails out.
		/// </summary>
		public bool isAllWaysOpen = false;

		public ScrollRect scrollRect;

		[Header("Components:")]
		public GameObject button;
		public Text titleTxt;

		public GameObject opened;
		public GameObject closed;

		public LayoutElement layoutElement;
		public CanvasGroup[] fadeinElements;

		public GameObject openTip;

		public Animator closedButtonAnimator;

		/// <summary>
		/// -1 marks the open width as not yet measured.
		/// </summary>
		private float _width = -1;
		private States _state = States.Closed;

		/// <summary>
		/// Empty delegates let the completion callbacks run even with no subscribers.
		/// </summary>
		private Action _onOpenAnimationComplete = () => { };
		private Action _onCloseAnimationComplete = () => { };

		public event Action OnOpenAnimationComplete
		{
			add { _onOpenAnimationComplete += value; }
			remove { _onOpenAnimationComplete -= value; }
		}

		public event Action OnCloseAnimationComplete
		{
			add { _onCloseAnimationComplete += value; }
			remove { _onCloseAnimationComplete -= value; }
		}

		void Awake()
		{
			if (isAllWaysOpen)
			{
				_state = States.Open;
			}
		}

		public void SetTitle(string title)
		{
			titleTxt.text = title;
		}

		public void Reset()
		{
			if (opened != null)
			{
				opened.SetActive(false);
				openTip.SetActiveSafe(false);
			}
			if (closed != null)
			{
				closed.SetActive(true);
			}
		}

		public void OnOpenClick()
		{
			DoOpenAnim();
		}

		public void DoOpenAnim()
		{
			// Opening is accepted only from Closed; taps during Opening or Open are ignored.
			if (_state != States.Closed)
			{
				return;
			}

			LeanTween.cancel(gameObject);

			_state = States.Opening;
			StartCoroutine(DoOpenAnimCoro());
		}

		private IEnumerator DoOpenAnimCoro()
		{
			CanvasGroup openCanvas = opened.GetComponent<CanvasGroup>();

			// The panel is activated but invisible for one frame so the layout can compute its
			// rect before the closed view is swapped out.
			opened.SetActive(true);
			openCanvas.alpha = 0;
			openTip.SetActiveSafe(true);

			yield return null;

			closed.SetActive(false);
			openCanvas.alpha = 1;

			// First open only: capture the laid-out width, snap to 103 as the tween start and hide
			// the fade elements. E.g. a measured width of 400 tweens 103 to 400 over openAnimSec.
			if (_width == -1)
			{
				RectTransform rectTransform = layoutElement.transform as RectTransform;

				_width = rectTransform.rect.width;
				UpdateLayoutWidth(103);

				UpdateFadein(0f);
			}

			LeanTween.value(gameObject, UpdateLayoutWidth, layoutElement.preferredWidth, _width, openAnimSec)
				.setOnComplete(OnOpenAnimComplete);
			// With openAnimSec 0.3, the fade starts at 0.225 s and lasts 0.15 s, ending 0.075 s
			// after the width tween.
			LeanTween.value(gameObject, UpdateFadein, Alpha, 1f, openAnimSec * 0.5f)
				.setDelay(0.75f * openAnimSec);
		}

		private void OnOpenAnimComplete()
		{
			_state = States.Open;

			// A preferredWidth of -1 switches the LayoutElement override off, so the element takes
			// its natural layout width.
			UpdateLayoutWidth(-1); //Hack to make sure that width is set to preffered value

			if (_onOpenAnimationComplete != null)
			{
				_onOpenAnimationComplete();
			}
		}

		public void DoCloseAnim()
		{
			if (isAllWaysOpen)
			{
				return;
			}

			// Closing is allowed from Opening; cancelling the open tween also stops its completion
			// callback.
			if (_state == States.Closed || _state == States.Closing)
			{
				return;
			}

			_state = States.Closing;

			LeanTween.cancel(gameObject);

			LeanTween.value(gameObject, UpdateLayoutWidth, _width, 0, openAnimSec)
				.setOnComplete(OnCloseAnimComplete);
			// The fade-out takes a quarter of openAnimSec, e.g. 0.075 s of the 0.3 s width tween.
			LeanTween.value(gameObject, UpdateFadein, Alpha, 0f, openAnimSec * 0.25f);
		}

		private void OnCloseAnimComplete()
		{
			_state = States.Closed;

			opened.SetActive(false);
			closed.SetActive(true);
			openTip.SetActiveSafe(false);

			if (_onCloseAnimationComplete != null)
			{
				_onCloseAnimationComplete();
			}
		}

		private void UpdateLayoutWidth(float val)
		{
			layoutElement.preferredWidth = val;
		}

		private void UpdateFadein(float val)
		{
			Alpha = val;
		}

		/// <summary>
		/// The getter reads only the first element, so fadeinElements must not be empty; the setter
		/// keeps every element in step.
		/// </summary>
		private float Alpha
		{
			get
			{
				return fadeinElements[0].alpha;
			}
			set
			{
				for (int i = 0; i < fadeinElements.Length; i++)
				{
					fadeinElements[i].alpha = value;
				}
			}
		}

		public bool IsOpen
		{
			get
			{
				return _state == States.Open;
			}
		}

		private enum States
		{
			Closed, Opening, Open, Closing
		}
	}
}
