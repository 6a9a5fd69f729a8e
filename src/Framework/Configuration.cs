using System.Collections.Generic;
using TabTale.Data;
using UnityEngine;

namespace TabTale
{
	/// <summary>
	/// Names of the settings that ship with the game. Each is a JSON text asset read through
	/// FrameworkResources: Resources/Framework/&lt;name&gt; (LocalFramework/ and platform folders
	/// first, so a local file can override a shipped one).
	/// </summary>
	public static class Configurations
	{
		/// <summary>
		/// { "buildId", "version", "platform" }.
		/// </summary>
		public const string BuildStamp = "BuildStamp";

		/// <summary>
		/// { "server": deployment name, "handshakeUrl", "platform", and one base URL per deployment name }.
		/// </summary>
		public const string Connection = "Connection";

		/// <summary>
		/// { scene name: { "path": bundle path, ... } }.
		/// </summary>
		public const string SceneCatalog = "SceneCatalog";

		/// <summary>
		/// { "bundles": [ { "path", "assets": [ { "name", "type", "path", "nameInBundle" } ] } ], "defaultBundle": { "path" } }.
		/// </summary>
		public const string AssetCatalog = "AssetCatalog";
	}

	public interface IConfigurationService
	{
		/// <summary>
		/// The named settings; DataElement.Null when they are missing or aren't JSON.
		/// </summary>
		DataElement GetConfiguration(string name);
	}

	/// <summary>
	/// Reads each settings file once and keeps it.
	/// </summary>
	public class ConfigurationService : IConfigurationService
	{
		private readonly Dictionary<string, DataElement> _configurations = new Dictionary<string, DataElement>();

		public DataElement GetConfiguration(string name)
		{
			lock (_configurations)
			{
				DataElement configuration;
				if (!_configurations.TryGetValue(name, out configuration))
				{
					configuration = Read(name);
					_configurations[name] = configuration;
				}
				return configuration;
			}
		}

		internal static DataElement Read(string name)
		{
			TextAsset asset = FrameworkResources.LoadFrameworkResource<TextAsset>(name);
			if (asset == null)
				return DataElement.Null;
			DataElement configuration = DataElement.Parse(asset.text);
			if (configuration == null)
			{
				Logger.LogError(LoggerModules.GameApplication, string.Format("configuration {0} is not JSON", name));
				return DataElement.Null;
			}
			return configuration;
		}
	}
}
