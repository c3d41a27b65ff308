/*
 * Wraps a two-dimensional double array whose sizes are fixed at construction. width is the first
 * dimension and height the second, and the x, y accessors index the array directly, so
 * out-of-range indices throw IndexOutOfRangeException.
 */
using CityServer.DataTypes;
using CityServer.LogManager;

namespace CityServer.Lawer.GISServer10
{
    public class SquareMatrix
    {
        private double[,] data;
        public SquareMatrix(int width, int height)
        {
            data = new double[width, height];
        }
        public int width
        {
            get { return data.GetLength(0); }
        }
        public int height
        {
            get { return data.GetLength(1); }
        }
        public double getData(int x, int y)
        {
            return data[x, y];
        }
        public double setData(int x, int y, double value)
        {
            return data[x, y] = value;
        }
    }
}
