/*
 * Displays one store entry. StoreItemData holds an id and display-ready price and product strings,
 * and StoreItemView copies them into its labels through SetData. On Start the view activates the
 * art variation picked by an engage parameter or a configured default. Clicking the child button
 * raises clickEvent with the view, and GetId and Identify let a list find views by id.
 */
using System;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class StoreItemData
	{
		public string id;

		public string price;

		public string product;

		public StoreItemData(string id, int price, int product)
		{
			this.id = id;
			// The "n0" format adds group separators and drops decimals, using the current culture;
			// for example, 1500 becomes "1,500" in en-US.
			this.price = string.Format("{0:n0}", price);
			this.product = string.Format("{0:n0}", product);
		}

		public StoreItemData(string id, string price, int product)
		{
			this.id = id;
			// This overload keeps the price text exactly as given.
			this.price = price;
			this.product = string.Format("{0:n0}", product);
		}
	}

	public class StoreItemView : GameView, IIdentifiable<string>, IGenericListData<StoreItemData>
	{
		private string _id;

		public GameObject variationNone;

		public GameObject variation1;

		public GameObject variation2;

		public GameObject variation3;

		public Text uiPrice;

		public Text uiProductVarNone;

		public Text uiProductVar1;

		public Text uiProductVar2;

		public Text uiProductVar3;

		private Button uiBuyButton;

		/// <summary>
		/// The empty default delegate lets OnBuyButtonClick invoke the event without a null check.
		/// </summary>
		public event Action<StoreItemView> clickEvent = delegate(StoreItemView s)
		{
		};

		[Inject]
		public DeltaDNAEngageModel deltaDNAEngageModel
		{
			get;
			set;
		}

		[Inject]
		public GeneralParameterConfigModel generalParameter
		{
			get;
			set;
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			// Only the first Button found on this object or its children gets the handler.
			uiBuyButton = base.GetComponentInChildren<Button>();
			uiBuyButton.onClick.AddListener(OnBuyButtonClick);
		}

		protected override void RemoveListeners()
		{
			uiBuyButton.onClick.RemoveAllListeners();
			base.RemoveListeners();
		}

		protected override void Start()
		{
			base.Start();
			if (!(variationNone == null) && !(variation1 == null) && !(variation2 == null) && !(variation3 == null))
			{
				// The engage "artVar" parameter takes precedence over the config value, which
				// itself falls back to "0".
				SetVariation((!deltaDNAEngageModel.HasParam("artVar")) ? generalParameter.GetString("DDNAOpenIAPDefault", "0") : deltaDNAEngageModel.GetParam("artVar"));
			}
		}

		private void SetVariation(string param)
		{
			// Any value other than "0" to "3" hides all four variations.
			variationNone.SetActive(param == "0");
			variation1.SetActive(param == "1");
			variation2.SetActive(param == "2");
			variation3.SetActive(param == "3");
		}

		public void SetData(StoreItemData data)
		{
			uiPrice.text = data.price;
			uiProductVarNone.text = data.product;
			_id = data.id;
			// The variation labels are filled only when all three are assigned.
			if (!(uiProductVar1 == null) && !(uiProductVar2 == null) && !(uiProductVar3 == null))
			{
				uiProductVar1.text = data.product;
				uiProductVar2.text = data.product;
				uiProductVar3.text = data.product;
			}
		}

		public string GetId()
		{
			return _id;
		}

		public bool Identify(string otherId)
		{
			return otherId == GetId();
		}

		public void OnBuyButtonClick()
		{
			clickEvent(this);
		}
	}
}
