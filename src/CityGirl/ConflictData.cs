/*
 * Holds a player's answer to a social-account conflict dialog: the player id to act on, the
 * network involved and which choice was made.
 */
namespace TabTale.CityGirl
{
    public class ConflictData
    {

	    public enum AnswerTypes
	    {
		    New,
		    Load,
		    Cancel
	    }

	    //answer types
        //0 - New Profile
        //1 - Load saved Game
        //2 - cancel.
        public string playerId;
        public SocialStateData.Network socialNetwork;
        public AnswerTypes answer;

        public ConflictData(string playerId, SocialStateData.Network socialNetwork, AnswerTypes answer)
        {
            this.playerId = playerId;
            this.socialNetwork = socialNetwork;
            this.answer = answer;
        }
    }
}
