/*
 * Holds a place's address, name and x/y coordinates behind getter and setter methods, plus a list
 * of such places reached by index. Both types are marked Serializable so instances can go through
 * .NET serialization as they are.
 */
using System;
using System.Collections.Generic;

namespace MapLocation
{
    /// <summary>
    /// 地理位置信息
    /// </summary>
    [Serializable]
    public class PlaceInfo : IPlaceInfo
    {
        private string address;
        private double x;
        private double y;
        private string placeName;

        public string GetAddress() { return address; }
        public double GetX() { return x; }
        public double GetY() { return y; }
        public string GetPlaceName() { return placeName; }
        public void SetAddress(string strAddress) { address = strAddress; }
        public void SetX(double x) { this.x = x; }
        public void SetY(double y) { this.y = y; }
        public void SetPlaceName(string strName) { placeName = strName; }
    }

    /// <summary>
    /// 地理位置信息列表
    /// </summary>
    [Serializable]
    public class PlaceInfoList : IPlaceInfoList
    {
        private List<PlaceInfo> items = new List<PlaceInfo>();

        public void AddItem(PlaceInfo item) { items.Add(item); }
        public void Clear() { items.Clear(); }
        /// <summary>
        /// An index outside 0 to count-1 throws ArgumentOutOfRangeException from the underlying
        /// List.
        /// </summary>
        public PlaceInfo GetItem(int nIndex) { return items[nIndex]; }
        /// <summary>
        /// The int count is widened to the long return type.
        /// </summary>
        public long GetItemCount() { return items.Count; }
        /// <summary>
        /// Later items shift down by one, so indexes held from before the removal no longer point
        /// at the same places.
        /// </summary>
        public void RemoveAt(int nIndex) { items.RemoveAt(nIndex); }
    }
}
