/*
 * Static helpers that persist the current scene name under the CurrentScene PlayerPrefs key.
 * Saving and reading both go through ValidateScene, so empty names, the party scene and loading
 * scenes are neither saved nor returned. ResetSavedScene writes an empty string, which
 * GetSavedScene then turns into null.
 */
using UnityEngine;
using System;

namespace TabTale.CityGirl
{
    public class SceneUtils
    {
        public const String FirstSceneToLoad = "Home";
        public const String ReLoadScene = "LoadingScene";
        public const String PartyScene = "HomeParty";
        public const String LoadingScenePrefix = "_";
        public const String VisitScene = "Visit";

        public static String GetSavedScene()
        {
			String scene = PlayerPrefs.GetString("CurrentScene");
			if(SceneUtils.ValidateScene(scene))
				return scene;
			return null;
        }

        public static void SaveCurrentScene(String sceneId)
        {
            if (ValidateScene(sceneId))
				PlayerPrefs.SetString("CurrentScene", sceneId);
        }

        public static void ResetSavedScene()
        {
        	PlayerPrefs.SetString("CurrentScene", String.Empty);
        }
		
        public static bool ValidateScene(String savedScene)
        {
            if (savedScene.IsNullOrEmpty())
                return false;
					
			return savedScene != PartyScene && !IsLoadingScene(savedScene);
        }
		
		public static bool IsLoadingScene(String sceneName)
		{
			// A loading scene is any name starting with "_", such as "_Map", or exactly
			// LoadingScene.
			return sceneName.StartsWith (LoadingScenePrefix) || sceneName == ReLoadScene;
		}

    }
}
