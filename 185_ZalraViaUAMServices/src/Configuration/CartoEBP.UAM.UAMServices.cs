using System;

namespace ZalraVia.UAMServices.Configuration {
	/// <summary>
	/// Setters store values unchecked, so any of these settings may be null or empty.
	/// </summary>
	public class RemoteProviderConfig
	{		
		/// <summary>
		/// 获取或设置用户信息提供者名称
		/// </summary>
		/// <value>The user provider.</value>
		public string UserProvider 
		{ 
			get => this.userProvider;
			set => this.userProvider = value;
		}
		
		/// <summary>
		/// 获取或设置部门信息提供者名称
		/// </summary>
		/// <value>The department provider.</value>
		public string DepartmentProvider 
		{
			get => this.departmentProvider;
			set => this.departmentProvider = value;
		}
		
		/// <summary>
		/// 获取或设置登录账号.
		/// </summary>
		/// <value>The account.</value>
		public string Account 
		{
			get => this.account;
			set => this.account = value;
		}
		
		/// <summary>
		/// 获取或设置登录密码.
		/// </summary>
		/// <value>The password.</value>
		public string Password 
		{
			get => this.password;
			set => this.password = value;
		}
		
		#region Private Variables
		
		/// <summary>Description:远程调用UAM用户提供者名称</summary>
		private string userProvider;
		/// <summary>Description:远程调用UAM部门提供者名称</summary>
		private string departmentProvider;
		/// <summary>Description:远程调用用户名</summary>
		private string account;
		/// <summary>Description:远程调用密码</summary>
		private string password;
		
		#endregion		
	}
}

namespace ZalraVia.UAMServices.Data {
	/// <summary>
	/// Binary serialization writes the private fields rather than the properties, so renaming
	/// userId, userName or userRealName breaks reading data serialized before the rename.
	/// </summary>
	[Serializable]
	public class User
	{
		/// <summary>
		/// XML serialization, as used by ASP.NET Web Services, needs this public parameterless
		/// constructor; removing it or declaring only constructors with parameters stops User from
		/// being serialized.
		/// </summary>
		public User() {
		}
		
		/// <summary>
		/// 获取或设置用户ID.
		/// </summary>
		/// <value>The user id.</value>
		public string UserId 
		{
			get => this.userId;
			set => this.userId = value;
		}
		
		/// <summary>
		/// 获取或设置用户名.
		/// </summary>
		/// <value>The name of the user.</value>
		public string UserName {
			get => this.userName;
			set => this.userName = value;
		}
		
		/// <summary>
		/// 获取或设置用户真实姓名.
		/// </summary>
		/// <value>The name of the user real.</value>
		public string UserRealName 
		{
			get => this.userRealName;
			set => this.userRealName = value;
		}
		
		#region Private Variables
		
		/// <summary>Description: 用户标识</summary>
		private string userId;
		/// <summary>Description: 用户登录名</summary>
		private string userName;
		/// <summary>Description: 用户真实姓名</summary>
		private string userRealName;
		#endregion
	}
}
