/*
 * Signal types the walker raises. Stage changes carry the old stage, the new stage, and the
 * requested and chosen destinations; walk start and end carry both destinations.
 */
namespace TabTale.CityGirl.AvatarSystem
{
    using strange.extensions.signal.impl;
    using UnityEngine;

    public class WalkStageChangedSignal : Signal<AvatarWalker.WalkStage, AvatarWalker.WalkStage, Vector3, Vector3>
    {
    }

    public class WalkStartedSignal : Signal<Vector3, Vector3>
    {
    }

    public class WalkEndedSignal : Signal<Vector3, Vector3>
    {
    }

    public class WalkTargetChangedSignal : Signal<Vector3>
    {
    }


}
