using System;
using System.Configuration;
using System.IO;
using System.Text;
using CityServer.LogManager;
using ICSharpCode.SharpZipLib.Zip;

namespace Robot
{
    /// <summary>
    /// The error log that the parts write as Robot.AppUtil (the call log of 213).
    /// </summary>
    public static class AppUtil
    {
        public static void WriteLog(string message)
        {
            Logger.Append("Robot", "Robot", 0, "err", message, "");
        }

        /// <summary>The same log, with the message's kind (082's SMS sends log their steps as well as their errors).</summary>
        public static void WriteLog(string message, bool isError)
        {
            Logger.Append("Robot", "Robot", 0, isError ? "err" : "info", message, "");
        }

        /// <summary>
        /// The address of the server whose OGCProxy/proxy.ashx forwards the outside web APIs' requests
        /// (316's DingTalk and WeChat calls): the setting OGCProxyAddr; none, and they go direct.
        /// </summary>
        public static string GetOGCProxyAddr()
        {
            return ConfigurationManager.AppSettings["OGCProxyAddr"];
        }

        /// <summary>
        /// Starts a run's log (181's copiers clear theirs before each run): the log is the program's call log
        /// (213), whose entries of other runs and parts stay, so nothing is removed.
        /// </summary>
        public static void DeleteLog()
        {
        }

        /// <summary>
        /// Writes a picture kept as bytes in a database (181's event and feedback copiers: a zip of the
        /// pictures, or one picture's bytes) into files under rootPath\folder\&lt;date&gt;; returns their paths
        /// from rootPath, comma-separated.
        /// </summary>
        public static string ZipToFile(string rootPath, string folder, byte[] data, string man, DateTime time)
        {
            string relDir = Path.Combine(folder, time.ToString("yyyy-MM-dd"));
            string dir = Path.Combine(rootPath, relDir);
            Directory.CreateDirectory(dir);
            string prefix = man + "_" + time.ToString("yyyyMMddHHmmss") + "_";
            StringBuilder names = new StringBuilder();
            if (data.Length > 4 && data[0] == 'P' && data[1] == 'K')
            {
                using (ZipInputStream zip = new ZipInputStream(new MemoryStream(data)))
                {
                    ZipEntry entry;
                    while ((entry = zip.GetNextEntry()) != null)
                    {
                        if (!entry.IsFile) continue;
                        string name = prefix + Path.GetFileName(entry.Name);
                        using (FileStream file = File.Create(Path.Combine(dir, name)))
                        {
                            zip.CopyTo(file);
                        }
                        names.Append(names.Length > 0 ? "," : "").Append(Path.Combine(relDir, name));
                    }
                }
                return names.ToString();
            }
            string one = prefix + Guid.NewGuid().ToString("N") + ".jpg";
            File.WriteAllBytes(Path.Combine(dir, one), data);
            return Path.Combine(relDir, one);
        }

        /// <summary>
        /// Whether every day from begin to end (dates) is a holiday of the workflow's calendar (FLOW_HOLIDAY,
        /// day type 3): 181's plans make no task on such days when the dictionary says so.
        /// </summary>
        public static bool IsAllHoliday(DateTime begin, DateTime end)
        {
            int days = (int)(end.Date - begin.Date).TotalDays + 1;
            if (days <= 0) return false;
            string err;
            object count = DatabaseHelper.Instance.ExecuteScalar("select count(distinct convert(varchar(10), DAYDATE, 120)) from FLOW_HOLIDAY where DAYTYPE = 3 and DAYDATE >= @b and DAYDATE < @e",
                out err, DbParam.New("b", begin.Date), DbParam.New("e", end.Date.AddDays(1)));
            return count != null && count != DBNull.Value && Convert.ToInt32(count) >= days;
        }

        /// <summary>The first letters of the pinyin of the text's Chinese characters (GB2312's ranges); other characters as they are (181's task codes).</summary>
        public static string GetChineseSpell(string text)
        {
            int[] areacode = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52698, 52698, 52980, 53689, 54481 };
            Encoding gb = Encoding.GetEncoding("GB2312");
            StringBuilder spell = new StringBuilder();
            foreach (char c in text ?? "")
            {
                byte[] bytes = gb.GetBytes(c.ToString());
                char letter = c;
                if (bytes.Length > 1)
                {
                    int code = (bytes[0] << 8) + bytes[1];
                    for (int i = 0; i < 26; i++)
                    {
                        int max = i == 25 ? 55290 : areacode[i + 1];
                        if (areacode[i] <= code && code < max)
                        {
                            letter = (char)('A' + i);
                            break;
                        }
                    }
                }
                spell.Append(letter);
            }
            return spell.ToString();
        }

        /// <summary>An image file's bytes as Base64 (026's media copy); empty when the file is not there.</summary>
        public static string Img2Base64Str(string path)
        {
            if (!File.Exists(path))
                return "";
            return Convert.ToBase64String(File.ReadAllBytes(path));
        }
    }
}
