// Stand-in for Unity's UnityEngine.Assertions, which three of the game's files name; nothing in them asserts.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
