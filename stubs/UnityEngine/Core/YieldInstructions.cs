// Stand-in for Unity's yield instructions: what a coroutine can wait on.
namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction { }
}
