/*
 * Starts Unity crash reporting when this component starts, passing a key, the client version and
 * the player id.
 */
#define LOG_ERROR
#define LOG_WARNING

using System;
using UnityEngine;
using Object = UnityEngine.Object;
using TabTale;
using UnityEngine.CrashLog;

namespace TabTale.CityGirl {
    public class UnityCrashReporter : MonoBehaviour {
        void Start() {
            CrashReporting.Init("YOUR_CRASH_REPORTING_KEY", GameApplication.ClientVersion, PlayerId.Get("0"));
        }
    }
}
