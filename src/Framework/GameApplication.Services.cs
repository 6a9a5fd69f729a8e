using TabTale.AssetManagement;
using TabTale.SceneManager;

namespace TabTale
{
	public partial interface IGameApplication
	{
		ISceneManager SceneManager { get; }

		IAssetManager AssetManager { get; }

		IGeneralDialogService GeneralDialog { get; }

		IModalityManager ModalityManager { get; }

		IBackButtonService BackButtonService { get; }

		ObjectPool GetObjectPool();
	}

	/// <summary>
	/// The application's scene, asset and dialog services, as its service resolver finds them
	/// among its components; null when there is none.
	/// </summary>
	public partial class GameApplication
	{
		public ISceneManager SceneManager
		{
			get { return _serviceResolver.Get<ISceneManager>(); }
		}

		public IAssetManager AssetManager
		{
			get { return _serviceResolver.Get<IAssetManager>(); }
		}

		public IGeneralDialogService GeneralDialog
		{
			get { return _serviceResolver.Get<IGeneralDialogService>(); }
		}

		public IModalityManager ModalityManager
		{
			get { return _serviceResolver.Get<IModalityManager>(); }
		}

		public IBackButtonService BackButtonService
		{
			get { return _serviceResolver.Get<IBackButtonService>(); }
		}

		public ObjectPool GetObjectPool()
		{
			return _serviceResolver.Get<ObjectPool>();
		}
	}
}
