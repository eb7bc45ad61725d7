// Replacement for DOTween (its update loop): advances every running tween once a frame, on the
// engine's player loop, by Time.deltaTime times the tween's timeScale.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.FrameUpdate += Update;
        }

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        // Drops every tween, for Engine.Reset.
        internal static void Clear()
        {
            foreach (Tween tween in tweens)
            {
                tween.active = false;
            }
            tweens.Clear();
        }

        private static void Update()
        {
            // Tweens made during this update start with the next one.
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active || tween.paused)
                {
                    continue;
                }
                if (tween.TargetDestroyed())
                {
                    tween.active = false;
                    continue;
                }
                tween.elapsed += Time.deltaTime * tween.timeScale;
                bool end;
                try
                {
                    end = tween.Goto((float)tween.elapsed);
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode does, a tween whose getter or setter fails is killed.
                    Debug.LogException(e);
                    tween.active = false;
                    continue;
                }
                if (end && tween.active)
                {
                    tween.active = false;
                    Tween.Call(tween.onComplete);
                }
            }
            tweens.RemoveAll(tween => !tween.active);
        }
    }
}
