using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// The task that the Map plug-in's map download schedules to delete what it wrote (its JobParam: a file or a
    /// folder under the download folder) once the client has had time to fetch it. No part holds it; it does what
    /// 130's MediaFileDelete does for media files.
    /// </summary>
    public class DownloadFileDelete : Task
    {
        public DownloadFileDelete(ISchedule schedule)
            : base(schedule)
        {
        }

        public override void Execute(object param)
        {
            base.Execute(param);
            string path = param as string;
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            else if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
    }
}
