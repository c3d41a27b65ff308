using System.DirectoryServices;//引用目录服务类。此文件添加了对System.DirectoryServices.dll的引用

namespace MelveTec.Modules.Install
{
	public class IISManage
	{
		//定义目录结构
        public const string strWebSchema = "IIsWebVirtualDir";
		/// <summary>
		/// Schema class of a plain web directory; FindVirtualWebDirectory falls back to it when no
		/// virtual directory of that name exists.
		/// </summary>
		public const string strWebVir = "IIsWebDirectory";
		public const string strWebRootSubPath = "/W3SVC/1/Root";
		private const string strFtpSchema = "IIsFtpVirtualDir";
		private const string strFtpRootSubPath = "/MSFTPSVC/1/Root";
		
		/// <summary>
		/// 建立Web虚拟目录
		/// </summary>
		/// <param name="ServerName">要建立Web虚拟目录的服务器</param>
		/// <param name="VirName">Web虚拟目录名</param>
		/// <param name="AbsPath">Web虚拟目录的绝对路径</param>
		/// <returns></returns>
		public static int CreateWebVirtual(string ServerName,string VirName,string AbsPath)
		{
			//绑定IIS根目录
			DirectoryEntry IIsObj=new DirectoryEntry("IIS://"+ServerName+strWebRootSubPath);
			//更新IIsObj节点
			IIsObj.RefreshCache();
			
			//建立Web虚拟目录
			DirectoryEntry NewVir=IIsObj.Children.Add(VirName,strWebSchema);
			
			//设置虚拟目录的访问路径
			NewVir.Properties["Path"].Insert(0,AbsPath);
			//提交节点更改
			NewVir.CommitChanges();
			//提交根目录结点更改
			IIsObj.CommitChanges();
			//创建应用程序
			NewVir.Invoke("AppCreate",true);
			//更新虚拟目录
			NewVir.CommitChanges();
			//更新IIS根目录
			IIsObj.CommitChanges();
			//释放IIS目录及虚拟目录对象
			NewVir.Close();
			IIsObj.Close();
			// The result is always 0; failures are reported only by exceptions thrown earlier in
			// the method.
			return 0;
		}
		
		/// <summary>
		/// 建立Ftp虚拟目录
		/// </summary>
		/// <param name="ServerName">要建立Ftp虚拟目录的服务器</param>
		/// <param name="VirName">Ftp虚拟目录名</param>
		/// <param name="AbsPath">Ftp虚拟目录的绝对路径</param>
		/// <returns></returns>
		public static int CreateFtpVirtual(string ServerName,string VirName,string AbsPath)
		{
			//绑定IIS根目录
			DirectoryEntry IIsObj=new DirectoryEntry("IIS://"+ServerName+strFtpRootSubPath);
			// RefreshCache loads the root's properties before a child is added. Unlike the web
			// version, no AppCreate call follows, so the FTP directory is not made an application.
			IIsObj.RefreshCache();
			//建立Ftp虚拟目录
			DirectoryEntry NewVir=IIsObj.Children.Add(VirName,strFtpSchema);
			//设置虚拟目录的访问路径
			NewVir.Properties["Path"].Insert(0,AbsPath);
			//提交节点更改
			NewVir.CommitChanges();
			//提交根目录结点更改
			IIsObj.CommitChanges();
			//更新虚拟目录
			NewVir.CommitChanges();
			//更新IIS根目录
			IIsObj.CommitChanges();
			//释放IIS目录及虚拟目录对象
			NewVir.Close();
			IIsObj.Close();
			return 0;
		}

		/// <summary>
		/// Looks the name up first as a virtual directory, then as a plain web directory, and
		/// returns null when neither exists or the root cannot be reached.
		/// </summary>
		public static DirectoryEntry FindVirtualWebDirectory(string ServerName,string VirName)
		{
			//绑定IIS根目录
			DirectoryEntry IIsObj=new DirectoryEntry("IIS://"+ServerName+strWebRootSubPath);
			try
			{
				DirectoryEntry VirObj=null;
				try
				{
					// Find throws rather than returning null when nothing matches, so this catch
					// turns a miss into null to allow the second lookup.
					VirObj=IIsObj.Children.Find(VirName,strWebSchema);
				}
				catch
				{
					VirObj=null;
				}
                // An exception from this second Find is caught by the outer catch and becomes a
                // null result.
                if (VirObj == null) VirObj = IIsObj.Children.Find(VirName, strWebVir);
				return VirObj;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 定位Ftp虚拟目录
		/// </summary>
		/// <param name="ServerName">需要定位Ftp虚拟目录的服务器</param>
		/// <param name="VirName">要定位的Ftp虚拟目录</param>
		/// <returns>定位成功返回DirectoryEntry实例，否则返回null</returns>
		public static DirectoryEntry FindVirtualFtpDirectory(string ServerName,string VirName)
		{
			//绑定IIS根目录
			DirectoryEntry IIsObj=new DirectoryEntry("IIS://"+ServerName+strFtpRootSubPath);
			try
			{
				// Only the FTP virtual-directory class is searched; a missing entry makes Find
				// throw, and that is returned as null.
				DirectoryEntry VirObj=IIsObj.Children.Find(VirName,strFtpSchema);
				return VirObj;
			}
			catch
			{
				return null;
			}
		}
		/// <summary>
		/// 删除Web虚拟目录
		/// </summary>
		/// <param name="ServerName">需要删除web虚拟目录的服务器</param>
		/// <param name="VirName">要删除的Web虚拟目录</param>
		/// <returns>删除成功返回0，否则抛出异常</returns>
		public static int DeleteWebVirtual(string ServerName,string VirName)
		{
			//绑定IIS根目录
			DirectoryEntry IIsObj=new DirectoryEntry("IIS://"+ServerName+strWebRootSubPath);
			//应用子结点修改
			IIsObj.RefreshCache();
			//删除Web虚拟目录
			IIsObj.Children.Remove(IIsObj.Children.Find(VirName,strWebSchema));
			//提交节点更改
			IIsObj.CommitChanges();
			//提交根目录结点更改
			IIsObj.CommitChanges();
			//释放IIS目录及虚拟目录对象
			IIsObj.Close();
			// Reached only if Find and Remove succeeded. A name that is absent, or that is only a
			// plain web directory, makes Find throw first.
			return 0;		
		}

		
		/// <summary>
		/// 删除Ftp虚拟目录
		/// </summary>
		/// <param name="ServerName">需要删除Ftp虚拟目录的服务器</param>
		/// <param name="VirName">要删除的Ftp虚拟目录</param>
		/// <returns>删除成功返回0，否则抛出异常</returns>
		public static int DeleteFtpVirtual(string ServerName,string VirName)
		{
			//绑定IIS根目录
			DirectoryEntry IIsObj=new DirectoryEntry("IIS://"+ServerName+strFtpRootSubPath);
			//应用子结点修改
			IIsObj.RefreshCache();
			//删除Ftp虚拟目录
			IIsObj.Children.Remove(IIsObj.Children.Find(VirName,strFtpSchema));
			//提交节点更改
			IIsObj.CommitChanges();
			//提交根目录结点更改
			IIsObj.CommitChanges();
			//释放IIS目录及虚拟目录对象
			IIsObj.Close();
			// As with the web deletion, 0 means success, and a missing FTP directory surfaces as
			// an exception from Find.
			return 0;		
		}
	}
}
