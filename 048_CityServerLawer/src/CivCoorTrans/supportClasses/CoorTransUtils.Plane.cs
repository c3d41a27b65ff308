namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    /// <summary>
    /// What 062's case manager transform (CityServer.OMS.CaseManager.CoordTrans) calls besides the
    /// rest of the class: whole points between degrees and radians, and a projection's plane
    /// offsets (expressions, then DX/DY) put on and taken off.
    /// </summary>
    public partial class CoorTransUtils
    {
        public static void Degree2Rad(double B, double L, double H, out double b, out double l, out double h)
        {
            b = degree2rad(B);
            l = degree2rad(L);
            h = H;
        }

        public static void Rad2Degree(double B, double L, double H, out double b, out double l, out double h)
        {
            b = rad2degree(B);
            l = rad2degree(L);
            h = H;
        }

        /// <summary>
        /// Gauss plane coordinates to the projection's own: its DX/DY expressions (both reading
        /// the unadjusted values), then its constant offsets.
        /// </summary>
        public static void DeltaApply(ProjectInfo info, double X, double Y, double H, out double x, out double y, out double h)
        {
            x = string.IsNullOrEmpty(info.DXExpression) ? X : EvalExpression(X, Y, info.DXExpression);
            y = string.IsNullOrEmpty(info.DYExpression) ? Y : EvalExpression(X, Y, info.DYExpression);
            x += info.DX;
            y += info.DY;
            h = H;
        }

        /// <summary>
        /// The reverse of DeltaApply: the constant offsets off, then the reverse expressions.
        /// </summary>
        public static void DeltaReverse(ProjectInfo info, double X, double Y, double H, out double x, out double y, out double h)
        {
            X -= info.DX;
            Y -= info.DY;
            x = string.IsNullOrEmpty(info.DXReverseExpression) ? X : EvalExpression(X, Y, info.DXReverseExpression);
            y = string.IsNullOrEmpty(info.DYReverseExpression) ? Y : EvalExpression(X, Y, info.DYReverseExpression);
            h = H;
        }
    }
}
