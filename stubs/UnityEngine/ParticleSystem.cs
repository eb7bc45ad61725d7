// Stand-in for the Unity engine (UnityEngine.ParticleSystem): keeps the start speed and color of its main module; emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        internal MinMaxCurve startSpeed = 5f;
        internal MinMaxGradient startColor = Color.white;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        // As in Unity, a handle on the system: what is set on a copy of it is set on the system.
        public struct MainModule
        {
            private ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve startSpeed
            {
                get { return system.startSpeed; }
                set { system.startSpeed = value; }
            }

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        public struct MinMaxCurve
        {
            internal float constant;

            public static implicit operator MinMaxCurve(float constant)
            {
                MinMaxCurve curve = new MinMaxCurve();
                curve.constant = constant;
                return curve;
            }
        }

        public struct MinMaxGradient
        {
            internal Color color;

            public static implicit operator MinMaxGradient(Color color)
            {
                MinMaxGradient gradient = new MinMaxGradient();
                gradient.color = color;
                return gradient;
            }
        }
    }
}
