// Stand-in for UnityEngine.AsyncOperation (Unity engine): an operation that is already done when it is handed out; a
// coroutine that yields it goes on at once.
namespace UnityEngine
{
    public class AsyncOperation : CustomYieldInstruction
    {
        public bool isDone => true;
        public float progress => 1f;
        public override bool keepWaiting => !isDone;
    }
}
