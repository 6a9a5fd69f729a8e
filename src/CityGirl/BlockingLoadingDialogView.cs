/*
 * Shows and removes a blocking loading dialog through the static Toggle call. Showing instantiates
 * the prefab at PATH and keeps the created view in Instance; hiding destroys that object and
 * clears Instance. While its listeners are registered, the view is added to the back button
 * service, and HandleBackButtonPress returns true for every press.
 */
using strange.extensions.signal.impl;
using System;
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
public class BlockingLoadingDialogView : TabTale.CityGirl.GameView, IBackButtonListener {

	public const string PATH = "Dialogs/LoadingDialogCanvas";
	public static BlockingLoadingDialogView Instance;
	public GameObject mask;


	[Inject]
	public TabTale.IBackButtonService backButtonService{ get; set;}

	public static void Toggle(bool show)
	{
		if (show)
		{
			// The prefab is fetched by PATH from the application's asset manager each time the
			// dialog is shown.
			GameObject prefab = TabTale.GameApplication.Instance.AssetManager.GetResource<GameObject>(PATH);
			GameObject go = UnityEngine.Object.Instantiate<GameObject>(prefab);

			Instance = go.GetComponent<BlockingLoadingDialogView>();

		}
		else if (BlockingLoadingDialogView.Instance != null)
		{
			// Hiding does nothing when no instance is recorded, so a second hide call is harmless.
			UnityEngine.Object.Destroy(BlockingLoadingDialogView.Instance.gameObject);

			BlockingLoadingDialogView.Instance = null;
		}
	}
	protected override void AddListeners()
	{
		base.AddListeners();

		SubscribeToBackButtonEvent();
	}


	protected override void RemoveListeners()
	{
		base.RemoveListeners();

        UnSubscribeFromBackButtonEvent();
    }

    public void SubscribeToBackButtonEvent()
    {
        backButtonService.AddListener(this);
    }


    public void UnSubscribeFromBackButtonEvent()
    {
        backButtonService.RemoveListener(this);
    }

    public bool HandleBackButtonPress()
    {
        bool ignore = true;
        return ignore;
    }
}
}
