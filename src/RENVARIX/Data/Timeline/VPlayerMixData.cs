using System;

namespace RENVARIX.Data.Timeline
{
    /// <summary>
    /// 混合播放器的一项 (picture or video). A struct: callers fill the elements of a new array.
    /// </summary>
    [Serializable]
    public struct VPlayerMixData
    {
        public string img;
        public string name;
        public string path;
        public MixPlayerSupportFileType type;
        public float duration;
    }
}
