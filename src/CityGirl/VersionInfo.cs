/*
 * Holds per-store app identifiers, lookup and store endpoints, the path of the version field in
 * lookup responses, and a set of version values. The four getters give the Android value on
 * Android and the Apple value on every other platform.
 */
using UnityEngine;

namespace TabTale.CityGirl {
	public class VersionInfo
	{

		#region Fields

		//Config Sets //		
		public static string appleId							= "YOUR_APPLE_APP_ID";
		public static string androidBundle						= "com.example.app";
		public static string appleLookupUrl					= "https://itunes.apple.com/lookup?id=YOUR_APPLE_APP_ID";
		public static string androidLookupUrl					= "https://androidquery.appspot.com/api/market?app=com.example.app";
		public static string appleVersionPath					= "version";
		public static string androidVersionPath				= "version";
		public static string appleStoreUrl					= "https://itunes.apple.com/app/my-app/idYOUR_APPLE_APP_ID?mt=8";
		public static string androidStoreUrl					= "https://play.google.com/store/apps/details?id=com.example.app";

		//Versions//	
		public static System.Version min						= new System.Version(0, 0);
		/// <summary>
		/// All five versions start at 0.0, and nothing in this class changes them. System.Version
		/// compares major, then minor, so 0.0 sorts below any version with a nonzero part, such as
		/// 1.2.
		/// </summary>
		public static System.Version latest					= new System.Version(0, 0);
		public static System.Version server					= new System.Version(0, 0);
		public static System.Version store					= new System.Version(0, 0);
		public static System.Version current					= new System.Version(0, 0);
		
		#endregion

		#region Getters
		
		public static string AppIdendifier
		{
			get{
				// Only Android returns the Android value. The OSXPlayer branch and the fallback
				// both return the Apple value, so the editor and every other non-Android platform
				// get it too.
				if(Application.platform == RuntimePlatform.Android){
						return androidBundle;
				}else if(Application.platform == RuntimePlatform.OSXPlayer){
						return appleId;
				}
				return appleId;
			}
		}

		public static string VersionPath
		{
			get{
				// Uses the same platform rule as AppIdendifier: the Android path on Android, the
				// Apple path everywhere else.
				if(Application.platform == RuntimePlatform.Android){
						return androidVersionPath;
				}else if(Application.platform == RuntimePlatform.OSXPlayer){
						return appleVersionPath;
				}
				return appleVersionPath;
			}
		}

		public static string LookupUrl
		{
			get{
				if(Application.platform == RuntimePlatform.Android){
						return androidLookupUrl;
				}else if(Application.platform == RuntimePlatform.OSXPlayer){
						return appleLookupUrl;
				}
				return appleLookupUrl;
			}
		}
		
		
		public static string StoreUrl
		{
			get{
				if(Application.platform == RuntimePlatform.Android){
						return androidStoreUrl;
				}else if(Application.platform == RuntimePlatform.OSXPlayer){
						return appleStoreUrl;
				}
				return appleStoreUrl;
			}
		}
	
		#endregion
	}
}
