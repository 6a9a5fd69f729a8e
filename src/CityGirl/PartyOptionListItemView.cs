/*
 * List item for an event-feature option. It shows the option's name and first cost, colours itself
 * by affordability, and marks itself locked when the player fails the config's restrictions.
 * Affordability is judged on the party's running total costs plus this option's own costs, so the
 * list re-runs RefreshAffordability as the party changes. The list view reads IsLocked and
 * IsAffordable when an item is toggled, and calls ShowLockedTooltip and
 * RefreshEnabledStateForTutorial on it.
 */
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale.Monetization;

namespace TabTale.CityGirl
{
	public class PartyOptionListItemView : GameView, IIdentifiable<string>, IGenericListData<EventFeatureData>
	{
		private EventFeatureData _data;
		public Text NameLabel;
		public Text PriceAmmountLabel;
		public Image PriceIconLabel;
		public Toggle toggle;
		public Animator animator;
		public CanvasGroup PriceGroup;
		public TutorialHand tutorialHand;
		public GameObject lockIcon;
		public GameObject lockTooltip;		
		public Text lockTooltipText;
		public Animator  lockTooltipAnimator;
		public string lockedTooltipShowTrigger;
		public string lockedTooltipHideTrigger;
		public AudioClip lockedSound;

		[Inject] public CurrencyStateModel currencyStateModel {get;set;}
		[Inject] public PartyCreateService partyCreateService {get;set;}
		[Inject] public PlayerStateModel playerStateModel {get;set;}
		private bool _isAffordable;
		
		public bool IsLocked { get; private set; }
		public EventFeatureData Data {
			get {
				return _data;
			}
		}
		public bool IsAffordable {
			get {
				return _isAffordable;
			}
		}

		public void SetData (EventFeatureData data)
		{
			_data = data;
			RefreshViews ();
		}

		/// <summary>
		/// Normal dark grey price colour; red replaces it when the option is unaffordable.
		/// </summary>
		Color32 priceTextColor = new Color32 (71, 71, 71, 255);

		void RefreshViews ()
		{
			SetName ();
			SetPrice ();
			RefreshAffordability ();
			RefreshLockState();
		}

		/// <summary>
		/// Only locks, never unlocks. The tooltip text is built from the first restriction only, as
		/// its type and value joined by a space. The click sound is swapped for the locked sound,
		/// which needs a PointerClickSound on this object.
		/// </summary>
		void RefreshLockState()
		{
			if (!playerStateModel.CanPlayerMatchRestrictions(_data.GetConfig().restrictions))
			{
				IsLocked = true;
				lockIcon.SetActiveSafe(true);
				var res = _data.GetConfig ().restrictions[0];
				lockTooltipText.text = res.type + " " + res.value;
				GetComponent<PointerClickSound>().sound = lockedSound;
			}
		}


		/// <summary>
		/// Does nothing while the tooltip is already active, so repeated taps don't stack timers.
		/// It hides after 3 s, through the hide trigger if an animator is set or else by
		/// deactivating the tooltip.
		/// </summary>
		public void ShowLockedTooltip()
		{
			if (!lockTooltip.activeInHierarchy)
			{
				lockTooltip.SetActiveSafe(true);
				if (lockTooltipAnimator != null)
				{
					lockTooltipAnimator.SetTrigger (lockedTooltipShowTrigger);
					LeanTween.delayedCall (this.gameObject, 3.0f, () => {
						lockTooltipAnimator.SetTrigger (lockedTooltipHideTrigger);
					});
				}
				else
				{
					LeanTween.delayedCall (this.gameObject, 3.0f, () => {
						lockTooltip.SetActiveSafe(false);
					});
				}
			}
		}

		/// <summary>
		/// Cancels any pending LeanTween calls on this object, such as the tooltip hide, when the
		/// view unregisters.
		/// </summary>
		protected override void OnUnRegister ()
		{
			base.OnUnRegister ();
			LeanTween.cancel(this.gameObject);
		}

		/// <summary>
		/// Adds this option's costs to the party's current total and asks the currency model
		/// whether the player can pay the sum. For example, a party total of 100 cash plus an
		/// option costing 50 needs 150. An unaffordable option turns its name and price red.
		/// </summary>
		public void RefreshAffordability ()
		{
			List<CostData> costList = new List<CostData> ();
			costList = CostData.AddCosts (partyCreateService.GetPartyTotalCosts (), _data.GetConfig ().costs);
			_isAffordable = currencyStateModel.CanPlayerAffordCosts (costList);
			if (!_isAffordable) {
				NameLabel.color = Color.red;
				PriceAmmountLabel.color = Color.red;
			} else {
				NameLabel.color = Color.white;
				PriceAmmountLabel.color = priceTextColor;
			}
		}

		/// <summary>
		/// The item whose id matches stays active. Every other item disables its toggle, hides its
		/// tutorial hand and, after 0.1 s, switches its animator from 'Normal' to 'Disabled'.
		/// </summary>
		public void RefreshEnabledStateForTutorial (string id)
		{
			if (_data.id == id) {
				return;
			}
			GameApplication.Instance.CoroutineFactory.DelayAction (() => {
				animator.ResetTrigger ("Normal");
				animator.SetTrigger ("Disabled");
			}, 0.1f);
			toggle.enabled = false;
			var hand = GetComponentInChildren<TutorialHand> ();
			if (hand != null) {
				hand.gameObject.SetActive (false);
			}
		}
 

		void SetName ()
		{
			// Appends " Party" only to options of type "Theme".
			NameLabel.text = _data.GetConfig ().name + (_data.IsOfType ("Theme") ? " Party" : string.Empty);
		}

		void SetPrice ()
		{
			// The price group is shown only when the first cost has a value above zero; otherwise
			// the amount is set to "0" and the group is hidden. In both cases the group never
			// takes input.
			if (_data.GetConfig () != null && _data.GetConfig ().costs != null && _data.GetConfig ().costs.Count > 0 && _data.GetConfig ().costs [0].value > 0) {
				PriceGroup.alpha = 1;
				PriceGroup.interactable = false;
				PriceGroup.blocksRaycasts = false;
				PriceAmmountLabel.text = _data.GetConfig ().costs [0].value.ToString ();
				SetPriceIcon (_data.GetConfig ().costs [0].GetIconPath ());
			} else {
				PriceAmmountLabel.text = "0";
				PriceGroup.alpha = 0;
				PriceGroup.interactable = false;
				PriceGroup.blocksRaycasts = false;
			}
		}

		/// <summary>
		/// An empty path is skipped silently. When no sprite loads from the path, an error is
		/// logged and the current sprite is kept.
		/// </summary>
		void SetPriceIcon (string path)
		{
			if (string.IsNullOrEmpty (path))
				return;
			var spr = GameApplication.Instance.AssetManager.GetResource<Sprite> (path);
			if (spr == null)
				Debug.LogError ("PartyOptionListItemView view, sprite for icon is null at: " + path);
			else
				PriceIconLabel.sprite = spr;
		}

		public string GetId ()
		{
			return _data.id;
		}
		public bool Identify (string other)
		{
			return GetId () == other;
		}

		public TutorialHand ShowTutorialHand ()
		{
			tutorialHand.Show ();
			return tutorialHand;
		}
	}
}
