// Stand-in for the game's party prefabs: blank placeholders holding the views and the fields their code reads.
using TabTale.CityGirl;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildPartyIsSetDialog()
        {
            var p = Prefab("Party/PartyIsSetDialog", typeof(PartyIsSetDialog));
            var timer = Child<TimeToPartyView>(p, "TimeToParty");
            timer.fill = Child<Image>(timer.gameObject, "Fill");
            timer.timeToParty = Child<Text>(timer.gameObject, "Text");
            p.GetComponent<PartyIsSetDialog>().timeToPartyCountdown = timer;
        }
    }
}
