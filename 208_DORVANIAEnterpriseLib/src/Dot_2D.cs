/*
 * Defines a mutable two-dimensional point value type; being a struct, assigning it copies both
 * coordinates.
 */
using System.Web;

using MAPGISWebProxy;
using MAPGISSerializeTools;
using System.Drawing.Imaging;
using MapgisJavaClass;
using ICSharpCode.SharpZipLib.Zip;

namespace DORVANIA.EnterpriseLib
{
   public struct Dot_2D
    {
        public double x;
        public double y;
        /// <summary>
        /// Stores both coordinates as given, including NaN or infinity.
        /// </summary>
        public Dot_2D(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
