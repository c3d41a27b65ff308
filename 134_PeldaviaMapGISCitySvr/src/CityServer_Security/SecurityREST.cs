/*
 * Implements the REST contract by passing each request straight to the static
 * RalveNia.BLL.Security.Security methods, adding only the caller's remote address on login. It
 * inherits ProjectService along with its IServiceBehavior implementation. MenuFigureList is the
 * only method with its own logic. It reads MenuFigure.xml from the service folder named after this
 * DLL, builds one MenuFigure per child of the root element and hands that list to the business
 * layer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.Xml;
using RalveNia.DAL.Model;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_Security
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets calls run on several threads at once, and the class holds no
    /// instance fields, so each call works only on its arguments and locals.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class SecurityREST : ProjectService, ISecurityREST
    {
        #region ISecurityREST 成员

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="ul">用户输入</param>
        /// <returns></returns>
        public UserObject UserLogin(UserLogin ul)
        {
            // The caller's address is read from the incoming message properties; if the binding
            // does not supply this property, the as-cast yields null and endpoint.Address throws.
            RemoteEndpointMessageProperty endpoint = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
            // The user name, the password and the client address go to the business layer, which
            // produces the returned UserObject.
            return RalveNia.BLL.Security.Security.UserLogin(ul.UserName, ul.Password, endpoint.Address);
        }

        /// <summary>
        /// 用户修改密码
        /// </summary>
        /// <param name="ul">用户参数</param>
        /// <returns></returns>
        public Rnt UserChangePassword(UserPasswd ul)
        {
            // The user ID and both passwords are forwarded unchanged, and the business layer
            // decides the Rnt result.
            return RalveNia.BLL.Security.Security.UserChangePassword(ul.UserID, ul.OldPassWord, ul.NewPassWord);
        }

        /// <summary>
        /// 得到所有用户的联系方式
        /// </summary>
        /// <returns></returns>
        public UserContactListResult UserContactList()
        {
            return RalveNia.BLL.Security.Security.UserContactList();
        }

        /// <summary>
        /// 获得用户历史聊天记录
        /// </summary>
        /// <param name="userID1">用户1编号</param>
        /// <param name="userID2">用户2编号</param>
        /// <returns></returns>
        public List<UserMessage> UsersHistoryMsg(int userID1, int userID2)
        {
            return RalveNia.BLL.Security.Security.UsersHistoryMsg(userID1, userID2);
        }

        /// <summary>
        /// 用户发送信息
        /// </summary>
        /// <param name="msg">用户信息</param>
        /// <returns></returns>
        public Rnt UserSendMsg(UserMessage msg)
        {
            return RalveNia.BLL.Security.Security.UserSendMsg(msg);
        }

        /// <summary>
        /// 获得所有未提示消息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<UserMessage> UsersUnReadMsg(int userID)
        {
            return RalveNia.BLL.Security.Security.UsersUnReadMsg(userID);
        }

        /// <summary>
        /// 签订所有未提示消息(已提示)
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public Rnt SignUnReadMsg(UserMessage msg)
        {
            return RalveNia.BLL.Security.Security.SignUnReadMsg(msg);
        }

        public List<MenuFigure> MenuFigureList(MenuCountParameter data)
        {
            // Same computation as GetServiceDic: the scheme is stripped, the DLL name without
            // extension is taken and appended to ServicesPath.
            string dllName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", ""));
            string path = EnvironmentTool.ServicesPath + dllName;
            XmlDocument xd = new XmlDocument();
            // A null XmlResolver stops Load from fetching external DTDs or entities referenced by
            // the file.
            xd.XmlResolver = null;
            // The file sits at ServicesPath plus the DLL name plus \Conf\MenuFigure.xml, and Load
            // throws if it is missing.
            xd.Load(path + @"\Conf\MenuFigure.xml");

            List<MenuFigure> children = new List<MenuFigure>();
            // Each child of the root becomes one MenuFigure in document order; ChildNodes also
            // includes comment nodes, which have no Name child and would fail below.
            foreach (XmlNode xn in xd.DocumentElement.ChildNodes)
            {
                MenuFigure mf = new MenuFigure();

                // xn["Name"] returns the first child element named Name, or null if there is none,
                // in which case InnerXml throws. InnerXml keeps markup, so escaped text such as
                // &amp; stays &amp;.
                mf.Name = xn["Name"].InnerXml;
                mf.Sentence = xn["Sentence"].InnerXml;

                children.Add(mf);
            }
            // The list built from the file is passed to the business layer, and its result is what
            // the client receives.
            return RalveNia.BLL.Security.Security.MenuFigureList(children);
        }
        #endregion
    }
}
