/*
 * Fetches one tile of a tiled raster from the server's sds endpoint as raw bytes. IMSGetTile turns
 * level, row and column into a single tile index with LookForPageID, which uses the m_count table
 * of per-level start offsets. It then GETs that tile and gathers the response stream into one
 * array.
 */
using System;
using System.Collections;
using System.Net;
using System.IO;
using System.Xml.Serialization;

namespace GeoIntelligenceServer.ImsBaseOper
{
    public class BaseWMTS
    {
        public BaseWMTS()
        {

        }


        /// <summary>
        /// Each entry is four times the previous entry plus one, so m_count[n] = 4^0 + 4^1 + ... +
        /// 4^(n-1). That sum is the number of cells in the 1x1, 2x2, 4x4 and larger grids of all
        /// levels below n, and LookForPageID uses it as the first index of level n. Levels
        /// therefore run from 0 to 16, and the last entry still fits in an int.
        /// </summary>
        private static readonly int[] m_count = new int[17] { 0, 1, 5, 21, 85, 341, 1365, 5461, 21845, 87381, 349525, 1398101, 5592405, 22369621, 89478485, 357913941, 1431655765 };


        /// <summary>
        /// The image type is always 0. The index from LookForPageID is sent unchanged as imgIndex,
        /// including -1 for a row or column outside the level.
        /// </summary>
        public static byte[] IMSGetTile(int level, int row, int col, int bigsize, int pageWidth, string hdfName, string iGServer)
        {
            int imgtype = 0; //影像类型 0-全色影像
            int iMgIndex = LookForPageID(level, row, col, bigsize, pageWidth);
            string strUrl = "about:blank";
            strUrl = string.Format("http://{0}/sds/{1}/?hdfName={2}&imgIndex={3}", iGServer, imgtype.ToString(), hdfName, iMgIndex.ToString());
            HttpWebRequest webReq = (HttpWebRequest)HttpWebRequest.Create(strUrl);
            webReq.Method = "GET";
            webReq.ContentType = "text/xml; charset=utf-8";
            HttpWebResponse webResp = null;
            Stream streamResp = null;
            try
            {
                webResp = (HttpWebResponse)webReq.GetResponse();
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
            streamResp = webResp.GetResponseStream();

            //方法一：
            int iLength = 0;
            ArrayList byteList = new ArrayList();
            ArrayList iReadList = new ArrayList();
            // Stream.Read may return fewer than 4096 bytes, so each buffer's actual count is
            // stored in iReadList and only that many bytes are copied. A read of 0 ends the loop,
            // and an empty body yields a zero-length array.
            while (true)
            {
                byte[] buffer = new byte[1024*4];
                int iRead = streamResp.Read(buffer, 0, 1024 * 4);
                if (iRead == 0)
                {
                    break;
                }
                iLength += iRead;
                byteList.Add(buffer);
                iReadList.Add(iRead);
            }
            int byteLength = iLength;
            byte[] byteArray = new byte[byteLength];
            int tt = 0;
            for (int i = 0; i < byteList.Count; i++)
            {
                byte[] tmpArray = (byte[])byteList[i];
                int k = Convert.ToInt32(iReadList[i]);
                System.Array.Copy(tmpArray, 0, byteArray, tt, k);
                tt = tt + k;
            }
            webResp.Close();
            return byteArray;
        }



        /// <summary>
        /// Level iPower is a 2^iPower by 2^iPower grid, and N = lbigsize / iPageWidth. When the
        /// side length is below N, tiles follow m_count[iPower] in row-major order. For example,
        /// level 2, row 1, col 3 with N 8 gives 5 + 1*4 + 3 = 12. Otherwise the grid is cut into N
        /// by N blocks, stored block by block, with row-major order inside each block. For example,
        /// level 3, row 5, col 2 with N 4 gives 21 + 1*8*4 + 0 + 1*4 + 2 = 59.
        /// </summary>
        private static int LookForPageID(int iPower, int row, int col, int lbigsize, int iPageWidth)
        {
            int iCount = m_count[iPower];
            int iLongPageNum = lbigsize / iPageWidth;
            double dTolRow = Math.Pow(2, iPower);
            double dTolCol = dTolRow;
            if (row >= dTolRow || col >= dTolCol) return -1;
            //判定是否为超大影像
            if (Convert.ToInt32(dTolRow) >= iLongPageNum) // 超大则需分块处理
            {

                int iLongImgRow = Convert.ToInt32(dTolRow / iLongPageNum);
                int iPageRow = (int)(Math.Floor(row / (dTolRow) * iLongImgRow));
                int iPageCol = (int)(Math.Floor(col / (dTolCol) * iLongImgRow));

                int iLongImgBasePos = iCount + iPageRow * Convert.ToInt32(dTolCol) * iLongPageNum + iPageCol * iLongPageNum * iLongPageNum;
                return iLongImgBasePos + (row % iLongPageNum) * iLongPageNum + (col % iLongPageNum);
            }
            else
            {
                return iCount + row * Convert.ToInt32(dTolCol) + col;
            }
        }




        private static object DeserializeToObj(Type tt, string classStr)
        {
            object retObj = null;
            XmlSerializer xs = new XmlSerializer(tt);
            StringReader sr = new StringReader(classStr);
            retObj = xs.Deserialize(sr);
            return retObj;
        }
    }
}
