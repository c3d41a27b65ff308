/*
 * Saves, reads and deletes uploaded files on the UNC shares listed in MapNetworkDriveConfig,
 * opening a NetworkConnection around each share's file work. A file's location is the share path,
 * then GIS\Buffile\OutFiles\UpLoadFiles, then the caller's fileName, and ConstructFileAbsPath
 * throws if that resolves outside the upload folder. TrySaveFile writes to the first share, in
 * config order, whose free space exceeds its minimum. DeleteFile removes the file from every share
 * that has it, and GetFileStream returns the first copy found as an in-memory stream. Exceptions
 * inside these loops are logged through Logger and reported as false or null.
 */
using System.IO;
using System.Runtime.InteropServices;
using CityServer.LogManager;
using System.Collections.Generic;
using System;

namespace CityServer.Lawer
{
    public class NetworkDriveOperHelper
    {
        private const string ROOT_DIR = "GIS";
        /// <summary>
        /// Path.Combine gives "GIS\Buffile\OutFiles\UpLoadFiles", which is joined under each share
        /// path.
        /// </summary>
        private static readonly string UPLAOD_FILE_ROOT_DIR = Path.Combine(ROOT_DIR, "Buffile\\OutFiles\\UpLoadFiles");

        internal static class Kernal32
        {
            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
            internal static extern bool GetDiskFreeSpaceEx(string drive,
            out long freeBytesForUser,
            out long totalBytes,
            out long freeBytes);
        }

        /// <summary>
        /// Compares the bytes free for the calling user, strictly greater than the minimum; if the
        /// API call fails, the share counts as full.
        /// </summary>
        public static bool HasEnoughFreeSpaceInDrive(string pathInDrive, long minBytesFreeSpaceRequired)
        {
            long freeBytes, totalBytes, freeBytesForUser;
            bool success = Kernal32.GetDiskFreeSpaceEx(pathInDrive, out freeBytesForUser, out totalBytes, out freeBytes);
            if (!success)
            {
                return false;
            }
            return freeBytesForUser > minBytesFreeSpaceRequired;
        }

        private static bool IsDriveFreeSpaceEnough(string pathInDrive, int minSpaceInMB)
        {
            DriveInfo driverInfo = new DriveInfo(Path.GetPathRoot(pathInDrive));
            // Dividing by 1024 twice gives mebibytes, which are compared strictly with
            // minSpaceInMB.
            long freeGBytes = driverInfo.AvailableFreeSpace / 1024 / 1024;

            return freeGBytes > minSpaceInMB;
        }

        public static bool TrySaveFile(string fileName, byte[] fileContent)
        {
            return TrySaveFile(fileName, null, fileContent);
        }

        public static bool TrySaveFile(string fileName, Stream stream)
        {
            return TrySaveFile(fileName, stream, null);
        }

        private static bool TrySaveFile(string fileName, Stream stream, byte[] fileContent)
        {
            // Nothing to write returns false before any share is contacted.
            if (stream == null && (fileContent == null || fileContent.Length == 0))
            {
                return false;
            }
            if(!MapNetworkDriveConfig.ExistUncPathConfig())
            {
                return false;
            }

            List<MapNetworkDriveConfig.UncPath> uncPaths = MapNetworkDriveConfig.GetUncPaths();
            try
            {
                // Shares are tried in config order; an exception on any share, such as a failed
                // connection, jumps to the catch and the remaining shares are not tried.
                foreach(MapNetworkDriveConfig.UncPath uncPath in uncPaths)
                {
                    using(new NetworkConnection(uncPath.networkName, uncPath.username, uncPath.password))
                    {
                        // A share without enough space is disconnected at the end of the using
                        // block and the next one is checked.
                        if (HasEnoughFreeSpaceInDrive(uncPath.path, uncPath.minBytesFreeSpaceRequired))
                        {
                            SaveFile(uncPath.path, fileName, stream, fileContent);

                            // Just get this working for success.
                            return true;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                string err = "TrySaveFile Failed: " + exp.ToString();
                Logger.Append("TrySaveFile", "CityServer.Lawer", 1, "err", err, "");
            }

            return false;
        }

        private static void SaveFile(string uncPath, string fileName, Stream stream, byte[] fileContent)
        {
            string fileAbsPath = ConstructFileAbsPath(uncPath, fileName);
            string fileDir = Path.GetDirectoryName(fileAbsPath);
            if (!Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);
            }

            // When both a stream and bytes are given, the stream wins.
            if (stream != null)
            {
                SaveFile(fileAbsPath, stream);
            }
            else if (fileContent != null && fileContent.Length != 0)
            {
                SaveFile(fileAbsPath, fileContent);
            }
        }

        private static void SaveFile(string fileAbsPath, Stream stream)
        {
            // FileMode.Create overwrites an existing file, and the stream is copied from its
            // current position.
            using (FileStream fs = new FileStream(fileAbsPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                stream.CopyTo(fs);
            }
        }

        private static void SaveFile(string fileAbsPath, byte[] fileContent)
        {
            File.WriteAllBytes(fileAbsPath, fileContent);
        }

        private static string ConstructFileAbsPath(string rootPath, string fileName)
        {
            // Plain concatenation expects fileName to start with a separator: share "\\srv\s" and
            // "\p\a.jpg" give "\\srv\s\GIS\Buffile\OutFiles\UpLoadFiles\p\a.jpg".
            string baseDir = Path.Combine(rootPath, UPLAOD_FILE_ROOT_DIR);
            string fileAbsPath = baseDir + fileName;
            // The trailing separator keeps a sibling such as "UpLoadFiles2" from passing the
            // prefix test, and GetFullPath resolves ".." segments before the comparison.
            string fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(fileAbsPath);
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("File path is outside the upload directory: " + fileName);
            }
            return fileAbsPath;
        }

        public static bool DeleteFile(string fileName)
        {
            if (!MapNetworkDriveConfig.ExistUncPathConfig())
            {
                return false;
            }
            // Becomes true once any share held the file; shares without it are skipped silently.
            bool deleteOnce = false;
            List<MapNetworkDriveConfig.UncPath> uncPaths = MapNetworkDriveConfig.GetUncPaths();
            try
            {
                foreach (MapNetworkDriveConfig.UncPath uncPath in uncPaths)
                {
                    using (new NetworkConnection(uncPath.networkName, uncPath.username, uncPath.password))
                    {
                        string fileAbsPath = ConstructFileAbsPath(uncPath.path, fileName);
                        if (File.Exists(fileAbsPath))
                        {
                            File.Delete(fileAbsPath);
                            deleteOnce = true;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                string err = "DeleteFile Failed: " + exp.ToString();
                Logger.Append("DeleteFile", "CityServer.Lawer", 1, "err", err, "");
                // Any exception returns false, even if some shares already had the file deleted.
                return false;
            }

            return deleteOnce;
        }

        public static Stream GetFileStream(string fileName)
        {
            if(!MapNetworkDriveConfig.ExistUncPathConfig())
            {
                return null;
            }
            List<MapNetworkDriveConfig.UncPath> uncPaths = MapNetworkDriveConfig.GetUncPaths();
            try
            {
                foreach (MapNetworkDriveConfig.UncPath uncPath in uncPaths)
                {
                    using (new NetworkConnection(uncPath.networkName, uncPath.username, uncPath.password))
                    {
                        string fileAbsPath = ConstructFileAbsPath(uncPath.path, fileName);
                        if (File.Exists(fileAbsPath))
                        {
                            // The whole file is read into memory so the returned stream stays
                            // usable after the using block cancels the share connection.
                            return new MemoryStream(File.ReadAllBytes(fileAbsPath));
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                string err = "GetFileStream Failed: " + exp.ToString();
                Logger.Append("GetFileStream", "CityServer.Lawer", 1, "err", err, "");
            }

            return null;
        }
    }
}
