using System;
using Object = UnityEngine.Object;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Loads one asset at a time through the asset manager and keeps it with the data it was loaded
	/// for. A new load replaces the one in progress, whose result is then dropped. OnLoadEvent
	/// comes once per load, also when the asset was not found (Asset is null then).
	/// </summary>
	public class ResourceLoader<TData, TAsset> where TAsset : Object
	{
		private IRequest<string, TAsset> _request;

		public event Action<ResourceLoader<TData, TAsset>> OnLoadEvent = loader => { };

		public TData Data { get; private set; }

		public TAsset Asset { get; private set; }

		public bool IsDone { get; private set; }

		protected void Load(TData data, string path)
		{
			if (_request != null)
				_request.Cancel();
			Data = data;
			Asset = null;
			IsDone = false;
			var request = GameApplication.Instance.AssetManager.RequestAsset<TAsset>(path);
			_request = request;
			request.AddListener(OnLoaded);
		}

		private void OnLoaded(IRequest<string, TAsset> request, TAsset asset)
		{
			request.RemoveListener(OnLoaded);
			if (request != _request)
				return;
			_request = null;
			Asset = asset;
			IsDone = true;
			OnLoadEvent(this);
		}
	}

	/// <summary>
	/// A resource loader whose data is the asset path.
	/// </summary>
	public class ResourceLoader<TAsset> : ResourceLoader<string, TAsset> where TAsset : Object
	{
		public void Load(string path)
		{
			Load(path, path);
		}
	}
}
