/*
 * A BaseSerialOper carrying one string, RowCol, so SocketOper2.Send can serialize it.
 */
using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.TileOper
{
    [Serializable]
    public class PwTileBat : BaseSerialOper
    {
        /// <summary>
        /// 行列标识，用于标识合图、切图的第几批进度
        /// </summary>
        public string RowCol;
    }

}
