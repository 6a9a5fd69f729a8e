/*
 * Bundle access by name: request a bundle, prepare it to an availability level, or query its
 * level.
 */
using TabTale;

namespace TabTale.AssetManagement
{
    public interface IBundleManager
    {
        IRequest<string, IAssetBundle> RequestBundle(string name);

        void PrepareBundle(string bundleName, Availability availability);

        Availability QueryBundle(string bundleName);
    }

}
