/*
 * Builds a projection transform request. The constructor fills in default projection parameters
 * and a point count of 2, callers set the points and optional settings, and ClassToXML flattens
 * everything into fieldValues. The receiver sees the field order in ClassToXML, not the order in
 * which the properties are declared. The points are written using IPointNum as the count.
 */
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// OpCPrjTran。
    /// </summary>
    public class OpCPrjTran : IXMLSerializable
    {

        public double Latitude1
        {
            get { return latitude1; }
            set { latitude1 = value; }
        }

        public double Latitude2
        {
            get { return latitude2; }
            set { latitude2 = value; }
        }

        private double latitude = 0;
        public double Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

        public long ScaleDenominator
        {
            get { return scaleDenominator; }
            set { scaleDenominator = value; }
        }

        /// <summary>
        /// scaleDenominator starts at 1 and latitude at 0, and both are sent with these values
        /// unless a caller sets them.
        /// </summary>
        private long scaleDenominator = 1;
        private bool bConverseFlg = false;
        public bool ConverseFlag
        {
            get { return bConverseFlg; }
            set { bConverseFlg = value; }
        }
        /// <summary>
        /// IPointNum starts at 2 while ThePoint starts null. Callers must assign ThePoint with at
        /// least IPointNum points before calling ClassToXML, which indexes it by that count.
        /// </summary>
        public OpCPrjTran()
        {
            this.IType = 1;
            this.ISpheroid = 2;
            this.Unit = 2;
            this.IProjTypeId = 5;
            this.BZoneType = 0;
            this.IZone = 20;
            this.DLon = 1.17E+06;
            this.IPointNum = 2;
            this.DAngUnit = (Mapgis7.WebService.BasLib.EnumProjAngleUnit)5;
        }

        //类型
        private short iType;
        //度类型
        private EnumProjAngleUnit dAngUnit;
        /// <summary>
        /// 类型
        /// </summary>
        public short IType
        {
            get { return iType; }
            set { iType = value; }
        }
        /// <summary>
        /// 度类型
        /// </summary>
        public EnumProjAngleUnit DAngUnit
        {
            get { return dAngUnit; }
            set { dAngUnit = value; }
        }
        //球体XYZ坐标
        private short iSpheroid;
        /// <summary>
        /// 球体XYZ坐标
        /// </summary>
        public short ISpheroid
        {
            get { return iSpheroid; }
            set { iSpheroid = value; }
        }
        //平面坐标系单位
        private short unit;
        /// <summary>
        /// 平面坐标系单位
        /// </summary>
        public short Unit
        {
            get { return unit; }
            set { unit = value; }
        }
        //投影类型号
        private short iProjTypeId;
        /// <summary>
        /// 投影类型号
        /// </summary>
        public short IProjTypeId
        {
            get { return iProjTypeId; }
            set { iProjTypeId = value; }
        }
        // 投影方向
        private short bZoneType;
        /// <summary>
        /// 投影方向
        /// </summary>
        public short BZoneType
        {
            get { return bZoneType; }
            set { bZoneType = value; }
        }
        //投影带数
        private short iZone;
        /// <summary>
        /// 投影带数
        /// </summary>
        public short IZone
        {
            get { return iZone; }
            set { iZone = value; }
        }
        //中央子午线纬度
        private double dLon;
        /// <summary>
        /// 中央子午线纬度
        /// </summary>
        public double DLon
        {
            get { return dLon; }
            set { dLon = value; }
        }
        //要投影点数
        private short iPointNum;
        /// <summary>
        /// 要投影点数
        /// </summary>
        public short IPointNum
        {
            get { return iPointNum; }
            set { iPointNum = value; }
        }

        //要投影的点
        private OpCPoint2D[] thePoint;

        /// <summary>
        /// 要投影的点
        /// </summary>
        public OpCPoint2D[] ThePoint
        {
            get { return thePoint; }
            set { thePoint = value; }
        }
        private double latitude1;
        private double latitude2;
        #region IXMLSerializable 成员

        /// <summary>
        /// Order is iType, iSpheroid, dAngUnit, unit, iProjTypeId, bZoneType, iZone, dLon,
        /// iPointNum, the X/Y pairs, the converse flag, scaleDenominator, latitude, latitude1,
        /// latitude2. Example: with the default IPointNum of 2 this adds 9 + 4 + 5 = 18 values.
        /// </summary>
        public void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
            fieldValues.Add(this.iType);
            fieldValues.Add(this.iSpheroid);
            // The enum value itself is boxed into the list; it is not converted to a number first.
            fieldValues.Add(this.dAngUnit);
            fieldValues.Add(this.unit);
            fieldValues.Add(this.iProjTypeId);
            fieldValues.Add(this.bZoneType);
            fieldValues.Add(this.iZone);
            fieldValues.Add(this.dLon);
            fieldValues.Add(this.iPointNum);
            //loop
            loop[index] = (ushort)iPointNum;

            //数组嵌套数组，加入值
            int i = 0;
            // Only the first iPointNum entries are written, so ThePoint may be longer than the
            // count but not shorter.
            for (i = 0; i < iPointNum; i++)
            {
                fieldValues.Add(this.thePoint[i].X);
                fieldValues.Add(this.thePoint[i].Y);
            }
            // The bool is sent as the integer 1 or 0.
            int flg = ConverseFlag ? 1 : 0;
            fieldValues.Add(flg);
            fieldValues.Add(scaleDenominator);
            fieldValues.Add(this.latitude);
            fieldValues.Add(this.latitude1);
            fieldValues.Add(this.latitude2);
        }

        public void XMLToClass(System.Collections.IEnumerator myEnumerator)
        {
            //never
        }

        #endregion
    }
}
