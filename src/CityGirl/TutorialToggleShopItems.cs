/*
 * During a tutorial, disables every shop item found in the scene at start; EnableShopItems
 * re-enables only the listed items, so all other items stay disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl
{
  public class TutorialToggleShopItems : GameView
  {
    public List<ShopItemView> itemsToEnable;

    [Inject]
    public TutorialStateModel tutorialStateModel { get; set; }

		// Use this for initialization
  	protected override void Start ()
    {
      base.Start();
      if (tutorialStateModel.IsTutorialActiveInCurrentScene)
      {
        DisableShopItems();
      }
	  }

    public void DisableShopItems()
    {
      // FindObjectsOfType skips inactive objects, so shop items that are inactive at this moment
      // stay enabled.
      var foundItems = FindObjectsOfType<ShopItemView>();
      foreach (var item in foundItems)
      {
        item.Disable();
      }
    }

    public void EnableShopItems()
    {
      itemsToEnable.ForEach(item => item.Enable());
    }
	}
}
