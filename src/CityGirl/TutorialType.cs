using UnityEngine;

namespace TabTale.CityGirl {

    /// <summary>
    /// Types of tutorials
    /// </summary>
    public static class TutorialType 
    {
        /// <summary>
        /// The obsolete first tutorial1.
        /// </summary>
        public const string ObsoleteFirstTutorial1 = "FirstSteps";

        /// <summary>
        /// The first tutorial.
        /// </summary>
        public const string FirstTutorial = "FTUE";

        /// <summary>
        /// The party tutorial.
        /// </summary>
        public const string PartyTutorial = "CreateParty";

        /// <summary>
        /// The skills.
        /// </summary>
        public const string Skills = "Skills";

        /// <summary>
        /// The name of the choose.
        /// </summary>
        public const string ChooseName = "ChooseName";

        /// <summary>
        /// The daily gift.
        /// </summary>
        public const string DailyGift = "DailyGift";

        /// <summary>
        /// The visit.
        /// </summary>
        public const string Visit = "Visit";
    }
}
