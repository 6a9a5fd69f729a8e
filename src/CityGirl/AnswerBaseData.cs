namespace TabTale.CityGirl
{
	/// <summary>
	/// One answer of a conversation bubble. The answer list makes its row from the prefab at
	/// prefabPath; type says what choosing it does ("Result" ends the conversation with result,
	/// "JumpToLine" goes to the line whose index is value).
	/// </summary>
	public class AnswerBaseData
	{
		public string result;
		public string prefabPath;
		public string type;
		public int value;
		public string rewardId;

		public AnswerBaseData(string result, string prefabPath, string type)
		{
			this.result = result;
			this.prefabPath = prefabPath;
			this.type = type;
		}
	}

	/// <summary>
	/// An answer that shows a text, with an optional image at pathToImage.
	/// </summary>
	public class AnswerTextData : AnswerBaseData
	{
		public string text;
		public string pathToImage;

		public AnswerTextData(string result, string text, string type, string pathToImage)
			: this(result, 0, text, type, pathToImage)
		{
		}

		public AnswerTextData(string result, int value, string text, string type, string pathToImage)
			: base(result, "Conversation/AnswerText", type)
		{
			this.value = value;
			this.text = text;
			this.pathToImage = pathToImage;
		}
	}

	/// <summary>
	/// An answer with an amount beside it; -1 means no amount.
	/// </summary>
	public class AnswerAmountData : AnswerBaseData
	{
		public int amount;

		public AnswerAmountData(string result, int amount, string prefabPath)
			: base(result, prefabPath, "JumpToLine")
		{
			this.amount = amount;
		}
	}
}
