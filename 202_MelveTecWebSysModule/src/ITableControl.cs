/*
 * Declares a COM-visible contract with fixed dispatch IDs for objects that save and delete
 * themselves through a connection string or transaction, and expose database fields by name or
 * position along with their count and names.
 */
using System;
using MelveTec.DBBase;
using System.Runtime.InteropServices;

namespace MelveTec.WebSysModule
{
    /// <summary>
    /// 功能分类对象、功能列表和功能项对象的父类
    /// 用于将MIS业务对象映射到ASP.NET VS中
    /// </summary>
    [ComVisible(true), Guid("4116737C-DF84-4894-A0F1-666F8B34D38B")]
    public interface ITableControl
    {
        [DispId(1)]
        bool Save(string ConnectionString, WebTransaction Tra);
        [DispId(2)]
        bool Delete(BaseTransaction Tra);
        [DispId(3)]
        bool Delete(string ConnectionString);
        [DispId(4)]
        object this[string index] { set; get; }
        [DispId(5)]
        object this[int index] { set; get; }
        [DispId(6)]
        int DbFieldCount { get; }
        [DispId(7)]
        string[] AllDBField { get; }
    }
}
