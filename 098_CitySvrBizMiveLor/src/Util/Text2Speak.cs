/*
 * Wraps System.Speech synthesis for reading text aloud and for sending speech to WAV files.
 * Text2Voice and TextPlay both choose the first installed voice for the requested culture, set
 * volume and rate, and speak at once on the default audio output. Text2Voice hands the synthesizer
 * back to the caller, while TextPlay disposes of it. Voice2Wav and Text2WavFile only redirect a
 * synthesizer to a 32000 samples per second, 16-bit mono WAV file, so a later Speak call is what
 * writes the audio.
 */
using System;
using System.IO;
using System.Speech.AudioFormat;
using System.Speech.Synthesis; //加载语音包类; // 微软语音合成器
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Collections.ObjectModel;
using System.Globalization;

namespace CitySvr_Biz_MiveLor.Util
{
    /// <summary>
    /// 文本转语音，并推送至DownLoad下，供业务人员查询;
    /// </summary>
    internal class Text2Speak
    {
        /// <summary>
        /// 文本转语音
        /// </summary>
        /// <param name="text"></param>
        /// <param name="volume">音量大小(0-100)</param>
        /// <param name="rate">播放速度(-10-10)</param>
        /// <param name="cultureInfo">语种</param>
        /// <param name="err"></param>
        /// <returns></returns>
        public static SpeechSynthesizer Text2Voice(string text, out string err, int volume = 80, int rate = 0, string cultureInfo = "zh-CN")
        {
            err = "";
            // An unknown culture name throws here, before the try, so that exception reaches the
            // caller instead of err.
            var language = CultureInfo.GetCultureInfo(cultureInfo);
            SpeechSynthesizer synth = new SpeechSynthesizer();
            ReadOnlyCollection<InstalledVoice> isvoices = synth.GetInstalledVoices(language);

            if (isvoices.Count > 0)
            {
                try
                {
                    // A volume outside 0-100 or a rate outside -10 to 10 makes the setter throw,
                    // which the catch reports through err.
                    synth.SelectVoice(isvoices[0].VoiceInfo.Name); //选择语音包           
                    synth.Volume = volume; // 设置音量                    
                    synth.Rate = rate;
                    // Speak blocks until the whole text has been spoken.
                    synth.Speak(text);
                    // On success the caller owns the returned synthesizer and must dispose it,
                    // while every failure path disposes it here and returns null.
                    return synth;
                }
                catch (Exception ee)
                {
                    err = ee.Message;
                    synth.Dispose();
                    return null;
                }
            }
            else
            {
                err = "无相应的语音";
                synth.Dispose();
                return null;
            }
        }

        /// <summary>
        /// 文本转语音,并播放
        /// </summary>
        /// <param name="text"></param>
        /// <param name="volume">音量大小(0-100)</param>
        /// <param name="rate">播放速度(-10-10)</param>
        /// <param name="cultureInfo">语种</param>
        /// <param name="err"></param>
        public static void TextPlay(string text, out string err, int volume = 80, int rate = 0, string cultureInfo = "zh-CN")
        {
            err = "";
            var language = CultureInfo.GetCultureInfo(cultureInfo);
            // The using block disposes the synthesizer on every path, including the early return
            // from the catch.
            using (SpeechSynthesizer synth = new SpeechSynthesizer())
            {
                ReadOnlyCollection<InstalledVoice> isvoices = synth.GetInstalledVoices(language);

                if (isvoices.Count > 0)
                {
                    try
                    {
                        synth.SelectVoice(isvoices[0].VoiceInfo.Name); //选择语音包           
                        synth.Volume = volume; // 设置音量                    
                        synth.Rate = rate;
                        synth.Speak(text);                   
                    }
                    catch (Exception ee)
                    {
                        err = ee.Message;
                        return;
                    }
                }
                else
                {
                    err = "无相应的语音包";
                }
            }
        }
        /// <summary>
        /// 设置音频格式 s
        /// </summary>
        /// <param name="synth"></param>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        /// <param name="err"></param>
        public static void Voice2Wav(SpeechSynthesizer synth, string path, string fileName, out string err)
        {
            try
            {
                err = "";
                // path and fileName are joined by concatenation, so path needs a trailing
                // separator, unlike Text2WavFile which uses Path.Combine.
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                // Text2Voice has already spoken by the time it returns, so redirecting its
                // synthesizer here only captures speech from later Speak calls.
                synth.SetOutputToWaveFile(path + fileName,
                    new SpeechAudioFormatInfo(32000 /*比特率*/,
                        AudioBitsPerSample.Sixteen /*采样位数*/,
                        AudioChannel.Mono /*通道数*/));
            }
            catch (Exception ee)
            {
                err = ee.Message;
            }
        }

        /// <summary>
        /// 文字转语音并保存到文件夹;
        /// </summary> 
        /// <param name="synth"></param>
        /// <param name="text">文本</param>
        /// <param name="fileName">文件名称</param>
        /// <param name="path">文件路径</param>
        /// <param name="volume">音量大小(0-100)</param>
        /// <param name="rate">播放速度(-10-10)</param>
        public static void Text2WavFile(SpeechSynthesizer synth, string text, string path, string fileName, out string err, int volume = 80, int rate = 0)
        {
            try
            {
                err = "";
                // Output goes to fileName under path. This method only redirects output; speaking
                // is left to the caller.
                string rootPath = path; //语音文件存放物理路径;
                if (!Directory.Exists(rootPath)) Directory.CreateDirectory(rootPath);

                synth.SetOutputToWaveFile(Path.Combine(rootPath, fileName),
                    new SpeechAudioFormatInfo(32000 /*比特率*/,
                        AudioBitsPerSample.Sixteen /*采样位数*/,
                        AudioChannel.Mono /*通道数*/));
            }
            catch (Exception ee)
            {
                err = ee.Message;
            }

        }

    }
}
