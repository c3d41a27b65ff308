/*
 * Reads single map tiles straight from compact bundle cache files on disk, where one bundle file
 * groups a 128 × 128 block of tiles of one level. GetTile and GetTileNew parse the text level, row
 * and column, hand them to a reader for one of two bundle layouts, and wrap the bytes in a
 * MemoryStream, falling back to the shared blank image when the reader returns null. Both readers
 * build the same file name from the level and the block's first row and column, find the tile's
 * position through an index, then read a 4-byte length and the tile bytes.
 */
using System;
using System.IO;
using System.Web;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.MapServer.supportClasses
{
    public class ArcGISTille
    {
        /// <summary>
        /// Int32.Parse runs before the reader's try block, so a non-numeric level, row or col
        /// throws FormatException to the caller instead of giving a blank tile.
        /// </summary>
        public static Stream GetTile(string filePath, string level, string row, string col)
        {
            byte[] buffer = getTile(filePath,Int32.Parse(level),Int32.Parse(row),Int32.Parse(col));
            if (buffer != null)
            {
                return new MemoryStream(buffer);
            }
            else
            {
                return GISServerK9ClientUtils.BlankImg();
            }
        }
        /// <summary>
        /// 此为解析6.3版本
        /// </summary>
        /// <param name="bundlesDir"></param>
        /// <param name="level"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        private static byte[] getTile(string bundlesDir, int level, int row, int col)
        {
            // Layout with a separate .bundlx index: after a 16-byte header each tile has a 5-byte
            // little-endian offset into the .bundle file, where a 4-byte little-endian length
            // precedes the image bytes. Any failure, such as a missing file, returns null.
            int dataPerFile = 128;
            byte[] buffer = null;
            FileStream tileStream = null;
            FileStream indexStream = null;
            
            try
            {
                // 1.1 构建路径
                // 级别
                string sLevel = level.ToString();
                // The level folder is L plus the level padded to two decimal digits, so 5 becomes
                // L05 and 12 stays L12.
                if (sLevel.Length == 1)
                {
                    sLevel = "0" + sLevel;
                }
                sLevel = "L" + sLevel;
                // 1.1.1 行
                int iR = dataPerFile * (row / dataPerFile);
                string sR = iR.ToString("X");//转换为十六进制字符串
                int iLR = sR.Length;
                if (iLR < 4)
                {
                    for (int i = 0; i < 4 - iLR; i++)
                    {
                        sR = "0" + sR;
                    }
                }
                sR = "R" + sR;
                // 1.1.2 列
                int iC = dataPerFile * (col / dataPerFile);
                string sC = iC.ToString("X");
                int iLC = sC.Length;
                if (iLC < 4)
                {
                    for (int i = 0; i < 4 - iLC; i++)
                    {
                        sC = "0" + sC;
                    }
                }
                sC = "C" + sC;
                // 1.1.3 路劲
                string newFilesDir = bundlesDir + "\\" + sLevel + "\\" + sR + sC;
                string indexFilePath = newFilesDir + ".bundlx";
                string tileFilePath = newFilesDir + ".bundle";
                // This index is column-major: the example gives 128 × 104 + 44 = 13,356, read at
                // byte 16 + 5 × 13,356 = 66,796.
                int flat = dataPerFile * (col - iC) + (row - iR); //在文件件中的流水号

                indexStream = new FileStream(indexFilePath, FileMode.Open, FileAccess.Read);
                indexStream.Seek(16 + 5 * flat, SeekOrigin.Begin);
                byte[] pFileByte = new byte[5];
                indexStream.Read(pFileByte, 0, 5);
                // Assembles the five bytes least significant first into a 40-bit offset, which is
                // why a long holds it.
                long tPos = ((long)(pFileByte[0] & 0xFF)) + (long)((pFileByte[1] & 0xFF)) * 256 + (long)((pFileByte[2] & 0xFF)) * 65536 + (long)((pFileByte[3] & 0xFF)) * 16777216 + (long)((pFileByte[4] & 0xFF)) * 4294967296;

                tileStream = new FileStream(tileFilePath, FileMode.Open, FileAccess.Read);
                tileStream.Seek(tPos, SeekOrigin.Begin);
                byte[] tileLenth = new byte[4];
                tileStream.Read(tileLenth, 0, 4);
                // The length field sits at the offset itself and the tile bytes follow it
                // directly.
                int nLeng = ((int)(tileLenth[0] & 0xFF)) + (int)((tileLenth[1] & 0xFF)) * 256 + (int)((tileLenth[2] & 0xFF)) * 65536 + (int)((tileLenth[3] & 0xFF)) * 16777216;
                buffer = new byte[nLeng];
                tileStream.Read(buffer, 0, nLeng);
            }
            catch
            {
                return null;
            }
            finally
            {
                // Both streams are closed on success and on failure, including the early null
                // return.
                if (tileStream != null)
                {
                    tileStream.Close();
                }
                if (indexStream != null)
                {
                    indexStream.Close();
                }
            }
            return buffer;
        }

 /// <summary>
 /// 6.5版本的解析
 /// </summary>
 /// <param name="filePath"></param>
 /// <param name="level"></param>
 /// <param name="row"></param>
 /// <param name="col"></param>
 /// <returns></returns>
        public static Stream GetTileNew(string filePath, string level, string row, string col)
        {
            // Same parsing and blank-image fallback as GetTile, reading the other bundle layout.
            byte[] buffer = getTileNew(filePath, Int32.Parse(level), Int32.Parse(row), Int32.Parse(col));
            if (buffer != null)
            {
                return new MemoryStream(buffer);
            }
            else
            {
                return GISServerK9ClientUtils.BlankImg();
            }
        }
        /// <summary>
        /// Layout with the index inside the .bundle file: after a 64-byte header each tile has an
        /// 8-byte entry whose first four bytes, little-endian, give the position of the tile bytes;
        /// the 4-byte length is stored just before that position.
        /// </summary>
        private static byte[] getTileNew(string bundlesDir, int level, int row, int col)
        {
            int dataPerFile = 128;
            byte[] buffer = null;
            FileStream tileStream = null;
           
            try
            {
                // 1.1 构建路径
                // 级别
                string sLevel = level.ToString();
                if (sLevel.Length == 1)
                {
                    sLevel = "0" + sLevel;
                }
                sLevel = "L" + sLevel;
                // 1.1.1 行
                int iR = dataPerFile * (row / dataPerFile);
                string sR = iR.ToString("X");//转换为十六进制字符串
                int iLR = sR.Length;
                if (iLR < 4)
                {
                    for (int i = 0; i < 4 - iLR; i++)
                    {
                        sR = "0" + sR;
                    }
                }
                sR = "R" + sR;
                // 1.1.2 列
                int iC = dataPerFile * (col / dataPerFile);
                string sC = iC.ToString("X");
                int iLC = sC.Length;
                if (iLC < 4)
                {
                    for (int i = 0; i < 4 - iLC; i++)
                    {
                        sC = "0" + sC;
                    }
                }
                sC = "C" + sC;
                // 1.1.3 路劲
                string tileFilePath = bundlesDir + "\\" + sLevel + "\\" + sR + sC + ".bundle";
                // Unlike getTile this index is row-major: row 300, col 1000 gives 128 × 44 + 104 =
                // 5,736, read at byte 64 + 8 × 5,736 = 45,952.
                int ncount = dataPerFile * (row - iR) + (col - iC); //在bundle中的流水号

                tileStream = new FileStream(tileFilePath, FileMode.Open, FileAccess.Read);
                tileStream.Seek(64 + 8 * ncount, SeekOrigin.Begin);
                byte[] pFileByte = new byte[4];
                tileStream.Read(pFileByte, 0, 4);
                // Only the low four bytes of the 8-byte entry are read, so the position is taken
                // as a 32-bit value.
                long tPos = ((long)(pFileByte[0] & 0xFF)) + (long)((pFileByte[1] & 0xFF)) * 256 + (long)((pFileByte[2] & 0xFF)) * 65536 + (long)((pFileByte[3] & 0xFF)) * 16777216;

                // Steps back four bytes to reach the length field before the tile data.
                long tPosLeng = tPos - 4; //为了读取到大小字段

                tileStream.Seek(tPosLeng, SeekOrigin.Begin);
                byte[] tileLenth = new byte[4];
                tileStream.Read(tileLenth, 0, 4);
                int nLeng = ((int)(tileLenth[0] & 0xFF)) + (int)((tileLenth[1] & 0xFF)) * 256 + (int)((tileLenth[2] & 0xFF)) * 65536 + (int)((tileLenth[3] & 0xFF)) * 16777216;
                buffer = new byte[nLeng];
                tileStream.Read(buffer, 0, nLeng);
            }
            catch
            {
                return null;
            }
            finally
            {
                if (tileStream != null)
                {
                    tileStream.Close();
                }
            }
            return buffer;
        }
    }
}
