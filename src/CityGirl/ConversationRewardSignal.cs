/*
 * Signal type carrying a single string payload, with no members of its own.
 */
using TabTale.CityGirl;
using UnityEngine;

namespace TabTale.CityGirl {
    public class ConversationRewardSignal : strange.extensions.signal.impl.Signal<string> {
    }
}
