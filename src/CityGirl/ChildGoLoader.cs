using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Shows a prefab, loaded by path through the asset manager, as the one child object made by
	/// this component; each load replaces the previous child. A path that can't be loaded leaves
	/// no child.
	/// </summary>
	public class ChildGoLoader : MonoBehaviour
	{
		private readonly ResourceLoader<GameObject> _loader = new ResourceLoader<GameObject>();
		private GameObject _child;

		void Awake()
		{
			_loader.OnLoadEvent += OnLoad;
		}

		void OnDestroy()
		{
			_loader.OnLoadEvent -= OnLoad;
		}

		public void Load(string path)
		{
			if (_child != null)
			{
				Destroy(_child);
				_child = null;
			}
			_loader.Load(path);
		}

		private void OnLoad(ResourceLoader<string, GameObject> loader)
		{
			if (loader.Asset == null)
			{
				Logger.LogWarning("ChildGoLoader", "cannot load " + loader.Data);
				return;
			}
			_child = Instantiate(loader.Asset);
			_child.transform.SetParent(transform, false);
		}
	}
}
