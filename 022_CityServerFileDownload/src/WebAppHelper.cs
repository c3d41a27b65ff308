/*
 * Converts AMR voice files to WAV with an external amr2wav.exe and stores the WAV through
 * FileCenter. Both classes start the tool with quoted source and target paths under the temp root.
 * They then block their thread, checking every 200 ms until the tool's Exited handler signals
 * completion or 300 seconds pass. The handler stores the WAV under the AMR name with ".wav" and
 * deletes the temp files. Amr2WarProcess writes the voice bytes itself, while Amr2WavProcess picks
 * up a temp file that FileCenter has already written.
 */
using CityServer.Lawer;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CityServer.FileDownload
{
    /// <summary>
    /// amr文件不是所有机型都支持，需要转换为wav
    /// 这里暂用amr2wav.exe来转换，因为转换效果最好。
    /// </summary>
    public class Amr2WarProcess
    {
        /// <summary>
        /// Fixed tool location below the application base directory; both classes use the same
        /// path.
        /// </summary>
        static string convertToolPath = AppHome.BaseDirectory + "\\CityInterface\\bin\\amr2wav.exe";
        Process myProcess = new Process();
        bool eventHandled = false;
        int elapsedTime = 0;
        string targetParh = "";
        string targetName = "";
        /// <summary>
        /// The argument must be a MobileVoice; its bytes are written to the temp root under its
        /// name before the tool starts.
        /// </summary>
        public void Start(Object voiceTemp)
        {
            MobileVoice voice = (MobileVoice)voiceTemp;
            string tmp = voice.name;
            // Replace swaps every ".amr" in the name, e.g. "\v\a.amr" gives the stored name
            // "\v\a.wav".
            targetName = tmp.Replace(".amr", ".wav");
            string targetPath = AppHome.CityTemp + tmp;
            SaveSourceFileToTempDir(voice.bytes, targetPath);

            try
            {
                this.eventHandled = false;
                targetParh = targetPath.Replace(".amr", ".wav");
                ProcessStartInfo myPro = new ProcessStartInfo();
                myPro.FileName = convertToolPath;
                myPro.Arguments = "\"" + targetPath + "\" \"" + targetParh + "\"";
                myProcess.StartInfo = myPro;
                myProcess.EnableRaisingEvents = true;
                // Exited is raised only because EnableRaisingEvents is set before Start.
                myProcess.Exited += new EventHandler(myProcess_Exited);

                myProcess.Start();
            }
            catch (Win32Exception e)
            {
                Console.WriteLine("系统找不到指定的程序文件。\r{0}", e);
                return;
            }

            // 300000 ms at 200 ms per step is 1500 checks, about five minutes; if the handler
            // never sets the flag, the wait ends only at that limit.
            while (!this.eventHandled)
            {
                this.elapsedTime += 200;
                if (this.elapsedTime > 300000)
                {
                    break;
                }
                Thread.Sleep(200);
            }

            // Close releases the process handle; it does not stop a tool that is still running
            // after the timeout.
            this.myProcess.Close();
        }



        private static void SaveSourceFileToTempDir(byte[] fileContent, string path)
        {
            string dir = Path.GetDirectoryName(path);

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            using (FileStream fStream = File.Create(path))
            {
                fStream.Write(fileContent, 0, fileContent.Length);
                fStream.Close();
            }
        }

        /// <summary>
        /// Returns early without setting the flag when the WAV is missing or empty, so Start then
        /// waits out its full timeout.
        /// </summary>
        public void myProcess_Exited(object sender, System.EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(targetParh) || string.IsNullOrWhiteSpace(targetName))
            {

            }
            else
            {

                if (!File.Exists(targetParh))
                {
                    return;
                }

                byte[] wavByte = File.ReadAllBytes(targetParh);
                if (wavByte == null || wavByte.Length == 0)
                {
                    return;
                }
                string errMsg = "";
                // Stored through the byte overload, so the same safety check and backend chain
                // apply; the result is ignored.
                FileCenter.AddFile(wavByte, targetName, false, out errMsg);
                if (File.Exists(targetParh))
                {
                    File.Delete(targetParh);
                }
                // The AMR temp path is rebuilt from the WAV path by swapping the extension back.
                string amrfilename = targetParh.Replace(".wav", ".amr");
                if (File.Exists(amrfilename))
                    File.Delete(amrfilename);
                this.eventHandled = true;
            }
        }
    }

    /// <summary>
    /// Each instance holds the state of one conversion, so every conversion needs its own instance,
    /// as TryConvert creates.
    /// </summary>
    public class Amr2WavProcess
    {
        static string convertToolPath = AppHome.BaseDirectory + "\\CityInterface\\bin\\amr2wav.exe";
        string amrFileName;
        string wavFileName;
        string amrTempFilePath;
        string wavTempFilePath;
        bool eventHandled = false;
        int elapsedTime = 0;

        /// <summary>
        /// Returns at once: conversion is skipped silently when the tool is missing, and otherwise
        /// runs Start on a new thread.
        /// </summary>
        public static void TryConvert(string amrFileName)
        {
            if (File.Exists(convertToolPath))
            {
                try
                {
                    ParameterizedThreadStart span = new ParameterizedThreadStart(new Amr2WavProcess().Start);
                    Thread td = new Thread(span);
                    td.Start(amrFileName);
                }
                catch (Exception)
                {
                }
            }
        }



        public static bool IsAmrFile(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                return false;

            // Case-sensitive, so names ending in ".AMR" are not converted.
            return fileName.EndsWith(".amr");
        }

        public void Start(object fileName)
        {
            this.amrFileName = (string)fileName;


            if (string.IsNullOrWhiteSpace(amrFileName) || !IsAmrFile(amrFileName))
            {

            }
            else
            {

                // Must be the same path SaveAmrFile writes to, CityTemp plus the normalised name;
                // if the file is missing, the attempt ends.
                this.amrTempFilePath = AppHome.CityTemp + amrFileName;
                if (!File.Exists(amrTempFilePath))
                {
                    return;
                }
                this.wavFileName = amrFileName.Replace(".amr", ".wav");
                this.wavTempFilePath = this.amrTempFilePath.Replace(".amr", ".wav");

                Process myProcess = new Process();
                try
                {
                    this.eventHandled = false;
                    ProcessStartInfo myProcessStartInfo = new ProcessStartInfo();
                    myProcessStartInfo.FileName = convertToolPath;
                    myProcessStartInfo.Arguments = "\"" + amrTempFilePath + "\" \"" + wavTempFilePath + "\"";
                    myProcess.StartInfo = myProcessStartInfo;
                    myProcess.EnableRaisingEvents = true;
                    myProcess.Exited += new EventHandler(myProcess_Exited);

                    myProcess.Start();
                }
                catch (Win32Exception e)
                {
                    Console.WriteLine("系统找不到指定的程序文件。\r{0}", e);
                    return;
                }

                // Same five-minute limit as in Amr2WarProcess.
                while (!this.eventHandled)
                {
                    this.elapsedTime += 200;
                    if (this.elapsedTime > 300000)
                        break;
                    Thread.Sleep(200);
                }

                myProcess.Close();
            }
        }

        public void myProcess_Exited(object sender, System.EventArgs e)
        {
            string errMsg = "";
            // The store result is ignored and the deletions run regardless; File.Delete does not
            // throw when the file is missing.
            FileCenter.AddFile(wavTempFilePath, wavFileName, false, out errMsg);
            File.Delete(wavTempFilePath);
            File.Delete(amrTempFilePath);
            this.eventHandled = true;
        }
    }
}
