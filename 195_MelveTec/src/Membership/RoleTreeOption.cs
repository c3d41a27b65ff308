using System.Web.UI.WebControls;
using ZalraVia.Commons;

namespace MelveTec.Membership
{
	/// <summary>
	/// 角色树选项
	/// </summary>
	public struct RoleTreeOption
	{
		/// <summary>
		/// 是否显示用户
		/// </summary>
		public bool ShowUser;
		/// <summary>
		/// 是否显示用户checkbox
		/// </summary>
		public bool ShowUserCheckBox;
		/// <summary>
		/// 是否显示角色checkbox
		/// </summary>
		public bool ShowRoleCheckBox;
		/// <summary>
		/// 用户节点跳转链接
		/// </summary>
		public string UserNodeUrl;
		/// <summary>
		/// 用户节点跳转目标
		/// </summary>
		public string UserNodeTarget;
		/// <summary>
		/// 角色节点跳转链接
		/// </summary>
		public string RoleNodeUrl;
		/// <summary>
		/// 角色节点跳转目标
		/// </summary>
		public string RoleNodeTarget;
		/// <summary>
		/// 节点为checked的用户节点列表
		/// </summary>
		public string[] CheckedUserNodes;
		/// <summary>
		/// 节点为checked的角色节点列表
		/// </summary>
		public string[] CheckedRoleNodes;
	}
}
