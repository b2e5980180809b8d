// Stand-in for AVPro Video's ApplyToMesh and DisplayUGUI: they remember which MediaPlayer they show; nothing is drawn.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class ApplyToMesh : MonoBehaviour
    {
        [SerializeField] MediaPlayer _media;

        public MediaPlayer Player { get => _media; set => _media = value; }
    }

    /// <summary>A MonoBehaviour here (a uGUI Graphic in AVPro): the code only hands it its player.</summary>
    public class DisplayUGUI : MonoBehaviour
    {
        public MediaPlayer _mediaPlayer;

        public MediaPlayer CurrentMediaPlayer { get => _mediaPlayer; set => _mediaPlayer = value; }
    }
}
