/*
 * Two independent byte helpers: one finds where a byte sequence first occurs inside another array,
 * and one drains a stream into an array.
 */
using System;
using System.IO;
using System.Linq;
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
  /// <summary>
  ///内容查找的工具类
  /// </summary>
  public static class Misc
  {
    /// <summary>
    /// 在字节数组中查找指定字节数组的起点
    /// </summary>
    /// <param name="searchWithin">字节数组源</param>
    /// <param name="serachFor">查找的字节数组</param>
    /// <param name="startIndex">查找的起始位置</param>
    /// <returns>起始位置</returns>
    public static int IndexOf(byte[] searchWithin, byte[] serachFor, int startIndex)
    {
      // Jumps to each occurrence of the first pattern byte and compares forward, restarting at the
      // next occurrence after a mismatch. Example: finding {1,2,3} in {1,2,1,2,3} fails at index 2
      // from position 0, then matches from position 2, which is returned. An empty pattern throws
      // at serachFor[0].
      int index = 0;
      int posi = Array.IndexOf(searchWithin, serachFor[0], startIndex);
      if (posi == -1)
      {
        return -1;
      }
      while ((posi + index) < searchWithin.Length)
      {
        if (searchWithin[posi + index] == serachFor[index])
        {
          index++;
          if (index == serachFor.Length)
          {
            return posi;
          }
        }
        else
        {
          posi = Array.IndexOf(searchWithin, serachFor[0], posi + 1);
          if (posi == -1)
          {
            return -1;
          }
          index = 0;
        }
      }
      return -1;
    }

    /// <summary>
    /// 将stream的数据全部读取出来，放入字节数组里
    /// </summary>
    /// <param name="stream">输入的流</param>
    /// <returns>字节数组</returns>
    public static byte[] ToByteArray(Stream stream)
    {
      byte[] buffer = new byte[32768];
      using (MemoryStream ms = new MemoryStream())
      {
        while (true)
        {
          // Reads 32 KB at a time from the stream's current position until Read returns 0; the
          // stream is neither rewound nor closed.
          int read = stream.Read(buffer, 0, buffer.Length);
          if (read <= 0)
            return ms.ToArray();
          ms.Write(buffer, 0, read);
        }
      }
    }
  }
}
