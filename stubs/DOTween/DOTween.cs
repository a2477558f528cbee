// Stand-in for DOTween (DG.Tweening): the DOTween entry point. It keeps the running tweens and
// advances them once a frame from a hidden component on a DontDestroyOnLoad object, by Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Kill(Object target)
        {
            foreach (Tween tween in tweens)
            {
                if (tween.active && !tween.nested && tween is Tweener tweener && tweener.target == target)
                {
                    tween.Kill();
                }
            }
        }

        internal static void Update(float deltaTime)
        {
            // Tweens created by callbacks wait for the next frame; nested ones belong to their Sequence.
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && !tween.nested)
                {
                    tween.Update(deltaTime);
                }
            }
            tweens.RemoveAll(t => !t.active || t.nested);
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
