/*
 * Receives the bundle fetcher and the player, NPC and scene config models by injection, but its
 * Execute body is empty, so running it changes nothing.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class HandleDynamicBgBundlesLoadCommand : Command
    {
		[Inject]	public BundleFetcher					bundleFetcher					{ get; set; }
	  	[Inject]	public PlayerStateModel 				playerStateModel 				{ get; set; }
	    [Inject]	public NpcConfigModel 					npcConfigModel 					{ get; set; }
	    [Inject]	public SceneConfigModel 				sceneConfigModel 				{ get; set; }

        public override void Execute()
        {
        }
    }
}
