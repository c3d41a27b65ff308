/*
 * Holds an image's file name and path; the empty constructor leaves both null for later
 * assignment.
 */
namespace CityServer.GeneralPorject
{
    public class CCTVImg
    {
        public string fileName;
        public string filePath;

        public CCTVImg() { }

        public CCTVImg(string fileName, string filePath)
        {
            this.fileName = fileName;
            this.filePath = filePath;
        }
    }
}
