// Stand-in for the Unity engine (UnityEngine.Animator): keeps its controller and the last trigger set; animates nothing.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal string lastTrigger;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }
    }
}
