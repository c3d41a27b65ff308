/*
 * Defines the reply sent when a task is handled, plus file metadata and a file response whose id
 * sits two levels down at Data.data.fileId. Constructors fill every member, so that id path can be
 * read on a fresh object without null checks.
 */
namespace MapgisCity_BRITENIX_GL
{
    public class ReplyInfo
    {
        public ReplyInfo()
        {
            taskId = "";
            userId = "";
            opTime = "";
            opDepartment = "";
            opPerson = "";
            opLeiBie = "";
            opContent = "";
            reason = "";
            solution = "";
            result = "";
            replayComment = "";
            // files is one string, so whoever sends the reply must encode any number of files into
            // that single value.
            files = "";
        }

        public string taskId { get; set; }
        public string userId { get; set; }
        public string opTime { get; set; }
        public string opDepartment { get; set; }
        public string opPerson { get; set; }
        public string opLeiBie { get; set; }
        public string opContent { get; set; }
        public string reason { get; set; }
        public string solution { get; set; }
        public string result { get; set; }
        public string replayComment { get; set; }
        public string files { get; set; }

    }

    public class FileInfo
    {

        public FileInfo()
        {
            userId = "";
            fileType = "";
            fileName = "";
        }

        public string userId { get; set; }
        public string fileType { get; set; }
        public string fileName { get; set; }
    }

    public class fileDataID
    {
        public fileDataID()
        {
            // Starts as the string "0" rather than empty, so a response that never sets it still
            // reads as "0".
            fileId = "0";
        }

        public string fileId { get; set; }
    }

    public class fileData
    {
        public fileData()
        {
            data = new fileDataID();
        }

        public fileDataID data { get; set; }
    }

    public class fileResponse
    {
        public fileResponse()
        {
            Code = "";
            StatusCode = "";
            Message = "";
            Data = new fileData();
        }
        public string Code { get; set; }
        public string StatusCode { get; set; }
        public string Message { get; set; }
        public fileData Data { get; set; }
    }
}
