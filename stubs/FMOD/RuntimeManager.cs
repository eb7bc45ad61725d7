// Stand-in for FMOD for Unity (FMODUnity.RuntimeManager): hands out event instances and VCAs by
// path; plays nothing.
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static void PlayOneShot(string path, Vector3 position = default(Vector3))
        {
        }

        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            return new FMOD.Studio.EventInstance(new FMOD.Studio.EventInstance.State());
        }

        public static FMOD.Studio.VCA GetVCA(string path)
        {
            return new FMOD.Studio.VCA(path);
        }
    }
}
