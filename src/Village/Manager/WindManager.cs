/*
 * Drives the wind's visuals and sound. Setting Strength pushes speed and alpha into two particle
 * systems and volume into an FMOD event instance. Update recomputes an oscillating sway angle
 * every frame, and other code reads it through GetAngle. SetWindSound swaps the FMOD event, and
 * SetEnabledOnMap toggles the particles, starts or stops the sound, refreshes the angle and
 * enables or disables the AffectedByWind components found on the level map. The direction field is
 * the sign of both the particle speed and the angle.
 */
using ExposeProperty;
using FMODUnity;
using Jalmeria.Map;
using UnityEngine;

namespace Jalmeria.Village.Manager
{
    public class WindManager : ExposeProperty.ExposableMonobehaviour
    {
        private const float period = 25;
        private const float waveCorrection = 0.25f;
        private const float minAngle = 0.0062831854f;
        private const float baseAmplitude = 0.15f;
        private const float sizeCorrection = 1;

        public int direction;

        [SerializeField, HideInInspector]
        private float strength;

        private FMOD.Studio.EventInstance windSoundInstance;

        public ParticleSystem windParticleSystem;
        public ParticleSystem leafParticleSystem;

        private float angle;

        public void SetWindSound(string windSound)
        {
            // The instance of the storm before is stopped by then; it is released for the new one.
            windSoundInstance.release();
            windSoundInstance = RuntimeManager.CreateInstance(windSound);
        }

        private void OnDestroy()
        {
            // The sound is stopped at once before release, so it ends together with the component.
            windSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            windSoundInstance.release();
        }

        [ExposeProperty]
        public float Strength
        {
            get
            {
                return strength;
            }
            set
            {
                strength = value;

                ParticleSystem.MainModule windParticleMainModule = windParticleSystem.main;
                // Speed grows linearly from 500 at strength 0 to 1000 at strength 1, with the sign
                // opposite to direction; for example, strength 0.6 with direction 1 gives (0.3 +
                // 0.5) * 1000 * -1 = -800.
                windParticleMainModule.startSpeed = (strength / 2 + 0.5f) * 1000 * -direction;
                windParticleMainModule.startColor = new Color(1, 1, 1, strength);

                ParticleSystem.MainModule leafParticleMainModule = leafParticleSystem.main;
                // Leaves use a factor of 750 instead of 1000, so strength 0.6 gives a magnitude of
                // 600.
                leafParticleMainModule.startSpeed = (strength / 2 + 0.5f) * 750 * -direction;
                leafParticleMainModule.startColor = new Color(225f / 255f, 227f / 255f, 113f / 255f, strength);

                // Volume follows strength directly, with no scaling.
                windSoundInstance.setVolume(strength);
            }
        }

        private void Update()
        {
            CalculateAngle();
        }

        private void CalculateAngle()
        {
            // Amplitude scales with strength, so at strength 0 the wave term vanishes and only the
            // constant minAngle offset remains.
            float totalAmplitude = baseAmplitude * strength * sizeCorrection;
            float timePositionInPeriod = Time.time / period;
            // The product of the four cosines repeats every 2 * period seconds, which is 50
            // seconds. The added sine reduces to sin(Time.time * PI), a 2-second ripple scaled
            // down by 0.1.
            float wavePosition = Mathf.Cos(timePositionInPeriod * Mathf.PI)
                * Mathf.Cos(timePositionInPeriod * 3 * Mathf.PI)
                * Mathf.Cos(timePositionInPeriod * 5 * Mathf.PI)
                * Mathf.Cos(timePositionInPeriod * 7 * Mathf.PI)
                + Mathf.Sin(timePositionInPeriod * period * Mathf.PI) * 0.1f;

            // waveCorrection shifts the wave, minAngle is added as a constant offset, and
            // multiplying by 180 / PI turns radians into degrees; direction sets the sign.
            angle = direction * ((wavePosition + waveCorrection) * totalAmplitude + minAngle) * 180 / Mathf.PI;
        }

        public float GetAngle()
        {
            return angle;
        }

        public void SetEnabledOnMap(bool enabled)
        {
            windParticleSystem.gameObject.SetActive(enabled);
            leafParticleSystem.gameObject.SetActive(enabled);

            if (enabled)
            {
                windSoundInstance.start();
            }
            else
            {
                windSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            }

            // Recomputed here so that GetAngle is current without waiting for the next Update.
            CalculateAngle();

            AffectedByWind[] anims = Village.Instance.levelMap.ListMapEntitiesWithComponent<AffectedByWind>(false);
            foreach (AffectedByWind anim in anims)
            {
                anim.enabled = enabled;
            }
        }
    }
}
