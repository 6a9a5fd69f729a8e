/*
 * Phases of a party, declared in order from Start to Complete.
 */
namespace TabTale.CityGirl
{
    public enum PartyPhase
    {
        Start,
        Gifts,
        MiniGameStarted,
        MiniGameEnded,
        Score,
        Complete
    }
}
