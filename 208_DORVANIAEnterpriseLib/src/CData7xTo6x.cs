/*
 * Parameters for converting a stored layer into file output: the source CGdbInfo, layer name and
 * XClsType, two output file names, a file structure type, and the user's name and IP. The
 * properties are plain accessors, and nothing here handles paths or checks the value of FileType.
 */
using System;
using Mapgis7.WebService;
using Mapgis7.WebService.BasLib;
namespace DORVANIA.EnterpriseLib
{
    public class CData7xTo6x
    {
        private CGdbInfo gdbInfo;

        private string layerName;

        private XClsType xClsType;

        //生成的文件名，如果不包括路径，则生成在server的缺省路径下
        private string fClsNameFile;

        //生成的文件名。如果不包括路径，则生成在server的缺省路径下 
        private string fClsNameTbFilePath;
        //转换后文件结构类型
        //WL_WLSTRUCTTYPE_SUB		 (0)		
        //WL_WLSTRUCTTYPE_SUBPOINT (1)			
        //WL_WLSTRUCTTYPE_COMPPOINT (2)			
        //WL_WLSTRUCTTYPE_COMMON	 (3)			
        private Int16 fileType;

        private string username;

        private string userIP;

        public CGdbInfo GdbInfo
        {
            get { return gdbInfo; }
            set { gdbInfo = value; }
        }
        public string LayerName
        {
            get { return layerName; }
            set { layerName = value; }
        }
        public XClsType XClsType
        {
            get { return xClsType; }
            set { xClsType = value; }
        }
        /// <summary>
        /// Both file names are plain strings; nothing here adds a path to them or checks one.
        /// </summary>
        public string FClsNameFile
        {
            get { return fClsNameFile; }
            set { fClsNameFile = value; }
        }
        public string FClsNameTbFilePath
        {
            get { return fClsNameTbFilePath; }
            set { fClsNameTbFilePath = value; }
        }
        /// <summary>
        /// Defaults to 0, the first listed value, when unset; values outside 0 to 3 are stored as
        /// given.
        /// </summary>
        public Int16 FileType
        {
            get { return fileType; }
            set { fileType = value; }
        }

        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        public string UserIP
        {
            get { return userIP; }
            set { userIP = value; }
        }
    }
}
