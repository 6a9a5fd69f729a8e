/*
 * Declares the signal types that pass tutorial step configuration between parts of the tutorial
 * flow, using the StrangeIoC signal library. Nearly every class derives from one base signal
 * carrying a TutorialStepConfigData and adds no members, so each subclass exists only as a
 * separate type that can be injected and listened to for one kind of step.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
  /// <summary>
  /// Base for the single-payload step signals; dispatching any subclass hands one
  /// TutorialStepConfigData to its listeners.
  /// </summary>
  public class TutorialStepSignal : Signal<TutorialStepConfigData> {
  }
  
  /// <summary>
  /// One scene-initialisation signal per scene follows, so a listener on one scene's signal hears
  /// only that scene's dispatches.
  /// </summary>
  public class TutorialStepInitPhotoStudioSceneSignal : TutorialStepSignal {
  }
  
  public class TutorialStepInitHomeSceneSignal : TutorialStepSignal {
  }

  public class TutorialStepInitMapSceneSignal : TutorialStepSignal {
  }

  public class TutorialStepInitMallSceneSignal : TutorialStepSignal {
  }

  public class TutorialStepInitShopSceneSignal : TutorialStepSignal {
  }

  public class TutorialStepInitBeautySalonSceneSignal : TutorialStepSignal {
  }

  public class TutorialStepInitCaffeSceneSignal : TutorialStepSignal {
  }
  
  /// <summary>
  /// Not derived from TutorialStepSignal: it dispatches TutorialConversationExtraData alongside the
  /// step data, so its listeners need a two-parameter callback.
  /// </summary>
  public class TutorialStepConversationSignal : Signal<TutorialStepConfigData, TutorialConversationExtraData> {
  }
  
  public class TutorialStepActionButtonSignal : TutorialStepSignal {
  }
  
  public class TutorialStepActionButtonScrollSignal : TutorialStepSignal {
  }
  
  public class TutorialStepModalSignal : TutorialStepSignal {
  }

  public class TutorialStepModalClosedSignal : TutorialStepSignal {
  }
  
  public class TutorialStepDelaySignal : TutorialStepSignal {
  }
  
  public class TutorialStepScrollToStartSignal : TutorialStepSignal {
  }
  
  public class TutorialStepChangeSceneSignal : TutorialStepSignal {
  }
  
  public class TutorialStepMapSignal : TutorialStepSignal {
  }
  
  public class TutorialStepViewOutfitSignal : TutorialStepSignal {
  }
  
  public class TutorialStepRotateAvatarSignal : TutorialStepSignal {
  }
  
  public class TutorialStepBuyOutfitSignal : TutorialStepSignal {
  }
  
  public class TutorialStepOpenClosetSignal : TutorialStepSignal {
  }
  
  public class TutorialStepSelectOutfitSignal : TutorialStepSignal {
  }
  
  public class TutorialStepCloseClosetSignal : TutorialStepSignal {
  }
  
  public class TutorialStepChooseUserNameSignal : TutorialStepSignal {
  }
  
  /// <summary>
  /// Unlike the conversation signal above, this one carries only the step data.
  /// </summary>
  public class TutorialStepPlayerNameConversationSignal : TutorialStepSignal {
  }
  public class TutorialStepStartJobSignal : TutorialStepSignal {
  }
  public class TutorialStepActionButtonIntroductionSignal : TutorialStepSignal {
  }
  
  public class TutorialStepWaitForPickupSignal : TutorialStepSignal {
  }
  
  public class TutorialStepMapScrollSignal : TutorialStepSignal {
  }
  
  public class TutorialStepMapHighlightBuildingSignal : TutorialStepSignal {  
  }
  
  public class TutorialStepSkillConversationSignal : TutorialStepSignal {
  }
  
  public class TutorialStepSkillButtonSignal : TutorialStepSignal {
  }
  
  public class TutorialStepSelfieSignal : TutorialStepSignal {
  }
  
  public class TutorialStepConnectToFacebookSignal : TutorialStepSignal {
  }
  
  public class TutorialStepPartyBtnTapSignal : TutorialStepSignal {
  }
  
  public class TutorialStepPartyStepBtnTapSignal : TutorialStepSignal {
  }

  public class TutorialStepPartyInviteFriendsSignal : TutorialStepSignal {
  }

  public class TutorialStepPartyStartPartyBtnSignal : TutorialStepSignal {
  }

  public class TutorialStepPartyCollectRewardSignal : TutorialStepSignal {
  }
  /// <summary>
  /// Takes no payload, so listeners receive no step data when it is dispatched.
  /// </summary>
  public class ForceEndCurrentTutorialSignal : Signal {}
}
