using System.Collections.Generic;

namespace TabTale.CityGirl
{
	/// <summary>
	/// What a conversation bubble shows: the speaker's name (header), the line (question) and the
	/// answers to choose from.
	/// </summary>
	public class ConversationData
	{
		public ConversationTextData header = new ConversationTextData();
		public ConversationTextData question = new ConversationTextData();
		public List<AnswerBaseData> answers = new List<AnswerBaseData>();
	}

	/// <summary>
	/// A text of the bubble; allowDefaultImages lets the bubble show its default picture beside it.
	/// </summary>
	public class ConversationTextData
	{
		public string text = string.Empty;
		public bool allowDefaultImages;
	}
}
