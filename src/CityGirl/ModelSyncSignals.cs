/*
 * Declares StrangeIoC signal types for model sync. One carries a
 * ModelSyncService.FlowDisconnectReason, three carry collections of strings, one carries a float,
 * and the rest take no arguments. Subscribers bind to each type to receive its payload.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
    public class ConnectionDisconnectedSignal : Signal<ModelSyncService.FlowDisconnectReason>
    {
    }

    public class SyncStatesSignal : Signal<ICollection<string>>
    {
    }

    public class SyncConfigsSignal : Signal<ICollection<string>>
    {
    }

    public class SyncSharedSignal : Signal<ICollection<string>>
    {
    }

    public class ClearSharedSignal : Signal
    {
    }

    public class ClearConfigsSignal : Signal
    {
    }

    public class ModelSyncReloginStartSignal : Signal
    {
    }

    public class ModelSyncResumeSignal : Signal
    {
    }

    public class ModelSyncGetDataCompletedSignal : Signal
    {
    }

    public class SyncTimeSignal : Signal<float>
    {
    }
}
