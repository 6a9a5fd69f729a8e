/*
 * Records a "gameLoaded" analytics event with the server version, the configured data version and
 * the milliseconds since the session started.
 */
using System;
using DeltaDNA;

namespace TabTale.CityGirl
{
    class DeltaDNAGameLoadedCommand : DeltaDNABaseCommand
    {
        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

        public override void Execute()
        {
            // Convert.ToInt32 rounds to the nearest integer, so 1234.6 ms becomes 1235, and the
            // value must fit in an int.
            int milliseconds = Convert.ToInt32(StartupTime.TimeSinceStartSession.TotalMilliseconds);

            var builder = new GameEvent("gameLoaded");

            builder.AddParam("serverVersion", VersionInfo.server);
            // A missing DataVersion entry is reported as an empty string.
            builder.AddParam("dataVersion", generalParameterConfigModel.GetString("DataVersion", string.Empty));
            builder.AddParam("totalTime", milliseconds);

            RecordEvent(builder);
        }
    }
}
