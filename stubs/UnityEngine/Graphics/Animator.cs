// Stand-in for Unity (UnityEngine): Animator; animations are presentation and do not run.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void Play(string stateName, int layer, float normalizedTime)
        {
        }
    }
}
