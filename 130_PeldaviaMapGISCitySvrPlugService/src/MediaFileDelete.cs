/*
 * Deletes a timed-out media path passed as a string: a path ending in "zip" is removed as a file,
 * and any other path is removed as a folder with everything in it. Execute first passes the
 * parameter to the base task. Any error during the deletion is raised as a FaultException that
 * names the path.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia_MapGISCitySvr_Media;
using System.IO;
//多媒体图片文件
namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 文件删除
    /// </summary>
    public class MediaFileDelete : Task
    {
        public MediaFileDelete(ISchedule schedule)
            : base(schedule)
        { 
        
        }

        /// <summary>
        /// 超时即删除文件
        /// 参数格式文件夹目录,文件夹或者文件
        /// </summary>
        /// <param name="param"></param>
        public override void Execute(object param)
        {
            base.Execute(param);

            try
            {
                

                // The check is case-sensitive, so ".ZIP" goes to the folder branch. A null
                // parameter, or one shorter than three characters, throws here and becomes the
                // fault below.
                if((param as string).Substring((param as string).Length - 3, 3) == "zip")
                {
                    //文件
                    if(File.Exists(param as string))
                    {
                        File.Delete(param as string);
                    }
                }
                else
                {
                    //文件夹
                    DirectoryInfo dinfo = new DirectoryInfo(param as string);
                    if(dinfo.Exists)
                    {
                        // Passing true also deletes the subfolders and files inside.
                        dinfo.Delete(true);
                    }
                }
            }
            catch
            {
                throw new FaultException("删除"+(param as string)+"失败");
            }
        }
    }
}
