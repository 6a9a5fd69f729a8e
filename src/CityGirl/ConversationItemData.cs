/*
 * Represents one spoken line of a conversation: who says it, its title and text, its position, and
 * the answer buttons. Buttons() hands callers an index-sorted copy of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[Serializable]
	public class ConversationItemData
	{
        /// <summary>
        /// These fields start as empty strings, so a new instance never holds null here unless it
        /// is assigned.
        /// </summary>
        public string character = string.Empty;
        public string title = string.Empty;
		public string text = string.Empty;

		public int index;
		public List<ConversationButtonData> buttons;

        public ConversationItemData()
        {
        }
        
        public ConversationItemData(int newIndex, string newText, string newTitle, string newCharacter, List<ConversationButtonData> newButtons)
        {
            index = newIndex;
            text = newText;
            character = newCharacter;
            title = newTitle;
            // Copies the list but not the buttons. Clone goes through this constructor, so a
            // cloned line shares its ConversationButtonData objects with the original.
            buttons = newButtons != null ? newButtons.Select(item => item).ToList() : null;
        }

		public List<ConversationButtonData> Buttons()
		{
			// Returns a new list sorted by button index, leaving the stored order untouched. It
			// returns null when there is no list.
			return buttons != null ? buttons.OrderBy(button => button.index).ToList() : null;
		}

		public string ToLogString()
		{
			return "[" + index + "] " + "(" + character + ") " + "\"" + title + "\"" + ": \"" + text + "\"" + " buttons=[" + ((buttons == null)? "no buttons]" +  "\n" : buttons.Aggregate("", (agText, next) => agText + next.ToLogString() + ", "))+ "]\n ";
		}
		
		public ConversationItemData Clone()
		{
			return new ConversationItemData(index, text, title, character,buttons);
		}
		
		public bool HasButtons()
		{
			return !buttons.IsNullOrEmpty();
		}
	} // ~ConversationItemData
}
