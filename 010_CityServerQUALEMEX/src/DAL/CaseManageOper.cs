/*
 * Copies one road's inspection report (.docx) from a per-road source folder under the application
 * base directory into a shared report folder, naming the copy after the road and type. Results
 * come back only through the out parameters: "0000" on success or when the copy already exists,
 * "EX1001" when a built path leaves its base folder or no matching file is found, and "EX1002"
 * with the exception message for any other failure. IsUnder guards every path before the disk is
 * touched.
 */
using System;
using System.Transactions;
using System.IO;
using CityServer.Lawer;
using Oracle.DataAccess.Client;
using TelnoDex;
using Peldavia.Json;
using Peldavia.Common;
using CityServer.BO;
using CityServer.BF;
using System.Data.OleDb;

namespace CityServer.QUALEMEX.DAL
{
    public class CaseManageOper
    {
        #region 案件案卷数据导入巡检报告
         public void FileImport(string roadName, string type, out string statusCode, out string errMsg)
        {
            // Stays "0000" when the copy succeeds or the target file already exists.
            statusCode = "0000";
            
            errMsg = "";
            string newDir = Path.Combine(AppHome.BaseDirectory, @"CityTemp\示例客户\道路整体报告");
            string newDoc = newDir + "\\" + roadName + "（" + type + "）.docx";
            string oriBase = Path.Combine(AppHome.BaseDirectory, @"buffile\检查资料");
            string oriDir = oriBase+"\\"+roadName;
            // Any type other than this literal gets the "2" prefix, so an unexpected type still
            // builds a path and simply finds no file.
            if (type == "雨水")
            {
                oriDir = oriDir + "\\1"+type;
            }
            else
            {
                oriDir = oriDir + "\\2" + type;
            }
            oriDir = oriDir + "\\4管道检测与评估报告" + "\\";
            try
            {
                // roadName and type come straight from the caller, so both built paths are
                // resolved and checked against their base folders before any disk access.
                if (!IsUnder(oriDir, oriBase) || !IsUnder(newDoc, newDir))
                {
                    statusCode = "EX1001";
                    return;
                }
                // GetFiles throws if oriDir is missing, which the catch turns into EX1002. When
                // several files match, only the first is copied.
                var str = Directory.GetFiles(oriDir, roadName + "（" + type+"）*" + ".docx");
                if (str.Length == 0 || !IsUnder(str[0], oriDir))
                {
                    statusCode = "EX1001";
                    return;
                }
                else
                {
                    if (!Directory.Exists(newDir))
                    {
                        Directory.CreateDirectory(newDir);
                    }
                    // An existing copy is left as it is and is not overwritten.
                    if(File.Exists(newDoc))
                    {
                        return;
                    }
                    File.Copy(str[0], newDoc);  
                }
            }
            catch (Exception ex)
            {
                statusCode = "EX1002";
                errMsg = ex.Message;
                return;
            }

        }

        private static bool IsUnder(string path, string baseDir)
        {
            string full = Path.GetFullPath(path);
            // The trailing separator stops a base like C:\a\b from accepting C:\a\bc\x.
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

    }
}
