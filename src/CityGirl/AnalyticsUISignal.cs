/*
 * Defines the signal that carries UI analytics events, and its payload of element name, type and
 * action.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class AnalyticsUISignal : Signal<AnalyticsUIData>
    {
    }

    public class AnalyticsUIData
    {
        public string UIName;
        public string UIType;
        public string UIAction;

        /// <summary>
        /// UIAction defaults to "Click" when a caller passes no action.
        /// </summary>
        public AnalyticsUIData(string UIName, string UIType, string UIAction = "Click")
        {
            this.UIName = UIName;
            this.UIType = UIType;
            this.UIAction = UIAction;
        }
    }
}
