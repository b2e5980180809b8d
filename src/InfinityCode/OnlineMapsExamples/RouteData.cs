/*
 * Serializable route data: each RoutePoint identifies a video by id, name and type and holds a
 * list of GPSData samples of four doubles each.
 */
using System;
using System.Collections.Generic;

namespace InfinityCode.OnlineMapsExamples
{
    [Serializable]
    public class GPSData
    {
        public double x;
        public double y;
        public double h;
        public double t;
    }

    [Serializable]
    public class RoutePoint
    {
        public long videoID;
        public string videoName;
        public int videoType;
        public List<GPSData> dotTimes = new List<GPSData>();
    }
}
