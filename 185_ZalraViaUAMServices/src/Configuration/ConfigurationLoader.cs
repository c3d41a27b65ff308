/*
 * Builds one UMAConfiguration for the process on first access of the static property. Defaults
 * come from an embedded XML resource, and then conf/UAMServices.config under the application base
 * directory is applied on top of them. LoadUMAConfiguration only overwrites settings whose nodes
 * are present, so the later document wins value by value. Account add and remove entries from both
 * documents act on the same table in order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Reflection;

namespace ZalraVia.UAMServices.Configuration
{
	/// <summary>
	/// 配置加载器，用于加载用户和权限服务的配置类
	/// </summary>
    public class ConfigurationLoader
    {
        /// <summary>
        /// Stays null until UMAConfiguration is first read; nothing shown here resets it.
        /// </summary>
        private static UMAConfiguration m_configObj;
		public static UMAConfiguration UMAConfiguration {
			get {
				if ( m_configObj == null )
				{
					// Only the first access loads. Later accesses return the same object, so edits
					// to the files after that point are not picked up.
					m_configObj = LoadDefaultConfig();
				}
				return m_configObj;
			}
		}
		
		/// <summary>
		/// 加载默认的配置
		/// </summary>
		/// <returns>UMA的配置类</returns>
		static UMAConfiguration LoadDefaultConfig() 
		{
			// Starts from the constructor defaults: local provider, service not started, no
			// accounts. If neither source exists, these defaults are returned as they are.
			UMAConfiguration conf = new UMAConfiguration();
			
			// 现在通过embedded resource的方式加载UMA的默认配置
			// 嵌入的配置类的命名空间
			Assembly asm = typeof(ConfigurationLoader).Assembly;
			// The name must match the embedded file's manifest name exactly. A mismatch returns
			// null, and the embedded defaults are skipped without an error.
			Stream confStream = asm.GetManifestResourceStream(@"ZalraVia.UAMServices.Conf.UAMServices.config");
			if ( confStream != null )
			{
	            XmlDocument doc = new XmlDocument();
	            // With no resolver, external references in the document, such as a DTD, are not
	            // fetched.
	            doc.XmlResolver = null;
				doc.Load(confStream);
				LoadUMAConfiguration(conf, doc);
            }
			
			// 无论是否有默认的配置，均尝试加载外部的配置文件
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "conf/UAMServices.config");
			// This file is applied to the same object after the embedded one, so any value it sets
			// overrides the embedded value. If the file is absent, the embedded values stand.
			if ( File.Exists(path) )
			{
      	        XmlDocument doc = new XmlDocument();
      	        doc.XmlResolver = null;
            	doc.Load(path);
				LoadUMAConfiguration(conf, doc);
			}
			
			return conf;
		}
		
		/// <summary>
		/// 从XML配置文档加载UAM的配置
		/// </summary>
		/// <param name="conf">UMA的配置类</param>
		/// <param name="xDoc">XML的配置文档</param>
		public static void LoadUMAConfiguration(UMAConfiguration conf, XmlDocument xDoc) 
		{
            XmlElement root = xDoc.DocumentElement;
            XmlNode usingNode = root.SelectSingleNode("using");
            if ( usingNode != null )
            {
                // Any text other than "remote", compared case-insensitively, selects local. For
                // example "Remote" gives false, while "local" or an empty element gives true.
                conf.UseLocalProvider = ( string.Compare("remote", usingNode.InnerText, true) != 0 );
            }
            
            // Paths are relative to the root element, whose own name is never checked.
            XmlNode userPNode = root.SelectSingleNode("local/userProvider");
            if ( userPNode != null )
            {
            	conf.LocalProvider.UserProvider = userPNode.InnerText;
            }
            
            XmlNode deptPNode = root.SelectSingleNode("local/departmentProvider");
            if ( deptPNode != null )
            {
            	conf.LocalProvider.DepartmentProvider = deptPNode.InnerText;
            }
            
            XmlNode remoteNode = root.SelectSingleNode("remote");
            if ( remoteNode != null )
            {
            	// The remote account and password are read from attributes, and the provider names
            	// from child elements.
            	XmlAttribute remoteAccountAttr = remoteNode.Attributes["account"];
            	XmlAttribute remotePasswordAttr = remoteNode.Attributes["password"];
            	XmlNode remoteUserPNode = remoteNode.SelectSingleNode("userProvider");
            	XmlNode remoteDeptPNode = remoteNode.SelectSingleNode("departmentProvider");
            	if ( remoteAccountAttr != null )
            	{
            		conf.RemoteProvider.Account = remoteAccountAttr.Value;
            	}
            	if ( remotePasswordAttr != null )
            	{
            		conf.RemoteProvider.Password = remotePasswordAttr.Value;
            	}
            	if ( remoteUserPNode != null )
            	{
            		conf.RemoteProvider.UserProvider = remoteUserPNode.InnerText;
            	}
            	if ( remoteDeptPNode != null )
            	{
            		conf.RemoteProvider.DepartmentProvider = remoteDeptPNode.InnerText;
            	}
            }
            
            XmlNode serviceNode = root.SelectSingleNode("service");
            if ( serviceNode != null )
            {
            	XmlAttribute startAttr = serviceNode.Attributes["start"];
            	XmlNode securityNode = serviceNode.SelectSingleNode("security");
            	if ( startAttr != null )
            	{
            		// Only "true", in any case, turns the service on, so "yes" or "1" gives false.
            		// A missing attribute leaves the earlier value.
            		conf.ServiceConfig.StartService = ( string.Compare("true", startAttr.Value, true) == 0 );
            	}
            	
            	if ( securityNode != null )
            	{
            		// Children are handled in document order. An add followed by a remove of the
            		// same account removes it, and a remove followed by an add keeps it. Comments
            		// and text nodes are skipped.
            		foreach ( XmlNode account in securityNode.ChildNodes )
            		{
            			if ( account.NodeType != XmlNodeType.Element )
            			{
            				continue;
            			}
            			string actionname = account.Name;
            			
            			// 添加账户
            			if ( string.Compare("add", actionname, true) == 0 )
            			{
            				XmlAttribute addAcctAttr = account.Attributes["account"];
            				XmlAttribute addPwdAttr = account.Attributes["password"];
            				
            				// An add that lacks either attribute is ignored entirely.
            				if ( addAcctAttr != null && addPwdAttr != null )
            				{
            					// The indexer replaces the password of an existing account. Keys
            					// compare case-insensitively, so "Admin" and "admin" are one
            					// entry.
            					conf.ServiceConfig.Accounts[addAcctAttr.Value] = addPwdAttr.Value;
            				}
            			} else if ( string.Compare("remove", actionname, true) == 0 ) {
            				// 删除账户
            				XmlAttribute removeAcctAttr = account.Attributes["account"];
            				
            				if ( removeAcctAttr != null )
            				{
            					// Removing an account that is not present does nothing.
            					conf.ServiceConfig.Accounts.Remove(removeAcctAttr.Value);
            				}
            			}
            		}
            	}
            }
		}
    }
	
}
