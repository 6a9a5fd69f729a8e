/*
 * Picks conversation topics from the loaded configs. It can return three at random, or the
 * player's topics mixed with randomly chosen topics the player does not hold, with the number of
 * extra topics read from the general parameters.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
    public class ConversationTopicConfigModel : ConfigModel<ConversationTopicConfigData>
    {
		[Inject]
		public SelectionPoolConfigModel selectionPoolModel { get; set; }

		[Inject]
		public GeneralParameterConfigModel generalParameterModel { get; set; }

        public List<ConversationTopicConfigData> GetRandomTopics()
        {
            return _configs.SelectRandom(3).ToList();
        }

		public List<ConversationTopicConfigData> AddWrongTopics(List<ConversationTopicConfigData> playerTopics)
		{
			int wrongOneCount = generalParameterModel.GetInt("PartyChatAditionalWrongAnswers", 4);

			// Wrong topics are drawn only from configs that playerTopics does not contain, and the
			// player's topics are then appended after them; for example, a count of 4 with three
			// player topics gives a list of up to seven.
			var wrongTopics = _configs.Where(topic => !playerTopics.Contains(topic)).SelectRandom(wrongOneCount).ToList();
            wrongTopics.AddRange(playerTopics);
            return wrongTopics;
		}
    }
}
