// Stand-in for FMOD for Unity (FMODUnity), an audio engine that is not rebuilt: nothing is mixed or
// heard. StudioSystem keeps the last value of each global parameter, and PlayOneShot "plays" an
// event by writing its path to the console.
using System.Collections.Generic;

namespace FMODUnity
{
    public struct EventReference
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        public static readonly StudioSystem StudioSystem = new StudioSystem();

        public static void PlayOneShot(EventReference eventReference, UnityEngine.Vector3 position)
        {
            System.Console.WriteLine("sound: " + eventReference.Path);
        }
    }

    public class StudioSystem
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void setParameterByName(string name, float value) => parameters[name] = value;

        /// <summary>Gives back the parameter's last value, or 0 for one never set.</summary>
        public void getParameterByName(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
