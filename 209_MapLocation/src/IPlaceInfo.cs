/*
 * Declares two interfaces with fixed Guid attributes: one for a place record whose address, name
 * and X/Y coordinates are read and written through paired getters and setters, and one for an
 * index-based list of PlaceInfo items supporting add, fetch, count, remove and clear.
 */
using System;
using System.Runtime.InteropServices;

namespace MapLocation
{
    /// <summary>
    /// 地理位置信息接口
    /// </summary>
    [Guid("B99C06BC-2313-4874-8DB7-E6255B9E73D4")]
    public interface IPlaceInfo
    {
        string GetAddress();

        double GetX();
        double GetY();

        string GetPlaceName();

        void SetAddress(string strAddress);

        void SetX(double x);
        void SetY(double y);

        void SetPlaceName(string strName);
    }

    [Guid("11E67171-11C5-4bf7-8A1A-62F289E0FE92")]
    public interface IPlaceInfoList
    {
        //添加地址列表项
        void AddItem(PlaceInfo item);

        //清空现有地址列表项
        void Clear();

        //获取地址列表项
        PlaceInfo GetItem(int nIndex);

        //获取地址项列表数量
        long GetItemCount();

        //删除列表中index项
        void RemoveAt(int nIndex);
    }
}
