// Stand-in for FMOD Studio (FMOD.Studio.VCA): a volume kept per VCA path (1 until set); plays nothing.
using System.Collections.Generic;

namespace FMOD.Studio
{
    public struct VCA
    {
        private static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

        private readonly string path;

        internal VCA(string path)
        {
            this.path = path;
        }

        public void setVolume(float volume)
        {
            if (path != null)
            {
                volumes[path] = volume;
            }
        }

        // No parent VCA or bus lowers it: the final volume is the volume.
        public void getVolume(out float volume, out float finalvolume)
        {
            float v;
            volume = finalvolume = path != null && volumes.TryGetValue(path, out v) ? v : 1;
        }

        // Every VCA back to its Studio level, as at start (for Engine.Reset).
        internal static void Reset()
        {
            volumes.Clear();
        }
    }
}
