// Stand-in for UnityEngine's AudioListener: the global volume, reported when it changes; nothing sounds.
using System.Globalization;

namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        static float s_Volume = 1f;
        public static float volume
        {
            get => s_Volume;
            set
            {
                if (s_Volume == value) return;
                s_Volume = value;
                StubEngine.Report("[Audio] listener volume " + value.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
