using System.Collections.Generic;

namespace RENVARIX.Data
{
    /// <summary>
    /// 景点列表 (scenic/spots answer): the scenic points of one area.
    /// </summary>
    public class ScenicPointResponse
    {
        public List<ScenicPoint> list;
    }
}
