/*
 * Runs a tutorial step that guides the player to open the closet panel, pick an outfit and close
 * it again. DoExecute creates a timer, hooks the panel's open, close and toggle-animation events,
 * hides the close button and points the hand at the closet. When the panel starts opening, an
 * empty step target makes the step highlight categories that hold items and bring back the close
 * button after five seconds. Otherwise the target is read as a category index, every other tab and
 * category is locked, and the step waits for an item selection. Finishing the close animation runs
 * ExecuteFinalStep.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using TabTale;


namespace TabTale.CityGirl
{
	public class TutorialSelectOutfitCommand : TutorialStepCommand 
	{
		[Inject]
		public AvatarOutfitReplaceSignal  avatarOutfitReplaceSignal {get;set;}
		
		[Inject]
		public CategorySelectedSignal categorySelectedSignal {get;set;}
		
		[Inject]
		public InventoryStateModel  inventoryStateModel {get;set;}
		
		[Inject]
		public InventoryItemSelectedSignal inventoryItemSelectedSignal {get;set;}

		private InnerPopUpOpenClose _openClosePanel;
		
		private InventoryPanelView _inventory;
		
		private LocalInventoryIdentityView _localInventory;
		
		private Timer _timer;


		public TutorialSelectOutfitCommand ()
		{
		
		}

		public override void DoExecute ()
		{
			base.DoExecute ();

			_timer = ComponentUtils.CreateComponentObject<Timer>(false,"TutorialSelectOutfitTimer");
			_timer.OnCompleteEvent += OnTimereComplete;
			
			_openClosePanel = GameObject.FindObjectOfType<TutorialHomeRefs>().closetOpenClose;
			_openClosePanel.OnToggleAnimCompleteEvent += HandleOnToggleAnimCompleteEvent;
			_openClosePanel.OnOpenStartEvent += OnOpenStart;
			_openClosePanel.OnCloseStartEvent += OnCloseStart;
			
			_inventory = _openClosePanel.gameObject.GetComponent<InventoryPanelView>();
			
			_localInventory = _openClosePanel.gameObject.GetComponent<LocalInventoryIdentityView>();
			
			// The player cannot close the closet until the timer or an item selection turns this
			// button back on.
			_openClosePanel.closeButton.gameObject.SetActive(false);
			
			ShowHand(TutorialHand.Location.Closet,0);
			
			ShowUIElement("ClosetButton");


		}
		
		private void OnOpenStart()
		{
			_handManager.HideAll();
			_localInventory.inventoryItemList.AllowSwitchOff = false;
			if(tutorialStepData.target.IsNullOrEmpty())
			{
				ShowCategoriesWithItemsAnim();
				_timer.StartTimer(5);
			}
			else
			{
				int selectedCat = 0;
				// A target that fails to parse leaves selectedCat at 0, so the first category is
				// used.
				int.TryParse(tutorialStepData.target,out selectedCat);
				inventoryItemSelectedSignal.AddListener(OnItemSelected);
				ShowOnlyOneCat(selectedCat);
			}
		}
		
		private void OnCloseStart()
		{
			_handManager.HideAll();
		}
		
		private void OnTimereComplete()
		{
			_openClosePanel.closeButton.gameObject.SetActive(true);
			ShowHand(TutorialHand.Location.CloseButton,0);
		}
		
		private void ShowCategoriesWithItemsAnim()
		{
			// Selects the first category that holds items and enables the child Animator of each
			// later one. Example: item counts [0,3,2] select index 1 and animate index 2, and
			// index 0 is left untouched.
			bool hasFirst = false;
			for(int i = 0; i < _inventory.categoriesList.ItemList.Count; i++)
			{
				CustomizationCategoryView view = _inventory.categoriesList.ItemList[i];
				int itemsInCat = inventoryStateModel.NumOfItemsInCategory(view.Data.id);
				if(itemsInCat > 0)
				{
					if(!hasFirst)
					{
						hasFirst = true;
						_inventory.categoriesList.SelectItemByIndex(i,true);
					}
					else
					{
						Animator anim = view.gameObject.GetComponentInChildren<Animator>();
						if(anim != null)
						{		
							anim.enabled = true;
						}
					}
				}
			}
		}
		
		private void ShowOnlyOneCat(int selctedCat)
		{
			// Disables every top tab, so the player stays on the current tab.
			for(int i = 0; i < _inventory.topTabs.ItemList.Count; i++)
				_inventory.topTabs.ItemList[i].gameObject.GetComponent<GoToggle>().interactable = false;
		 	
			for(int i = 0; i < _inventory.categoriesList.ItemList.Count; i++)
			{
				CustomizationCategoryView view = _inventory.categoriesList.ItemList[i];
				// If selctedCat is outside the list, no category gets selected and all of them are
				// disabled.
				if(i == selctedCat)
				{
					_inventory.categoriesList.SelectItemByIndex(i,true);
				}
				else
				{
					view.gameObject.GetComponent<Toggle>().interactable = false;
				}
			}
		}

		
		private void OnItemSelected(string id, bool useDefaults)
		{
			// Reached from the item signal or from HandleOnToggleAnimCompleteEvent; the id and
			// useDefaults arguments are ignored.
			HideActiveHand();
			_openClosePanel.closeButton.gameObject.SetActive(true);
			ShowHand(TutorialHand.Location.CloseButton,0);	
		}
		
		private void HandleOnToggleAnimCompleteEvent(bool isOpen)
		{			
			
			// A finished close animation ends the step.
			if(!isOpen)
			{
				ExecuteFinalStep();
				return;
			}

			if(!tutorialStepData.target.IsNullOrEmpty())
			{
				// An item already selected when the panel finished opening skips straight to the
				// close-button prompt; otherwise the hand points at the dress.
				if(_localInventory.inventoryItemList.SelectedIndex != -1)
				{
					OnItemSelected(String.Empty,false);
				}
				else
				{
					ShowHand(TutorialHand.Location.ClosetDress,0);
				}
			}
		}

		protected override void ExecuteFinalStep()
		{
			base.ExecuteFinalStep();
			_timer.StopTimer();
			_timer.Destroy();
			_timer = null;
		}
		
		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			_openClosePanel.OnToggleAnimCompleteEvent -= HandleOnToggleAnimCompleteEvent;
			_openClosePanel.OnOpenStartEvent -= OnOpenStart;
			_openClosePanel.OnCloseStartEvent -= OnCloseStart;
			// Runs even when the empty-target path never added this listener.
			inventoryItemSelectedSignal.RemoveListener(OnItemSelected);
			_timer.OnCompleteEvent -= OnTimereComplete;
		}
	}
}
