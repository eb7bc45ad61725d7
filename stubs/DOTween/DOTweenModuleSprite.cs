// Replacement for DOTween's sprite module (DG.Tweening.DOTweenModuleSprite): fading a SpriteRenderer.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTweenModuleUI.FadeTween(target, () => target.color, v => target.color = v, endValue, duration);
        }
    }
}
