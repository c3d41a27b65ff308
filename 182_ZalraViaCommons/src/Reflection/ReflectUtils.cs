/*
 * Splits a compound type reference string into its assembly name, class name and method name. Each
 * parser works on the same string independently and picks the form by looking for a slash, a colon
 * or commas. Recognised forms are a path or scheme URL naming a .dll, text before a colon, a comma
 * list of type and assembly parts, and an '@' marker before the first comma. Null or empty input
 * gives null for the assembly and an empty string for the class and the method.
 */
using System;
using System.Reflection;

namespace ZalraVia.Commons.Reflection
{
    public class ReflectUtils
    {

        /// <summary>
        /// 解析程序集
        /// </summary>
        /// <param name="longName"></param>
        /// <returns></returns>
        public static AssemblyName ParseAssemblyName(string longName)
        {
            if (!string.IsNullOrEmpty(longName))
            {
                //如果最后部分为.dll,则是dll文件形式导入
                //否则是程序集导入
                if (longName.Contains("/") || longName.Contains("\\"))
                {
                    //如果字符串中有带* /,说明是路径形式
                    //比如:E:/dm/DD.Sys.Resource.Dll
                    //nxDLL.WinFormSampleCodeOne.WindowUI
                    if (longName.Contains("://"))
                        longName = longName.Substring(longName.IndexOf("://") + 3).TrimStart('/').Split('/')[0];
                    else
                        longName = System.IO.Path.GetFileName(longName);
                    string path = longName;
                    path = path.Trim();
                    // The .dll suffix is stripped in any letter case, so X.Bll.dll and X.Bll.DLL
                    // both become X.Bll.
                    if (path.ToLower().EndsWith(".dll"))
                        path = path.Substring(0, path.Length - 4);
                    return new AssemblyName(path);

                }
                else if (longName.Contains(":"))
                {
                    //如果字符串中有带:,冒号的都是以数据逻辑形式表示的。
                    //形如gdbp://程序集名/类名/方法名.方法名.方法名.方法名
                    //比如：UICommandDefinedClassInAssemblyLogicalType:WinFormSampleCodeSix.UICommandImpX WinFormSampleCodeSix,Version=1.0.427.0,Culture=neutral，ProcessorArchitecture=MSIL 
                    ////dll:path///程序集.dll/类名/方法名.方法名.方法名.方法名
                    //dll://DD.Sys.Resource.Dll/LocalResourceLoader/GetAbsolutePath
                    //取::冒号到第一个.之间的文本
                    string path = longName.Substring(0, longName.IndexOf(":"));
                    path = path.Trim();
                    if (path.ToLower().EndsWith(".dll"))
                        path = path.Substring(0, path.Length - 4);
                    return new AssemblyName(path);

                }
                else
                {
                    //如果字符串中带有，，逗号,说明是类的长名称中有短名称形式
                    //1.XXX.BLL.UserManager  比如："SampleCode.WindowsFormSampleCodeSix.UICommandImpSix";"WinFormSampleCodeOne"
                    //2.XXX.BLL.UserManager,XXX.BLL @XXXX.BLL.DBUserManager,DBMS_SQLSERVER,XXX.BLL 
                    string[] classInfos = longName.Split(new char[] { ',' },  StringSplitOptions.RemoveEmptyEntries);
                    //如果字符串个数为1.只有XXX.YY.ZZZ,说明ClassType中只有短名
                    if (classInfos.Length == 1)
                    {
                        // With one piece, the whole string is taken as the assembly name.
                        return new AssemblyName(classInfos[0]);
                    }
                    else if (classInfos.Length == 2)
                    {
                        //3.XXX.BLL.UserManager,WinFormSampleCodeOne
                        //返回字符串中第二个相关东西,其它的都非常靠谱
                        return new AssemblyName(classInfos[1]);
                    }
                    else if (classInfos.Length == 4)//因为能进行Type搜索的，最少4个以,分割，如果无法分开，则长度一定大于3,因为XXX.BLL.UserManager中可能会包含带有','号的结果。
                    {
                        // 2.XXX.BLL.UserManager,XXX.BLL@XXXX.BLL.DBUserManager,DBMS_SQLSERVER,XXX.BLL 
                        //classInfos[3] 为程序集 长名称
                        //返回类名以外的部分
                        return new AssemblyName(longName.Substring(longName.IndexOf(",") + 1).Trim());
                    }
                    else if (classInfos.Length == 5)
                    {   //最config文件替换功能
                        //2.XXX.BLL.UserManager,XXX.BLL@XXXX.BLL.DBUserManager,DBMS_SQLSERVER,XXX.BLL 
                        //classInfos.Length >3 //==
                        //返回全称以外的所有部分
                        int id = longName.IndexOf(",");//第1个
                        // Five pieces take the same text after the first comma, untrimmed. Three
                        // pieces, or more than five, match no branch and fall through to the null
                        // return.
                        string longName2 = longName.Substring(id + 1);
                        return new AssemblyName(longName2);

                    }
                }
            }

            return null;

        }

        /// <summary>
        /// 解析类名称,类的全称，一定XXX的类名称中一定有的 类+. 的部分，如果有的话
        /// 同理程序集长名称,一定含有：,前带有V1.水V1.0.427.0字符，下一个 , 之前的是XXXX
        /// </summary>
        /// <param name="longName"></param>
        /// <returns></returns>
        public static string ParseClassName(string longName)
        {
            if (!string.IsNullOrEmpty(longName))
            {
                //如果是程序集带有：冒号
                if (longName.Contains(":"))//长名称中包含: //: ":dll:"
                {
                    //如果字符串中带有:和dll，同时正好最后一个是方法的.结尾，则去掉的其中一个，别的不去

                    //方法一：XXX.BLL@XXXX.Bll.UserManager+UserManager:dll:///XXXX.Bll.dll/XXXX.Bll.DBUserManager/Add
                    //方法二：XXX.BLL@Bll.DBUserManager,DBMS_SQLSERVER,XXX.Bll@dll:///XXXX.Bll.dll/XXXX.Bll.DBUserManager/Add
                    //首先去掉方法格式，取第1个冒号前的部分
                    //---------------------------
                    //然后去最后一个.

                    //其它形式：
                    //dll:///XXXX.Bll.dll/XXXX.Bll.UserManager
                    //gdbp://XXXX.Bll.dll/XXXX.Bll.UserManager
                    //返回冒号之后的字,返回的是类名长称   返回最后.字之前的，：表示是特殊的

                    if (longName.Contains("://"))
                    {
                        string[] parts = longName.Substring(longName.IndexOf("://") + 3).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length >= 2)
                            return parts[1];
                    }

                    // Otherwise the text after the first colon is taken and its last dotted part
                    // is removed as the method, so Name:A.B.Add gives A.B; with no dot the whole
                    // remainder is returned.
                    string classTypeName = longName.Substring(longName.IndexOf(":") + 1);

                    //去除掉 方法部分，在最后，如果能找到.就返回.之前的所有
                    //如果找不到,不会抛错,截取全部
                    int dotPos = classTypeName.LastIndexOf(".");
                    if (dotPos != -1)
                        classTypeName = classTypeName.Substring(0, dotPos);
                    return classTypeName;

                }
                else if (longName.Contains(","))
                {
                    //如果包含,号，则说明ClassType:形若XXX.BLL.UserManager,XXX.BLL中类的短名称 和程序集 短名称形式
                    //如果字符串中带有，，逗号,说明是类的长名称中有短名称形式
                    //1.XXX.BLL.UserManager  比如："SampleCode.WindowsFormSampleCodeSix.UICommandImpSix";"WinFormSampleCodeOne"
                    //2.XXX.BLL.UserManager,XXX.BLL @XXXX.BLL.DBUserManager,DBMS_SQLSERVER,XXX.BLL 

                    //尝试取第1个点之前的部分，去第1个逗号之后的 如'UserManager,XXX.BLL'
                    int pos = longName.IndexOf(",");

                    //截取的长度到,之前的字符   //UserManager
                    string classTypeName = longName.Substring(0, pos);
                    // The class part is everything before the first comma, with all spaces
                    // removed.
                    classTypeName = classTypeName.Replace(" ", "");
                    //去掉 程序集方法 如果没有方法则不变
                    //Bll@Bll.DBUserManager,DBMS_SQLSERVER,Bll@
                    int pos2 = classTypeName.IndexOf("@", 1);
                    // The '@' search starts at index 1, and an '@' in last position or right after
                    // a dot is rejected.
                    if (pos2 > 0 && pos2 < classTypeName.Length - 1)
                    {
                        //如果有带,进行截取
                        if (classTypeName[pos2 - 1] != '.')
                        {
                            //必须前一个不为"."
                            classTypeName = classTypeName.Substring(pos2 + 1);
                            return classTypeName;

                        }

                    }

                    return classTypeName;
                }


            }
           
            // A string with neither a colon nor a comma, such as A.B.C, also returns empty.
            return  "";

        }

        public static string ParseMethodName(string longName)
        {
            //设计1: 有方法才去方法

            if (!string.IsNullOrEmpty(longName))
            {
                if (longName.Contains(":"))//长名称中包含: //: ":dll:"
                {
                    //dll:///XXX.BLL.DLL/XXXCCCC.BLL.UserManager/Add
                    //Add就是的方法名。

                    string classTypeName = longName.Substring(Math.Max(longName.LastIndexOf("."), longName.LastIndexOf("/")) + 1);
                    return classTypeName;
                }
                else if (longName.Contains(","))//长名称中带有,表示程序集和类分开的 
                {

                    //XXX.BLL.UserManager,XXX.BLL@XXXX.BLL.DBUserManager,DBMS_SQLSERVER,XXX.BLL 
                    int pos = longName.IndexOf(",");

                    //截取的长度到,之前的字符   //UserManager
                    string classTypeName = longName.Substring(0, pos);
                    classTypeName = classTypeName.Replace(" ", "");
                    //Bll.DBUserManager,DBMS_SQLSERVER,Bll  去掉 程序集方向
                    int pos2 = classTypeName.IndexOf("@", 1);
                    if (pos2 > 0 && pos2 < classTypeName.Length - 1)
                    {
                        if (classTypeName[pos2 - 1] != '.')
                        {

                            //XXX.BLL.UserManager,XXX.BLL@XXXX.BLL.DBUserManager  去掉 程序集@  
                            string strType1 = classTypeName.Substring(0, pos2);
                            return strType1;
                        }

                    }
                }
            }
            // Comma forms without a qualifying '@', and strings with neither a colon nor a comma,
            // give an empty method name.
            return "";

        }

    }
}
