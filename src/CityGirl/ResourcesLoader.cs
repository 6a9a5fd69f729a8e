using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Waits for several requests at once and keeps each result with the data it was asked for.
	/// Done when every added request has delivered (a value that could not be had is null).
	/// </summary>
	public class ResourcesLoader<TData, TAsset>
	{
		/// <summary>
		/// One request's data and, once delivered, its result.
		/// </summary>
		public class Loader
		{
			public TData Data { get; private set; }

			public TAsset Asset { get; private set; }

			public bool IsDone { get; private set; }

			public Loader(IRequest<TData, TAsset> request)
			{
				Data = request.Key;
				request.AddListener(OnLoaded);
			}

			private void OnLoaded(IRequest<TData, TAsset> request, TAsset asset)
			{
				request.RemoveListener(OnLoaded);
				Asset = asset;
				IsDone = true;
			}
		}

		private readonly List<Loader> _loaders = new List<Loader>();

		public IEnumerable<Loader> Loaders
		{
			get { return _loaders; }
		}

		public bool IsDone
		{
			get { return _loaders.All(loader => loader.IsDone); }
		}

		public void Add(IRequest<TData, TAsset> request)
		{
			_loaders.Add(new Loader(request));
		}
	}

	/// <summary>
	/// Loads several assets by path through the asset manager.
	/// </summary>
	public class ResourcesLoader<TAsset> : ResourcesLoader<string, TAsset> where TAsset : Object
	{
		public void Add(string path)
		{
			Add(GameApplication.Instance.AssetManager.RequestAsset<TAsset>(path));
		}

		/// <summary>
		/// The asset loaded for the path, or null when it was not found or is not loaded yet.
		/// </summary>
		public TAsset Get(string path)
		{
			Loader loader = Loaders.FirstOrDefault(item => item.Data == path);
			return loader == null ? null : loader.Asset;
		}
	}
}
