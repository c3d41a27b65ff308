/*
 * Uploads one local file to a Qiniu bucket on a background thread, keyed by the file's name alone.
 * Start hands the path to a new thread and returns at once, so the caller gets no result or error.
 */
using Qiniu.Conf;
using Qiniu.IO;
using Qiniu.IO.Resumable;
using Qiniu.RPC;
using Qiniu.RS;
using System.IO;
using System.Threading;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace SyraTix.Module
{
    public class CloudSaveSpace
    {
        public void Start(string path)
        {
            Thread worker = new Thread(doWork);
            worker.Start(path);
        }

        private void doWork(object obj)
            {
                try
                {
                    string path = obj as string;
                    // These values go into the SDK's static Config, so they apply to every Qiniu
                    // call in the process.
                    Config.ACCESS_KEY = "<QINIU_ACCESS_KEY>";
                    Config.SECRET_KEY = "<QINIU_SECRET_KEY>";
                    // 请确保该bucket已经存在
                    PutPolicy put = new PutPolicy("mmt-android", 3600);

                    // The upload token comes from a policy for one bucket that is valid for 3600
                    // seconds.
                    string upToken = put.Token();
                    // The resumable upload uses a 4 × 1024 × 1024-byte size setting and a count of
                    // 3; any failure is swallowed by the empty catch below.
                    Settings setting = new Settings(4 * 1024 * 1024, 3);
                    ResumablePutExtra extra = new ResumablePutExtra();
                    ResumablePut put2 = new ResumablePut(setting, extra);
                    string fileKey = Path.GetFileName(path);
                    CallRet upRet4 = put2.PutFile(upToken, path, fileKey);
                }
                catch
                {
                }
            
        }
    }
}
