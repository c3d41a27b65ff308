/*
 * Resolves a tile request to a file in a folder tree on disk and returns it opened for reading, or
 * a blank image when the level is unsupported, the format holds characters not allowed in file
 * names, the file is missing or opening it fails. The level picks a one-character prefix and a
 * depth value, row and column become hex strings padded to five digits, and the three are joined
 * into one file name. The depth value decides how many nested folders, named from slices of that
 * name, sit between the prefix folder and the file.
 */
using CityServer.Lawer.GISServerK9.supportClasses;
using System;
using System.IO;

namespace CityServer.MapServer.supportClasses
{
    class RensaNorTile
    {
        public static Stream GetTile(string filePath, string level, string row, string col,string format, bool blankTile)
        {
            // A non-numeric level, row or col makes int.Parse throw instead of producing a blank
            // tile.
            int _level = int.Parse(level);
            string _x = "";
            int _z =0 ;
            // Levels 0 to 7 map to prefixes "7" down to "0", with _z equal to that same digit;
            // levels 8 and 9 use "V" and "W" with negative _z, and any other level gets a blank
            // image.
            if (_level == 0)
            {
                 _x = Convert.ToString(7, 16);
                 _z = 7;
            }
            else if (_level == 1)
            {
                _x = Convert.ToString(6, 16);
                _z = 6;
            }
            else if (_level == 2)
            {
                _x = Convert.ToString(5, 16);
                _z = 5;
            }
            else if (_level == 3)
            {
                _x = Convert.ToString(4, 16);
                _z = 4;
            }
            else if (_level == 4)
            {
                _x = Convert.ToString(3, 16);
                _z = 3;
            }
            else if (_level == 5)
            {
                _x = Convert.ToString(2, 16);
                _z = 2;
            }
            else if (_level == 6)
            {
                _x = Convert.ToString(1, 16);
                _z = 1;
            }
            else if (_level == 7)
            {
                _x = Convert.ToString(0, 16);
                _z = 0;
            }
            else if (_level == 8)
            {
                _x = "V";
                _z = -1;
            }
            else if (_level == 9)
            {
                _x = "W";
                _z = -2;
            }
            else return GISServerK9ClientUtils.BlankImg();
            int _row = int.Parse(row);
            string _y = Convert.ToString(_row, 16);
            // Row 26 becomes "1a" and is padded to "0001a"; values above 0xFFFFF produce more than
            // five digits and get no padding.
            int flag = 5 - _y.Length;
            for (int i = 0; i < flag; i++)
            {
                _y = "0" + _y;
            }
            int _col = int.Parse(col);
            string _x2 = Convert.ToString(_col, 16);
            flag = 5 - _x2.Length;
            for (int i = 0; i < flag; i++)
            {
                _x2 = "0" + _x2;
            }
            // Prefix, then column, then row: level 2, column 300 ("0012c") and row 26 ("0001a")
            // give "50012c0001a".
            string file = _x + _x2 + _y;
            // A format containing a path separator or any other character not allowed in file
            // names yields a blank tile before any path is built.
            if (format != null && format.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return GISServerK9ClientUtils.BlankImg();
            }
            string path;
            if (_z < 4)
            {
                // For level 4 with the same column and row, the file "30012c0001a" lands at
                // filePath\3\00-00\001-001\0012-0001\30012c0001a.png.
                path = filePath + "\\" + _x + "\\" + file.Substring(1, 2) + "-" + file.Substring(6, 2) + "\\" + file.Substring(1, 3) + "-" + file.Substring(6, 3) + "\\" + file.Substring(1, 4) + "-" + file.Substring(6, 4) + "\\" + file + "." + format;
            }
            else if (_z < 8)
            {

                // For the level 2 example, "50012c0001a" lands at
                // filePath\5\01-00\012-001\50012c0001a.png.
                path = filePath + "\\" + _x + "\\" + file.Substring(2, 2) + "-" + file.Substring(7, 2) + "\\" + file.Substring(2, 3) + "-" + file.Substring(7, 3) + "\\" + file + "." + format;
            }
            else if (_z < 12)
            {

                path = filePath + "\\" + _x + "\\" + file.Substring(3, 2) + "-" + file.Substring(8, 2) + "\\" + file + "." + format;
            }
            else
            {
                path = filePath + "\\" + _x + "\\" + file + "." + format;
            }
            if (File.Exists(path))
            {
                try
                {
                    FileInfo fi = new FileInfo(path);
                    // The open stream goes to the caller, who owns and must dispose it; any
                    // failure while opening falls back to a blank image.
                    FileStream fs = fi.OpenRead();
                    fs.Flush();
                    return fs;
                }
                catch
                {
                    return GISServerK9ClientUtils.BlankImg();
                }
            }
            else
            {
                return GISServerK9ClientUtils.BlankImg();
            }
        }

    }
}
