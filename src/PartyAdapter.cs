/*
 * After each scene transition-in ends, checks whether a party outfit is awaited. If so, it hides
 * HUD elements tagged Closet, pans the camera next to the local player avatar when both objects
 * are found, and dispatches the open-closet signal.
 */
using UnityEngine;
using TabTale.CityGirl.AvatarSystem;

public class PartyAdapter : TabTale.CityGirl.GameView
{
	#pragma warning disable
    [Inject] public TabTale.CityGirl.PartyCreateService partyCreateService {get;set;}
    [Inject] public TabTale.CityGirl.PlayerStateModel playerStateModel { get; set; }
    [Inject] public TabTale.CityGirl.OutfitPackConfigModel suggestedOutfitModel {get;set;}
    [Inject] public OpenClosetSignal openClosetSignal {get;set;}
	
    [Inject] public TabTale.CityGirl.InnerPopUpHideHudElementsSignal hideHudSignal {get;set;}

    [Inject] public TabTale.CityGirl.SceneTransitionInEndedSignal transitionEndedSignal {get;set;}
	#pragma warning restore
	
	protected override void AddListeners() {
		base.AddListeners();
		transitionEndedSignal.AddListener(SceneTransitionEnded);
	}
	
	void SceneTransitionEnded(string sceneName)
	{
		RefreshViews();	
	}
	
	protected override void RemoveListeners() {
		// Removed before the base cleanup, the reverse of the order in AddListeners.
		transitionEndedSignal.RemoveListener(SceneTransitionEnded);
		base.RemoveListeners();
	}

    public void RefreshViews()
    {
        if(this.partyCreateService.IsWaitingForOutfit)
        {
            this.hideHudSignal.Dispatch(true, "Closet");

            var mainCam = UnityEngine.Object.FindObjectOfType<TabTale.CityGirl.MoveCameraToPoint>();
            var playerAvatar = UnityEngine.Object.FindObjectOfType<TabTale.CityGirl.AvatarSystem.LocalPlayerAvatar>();

            if(mainCam!=null && playerAvatar!=null)
            {
                // Aims 1.4 units to the right of the avatar; an avatar at (3, 0, 0) gives (4.4, 0,
                // 0).
                mainCam.MoveCameraX(playerAvatar.transform.position+new Vector3(1.4f,0,0));
            }
            openClosetSignal.Dispatch();
        }
    }
}
