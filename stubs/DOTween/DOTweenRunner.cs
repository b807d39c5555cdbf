// Stand-in for DOTween (DG.Tweening): the per-frame driver that DOTween keeps on a hidden
// DontDestroyOnLoad GameObject. It is made lazily by the first tween (again after a reset or when
// destroyed) and advances the running tweens in its Update, in scaled time, or in unscaled time
// for SetUpdate(true) tweens. As in DOTween's safe mode, a tween whose getter, setter or callback
// throws is killed without a word. EngineHost.Resetting forgets every tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        static DOTweenRunner _runner;
        static readonly List<Tween> Running = new List<Tween>();

        static DOTweenRunner() => EngineHost.Resetting += Running.Clear;

        internal static void Add(Tween tween)
        {
            if (_runner == null)
            {
                var host = new GameObject("[DOTween]");
                DontDestroyOnLoad(host);
                _runner = host.AddComponent<DOTweenRunner>();
            }
            Running.Add(tween);
        }

        void Update()
        {
            foreach (var tween in Running.ToArray())
                if (!tween.Done && !tween.InSequence)
                {
                    try
                    {
                        tween.Advance(tween.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                    }
                    catch (System.Exception)
                    {
                        tween.Done = true;
                    }
                }
            Running.RemoveAll(tween => tween.Done || tween.InSequence);
        }
    }
}
