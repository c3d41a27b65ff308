/*
 * Plain data types: an empty class, a send request with a preset token and parameters, a file
 * description, and a reply holding two code-and-text pairs, custom and status.
 */
namespace PelraRel.Code.Model
{
    public class GGModal
    {
    }
    public class SendModal
    {
        public string token = "YOUR_SERVICE_TOKEN";
        public Params @params;
    }

    public class FileModal
    {
        public string filename;
        public string filetype;
        public string fileurl;
    }

    public class ResModal
    {
        public ResCustom custom;
        public ResStatus status;
    }
    public class ResCustom
    {
        public int code;
        public string text;
    }
    public class ResStatus
    {
        public int code;
        public string text;
    }
}
