/*
 * Supplies bundle files by copying them from a local path that is derived from a configured URL
 * pattern. Create reads the pattern and an optional timeout from a configuration element.
 * DownloadBundleFile later turns a key into a URL, strips its prefix and copies the file to the
 * requested local name. It reports the result through the callback.
 */
using System;
using System.Collections;
using System.IO;
using TabTale.Data;
using TabTale.AssetManagement;
using Logger = TabTale.Logger;

namespace TabTale.AssetManagement
{
	public class ArchivedFileBundleSource : BundleSource
	{
		public ArchivedFileBundleSource()
		{
		}
		
		public static BundleSource Create(BundleManager bundleManager, DataElement sourceConfiguration)
		{
			ArchivedFileBundleSource result = new ArchivedFileBundleSource();
			result._sourceConfiguration = sourceConfiguration;
			try
			{
				result._urlPattern = ParameterParser.Parse((string)sourceConfiguration["url"]);
				DataElement timeout = sourceConfiguration["timeout"];
				if (timeout.IsNull == false)
				{
					result._timeout = (float)timeout;
				}
			}
			catch
			{
				// A malformed configuration is only logged, and the partly configured source is
				// still returned.
				Logger.LogError(LoggerModules.AssetManager,
					string.Format("error parsing bundle source:\n{0}", sourceConfiguration.ToString()));
			}
			return result;
		}
		
		public override IEnumerator DownloadBundleFile(string key, string localFilename, Action<bool> handler)
		{
			if (File.Exists(localFilename))
			{
				Logger.LogWarning(LoggerModules.BundleManager, 
					string.Format("file {0} already exists - why are you downloading it again?", localFilename));
				// File.Copy without an overwrite flag throws if the destination exists, so any
				// existing copy is removed first.
				File.Delete(localFilename);
			}
			
			string sourceFilename = string.Empty;
			try
			{
				string url = Url(key);
				// Drops the first seven characters and uses the rest as a file path. A URL shorter
				// than seven characters throws here and ends in the general catch below.
				sourceFilename = url.Substring(7, url.Length - 7);
				File.Copy(sourceFilename, localFilename);
				handler(true);
			}
			catch(FileNotFoundException ex)
			{
				// This handler must come before the IOException one, because FileNotFoundException
				// derives from IOException.
				Logger.LogError(LoggerModules.BundleManager, 
					string.Format("unable to find bundle source file {0}: {1}\n{2}", sourceFilename, ex.Message, ex.StackTrace));
				handler(false);
			}
			catch (IOException ex)
			{
				Logger.LogError(LoggerModules.BundleManager, 
					string.Format("IO error trying to copy bundle file from {0} to {1}: {2}:{3}\n{4}", 
					              sourceFilename, localFilename, ex.GetType().Name, ex.Message, ex.StackTrace));
				handler (false);
			}
			catch (Exception ex)
			{
				Logger.LogError(LoggerModules.BundleManager, 
					string.Format("unkonwn error trying to copy bundle file from {0} to {1}: {2}:{3}\n{4}", 
					              sourceFilename, localFilename, ex.GetType().Name, ex.Message, ex.StackTrace));
				handler (false);
			}
			// All the work runs in the coroutine's first step, and the handler has been called by
			// the time it ends.
			yield break;
		}
	}
}
