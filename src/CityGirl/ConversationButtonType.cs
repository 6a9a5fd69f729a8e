/*
 * Two conversation button kinds as string constants equal to their names.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    [System.Serializable]
    public static class ConversationButtonType
    {
        public const string JumpToLine = "JumpToLine";
        public const string Result = "Result";
    }
}
