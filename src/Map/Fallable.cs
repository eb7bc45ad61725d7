/*
 * Tips a map entity's first sprite over with a tween, then fades the entity off the map and brings
 * in entityAfterFall in its place.
 */
namespace Jalmeria.Map
{
    using UnityEngine;
    using DG.Tweening;
    using Village;
    using Jalmeria.Map.Plant;

    public class Fallable : MonoBehaviour
    {
        const float FALL_DURATION = 1.5f;
        const float FADE_DELAY = 1.25f;
        const float FADE_DURATION = 0.5f;

        private LevelMap levelMap;
        public MapEntity entityAfterFall;

        [FMODUnity.EventRef]
        public string fallSound;

        public void FallAndFade(LevelMap levelMap, int direction, float fallDuration = FALL_DURATION, float fadeDelay = FADE_DELAY)
        {
            this.levelMap = levelMap;
            // direction picks the side: 1 rotates +90 degrees and -1 rotates -90. Invoke calls
            // Fade by name, and with the defaults the fading starts 0.25 s before the fall ends.
            GetComponent<Map.Renderer.MapEntityRenderer>().GetSprites(levelMap)[0].transform.DOLocalRotate(new Vector3(0f, 0f, 90f * direction), fallDuration).SetEase(Ease.InCubic);
            Invoke("Fade", fadeDelay);
        }

        private void Fade()
        {
            MapUtility.RemoveMapEntityWithFadeOut(GetComponent<MapEntity>(), levelMap, true, FADE_DURATION);
            PlantUtil.AddNextEntity(entityAfterFall, GetComponent<MapEntity>(), Village.Instance.levelMap, FADE_DURATION);
        }
    }
}
