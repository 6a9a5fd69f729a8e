/*
 * List item for a premade party. SetData stores the config and sets the label to its theme
 * followed by " Party", while the price group stays hidden and takes no input. The config's id is
 * what the list uses to identify and match items.
 */
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale.Monetization;

namespace TabTale.CityGirl
{
	public class PartyOneTapListItemView : GameView, IIdentifiable<string>, IGenericListData<PremadePartyConfigData>
	{
		public Text NameLabel;
		public Text PriceAmmountLabel;
		public Image PriceIconLabel;
		public CanvasGroup PriceGroup;
		private PremadePartyConfigData _data;
		private bool _isAffordable;
		public PremadePartyConfigData Data {
			get {
				return _data;
			}
		}
		public bool IsAffordable {
			get {
				return _isAffordable;
			}
		}

		public void SetData (PremadePartyConfigData data)
		{
			_data = data;
			RefreshViews ();
		}

		void RefreshViews ()
		{
			SetName ();
			SetPrice ();
			SetCateringIcon ();
			RefreshAffordability ();
		}

		public void RefreshAffordability ()
		{
		}


		void SetName ()
		{
			// For example, a theme of "Beach" shows "Beach Party".
			NameLabel.text = _data.theme + " Party";
		}

		void SetCateringIcon ()
		{
			
		}

		void SetPrice ()
		{
			PriceGroup.alpha = 0;
			PriceGroup.interactable = false;
			PriceGroup.blocksRaycasts = false;
		}

		void SetPriceIcon (string path)
		{
		}

		public string GetId ()
		{
			return _data.id;
		}
		public bool Identify (string other)
		{
			return GetId () == other;
		}
	}
}
