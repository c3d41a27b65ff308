/*
 * Byte helpers: IndexOf finds the first occurrence of a byte pattern in a buffer from a start
 * index, and ToByteArray reads a stream to its end into one array.
 */
using System;
using System.Linq;
using System.IO;

namespace CityServer.Lawer
{
    public static class Misc
    {
        /// <summary>
        /// 找出searchWithin字节的数组中serchFor字节数组的位置，没有的话返回-1
        /// </summary>
        /// <param name="searchWithin"></param>
        /// <param name="serachFor"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        public static int IndexOf(byte[] searchWithin, byte[] serachFor, int startIndex)
        {
            // index counts how many pattern bytes have matched from startPos. Searching {2,3} in
            // {1,2,2,3} from 0: the match at 1 fails on the second byte, the search jumps to the
            // next 2 at 2, then both bytes match and 2 is returned.
            int index = 0;
            //从startIndex开始找出searchWithin字节数组中第一个serachFor字节的位置
            int startPos = Array.IndexOf(searchWithin, serachFor[0], startIndex);
            if (startPos != -1)
            {
                // A partial match that runs into the end of the buffer leaves the loop and returns
                // -1.
                while ((startPos + index) < searchWithin.Length)
                {
                    //当serachFor字节数组中字节全部被遍历时，说吗已经找到
                    if (searchWithin[startPos + index] == serachFor[index])
                    {
                        index++;
                        if (index == serachFor.Length)
                        {
                            return startPos;
                        }
                        continue;
                    }
                    
                    //查找下一个匹配的位置
                    startPos=Array.IndexOf(searchWithin, serachFor[0], startPos + 1);
                    if (startPos == -1)
                    {
                        return -1;
                    }
                    index=0;
                }
            }

            return -1;
        }

        /// <summary>
        /// 将流转化为byte数组
        /// </summary>
        /// <param name="stream">stream</param>
        /// <returns>数组</returns>
        public static byte[] ToByteArray(Stream stream)
        {
            // The stream is copied in 32 KB chunks until Read returns 0, so it is read from its
            // current position to its end.
            byte[] bytes = new byte[32768];
            using (MemoryStream m = new MemoryStream())
            {
                while (true)
                {
                    int n = stream.Read(bytes, 0, bytes.Length);
                    if (n <= 0)
                        return m.ToArray();
                    m.Write(bytes, 0, n);
                }
            }
        }
    }
}
