/*
 * Game level data contract: setup, named data as dictionaries, and raw file contents by file name.
 */
using System.Collections.Generic;

namespace TabTale.Plugins.PSDK
{
    public interface IPsdkGameLevelData : IPsdkService
    {
        bool SetupGameLevelData();
        IDictionary<string, object> GetData(string name);
        string GetDataFileContent(string filename);

        IPsdkGameLevelData GetImplementation();
    }
}
