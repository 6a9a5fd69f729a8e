/*
 * Finishes choosing a party outfit. If the party service is waiting for one, it submits the
 * choice, passing null, and closes. Then it signals the return to the current outfit and the saved
 * message. Finally it turns every tagged avatar holder that has a LocalAvatarZone component around
 * the Y axis.
 */
using TabTale;
using UnityEngine;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.CityGirl
{
    public class SaveCurrentOutfitForPartyCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public PartyCreateService partyService { get; set; }

        [Inject]
        public BackToCurrentOutfitSignal backToCurrentOutfitSignal { get; set; }

        [Inject]
        public PartyOutfitSavedMsgSignal partyOutfitSavedMsgSignal {get;set;}

        public override void Execute()
        {
            if (partyService.IsWaitingForOutfit)
            {
                partyService.UpdateOutfitAndClose(null);
            }
            backToCurrentOutfitSignal.Dispatch();
            partyOutfitSavedMsgSignal.Dispatch();
            // FindGameObjectsWithTag returns only active objects. Each matching holder's Y
            // rotation is tweened toward 180 degrees over half a second.
            var avatarZones = GameObject.FindGameObjectsWithTag("AvatarHolder");
            for(var i = 0; i < avatarZones.Length; i++){
              
              if(avatarZones[i].GetComponent<LocalAvatarZone>() != null){
                LeanTween.rotateY(avatarZones[i], 180f, 0.5f);
              }
            }
        }
    }
}
