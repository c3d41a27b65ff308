/*
 * Plain holder for one reading record: user, read date, reader, and volume, start and end marks as
 * doubles.
 */
using System;

namespace CityServer.AuxDataServer.supportClasses
{
    public class WaterUseData
    {
        public string userID;
        public string userName;
        public string readDate;
        public Double waterVolume;
        public string reader;
        public Double startMark;
        public Double endMark;
    }
}
