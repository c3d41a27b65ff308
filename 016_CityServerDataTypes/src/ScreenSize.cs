/*
 * Holds a width and a height as integers, parsed from text.
 */
using System;
using System.Data.Common;
namespace CityServer.DataTypes
{
    public class ScreenSize
    {
        public int width;

        public int height;

        /// <summary>
        /// Splits on commas, so "1920,1080" gives 1920 and 1080, and extra parts are ignored. Any
        /// failure is swallowed: "1920" keeps height 0, and null text keeps both values at 0.
        /// </summary>
        public static ScreenSize fromString(string size)
        {
            ScreenSize s = new ScreenSize();
            try
            {
                var arrays = size.Split(',');
                s.width = int.Parse(arrays[0]);
                s.height = int.Parse(arrays[1]);
            }
            catch
            { }
            return s;
        }
    }
}
