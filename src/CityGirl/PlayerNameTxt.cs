/*
 * Writes the player's name, read once at Start from the injected player state model, into the Text
 * component on the same GameObject.
 */
using strange.extensions.mediation.impl;
using TabTale.CityGirl;
using TabTale;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class PlayerNameTxt : View
    {

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        protected override void Start()
        {
            base.Start();

            var playerName = GetComponent<Text>();
            playerName.text = playerStateModel.GetState().name;
        }
    }
}
