/*
 * Wraps a role record (RoleInfoPack) in an editable object and converts back again. The internal
 * constructor copies the pack's values into private fields and keeps the pack itself.
 * ToRoleInfoPack then writes only the settable values back into that same pack, or into a new one
 * when none was kept. Which pack a role came from therefore decides what the returned pack holds
 * for ID, type, code and level.
 */
using MelveTec.Membership;

namespace MelveTec.Security
{
	/// <summary>
	/// 角色对象
	/// </summary>
	public class MemberRole
	{
		private int m_RoleID;
		private string m_RoleName;
		private int m_RoleType;
		private string m_RoleCode;
		private int m_RoleLevel;
		private int m_RoleIndexOrder;
		private int m_RoleChargerID;
		private string m_RolePwd;
		private string m_RoleRegion;
		private string m_Remark;
		private string m_Description;

		/// <summary>
		/// The pack this role was built from, or null when the public constructor was used or a
		/// null pack was passed.
		/// </summary>
		private RoleInfoPack m_InfoPack;

		/// <summary>
		/// 角色ID号（只读）
		/// </summary>
		public int RoleID
		{
			get
			{
				return m_RoleID;
			}
		}

		/// <summary>
		/// 角色名称
		/// </summary>
		public string RoleName
		{
			get
			{
				return m_RoleName;
			}
			set
			{
				m_RoleName = value;
			}
		}

		/// <summary>
		/// 角色类型（只读）
		/// </summary>
		public int RoleType
		{
			get
			{
				return m_RoleType;
			}
		}

		/// <summary>
		/// 角色代码（只读）
		/// </summary>
		public string RoleCode
		{
			get
			{
				return m_RoleCode;
			}
		}

		/// <summary>
		/// 角色分级（只读）
		/// </summary>
		public int RoleLevel
		{
			get
			{
				return m_RoleLevel;
			}
		}

		/// <summary>
		/// 排序值
		/// </summary>
		public int RoleIndexOrder
		{
			get
			{
				return m_RoleIndexOrder;
			}
			set
			{
				m_RoleIndexOrder = value;
			}
		}
        
		/// <summary>
		/// 角色负责人ID号
		/// </summary>
		public int RoleChargerID
		{
			get
			{
				return m_RoleChargerID;
			}
			set
			{
				m_RoleChargerID = value;
			}
		}

		/// <summary>
		/// 角色密码
		/// </summary>
		public string RolePwd
		{
			get
			{
				return m_RolePwd;
			}
			set
			{
				m_RolePwd = value;
			}
		}

		/// <summary>
		/// 角色管辖区域（以英文半角分号分割），内容包含: 区域代码列表, 几何范围列表
		/// </summary>
		public string RoleRegion
		{
			get
			{
				return m_RoleRegion;
			}
			set
			{
				m_RoleRegion = value;
			}
		}

		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			get
			{
				return m_Remark;
			}
			set
			{
				m_Remark = value;
			}
		}

		/// <summary>
		/// 描述
		/// </summary>
		public string Description
		{
			get
			{
				return m_Description;
			}
			set
			{
				m_Description = value;
			}
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public MemberRole() { }

		/// <summary>
		/// 包裹类转换函数
		/// </summary>
		internal MemberRole(RoleInfoPack role)
		{
			// A null pack leaves every field at 0 or null and m_InfoPack null, so ToRoleInfoPack
			// later builds a new pack.
			if (role != null)
			{
				m_RoleID = role.RoleID;
				m_RoleName = role.RoleName;
				m_RoleType = role.RoleType;
				m_RoleCode = role.RoleCode;
				m_RoleLevel = role.RoleLevel;
				m_RoleIndexOrder = role.RoleIndexOrder;
				m_RoleChargerID = role.RoleChargerID;
				m_RoleRegion = role.RoleRegion;
				m_Remark = role.Remark;
				m_Description = role.Description;

				// Keeps the reference, so values with no setter here, such as RoleID and RoleCode,
				// survive the trip back through ToRoleInfoPack.
				m_InfoPack = role;
			}
		}

		/// <summary>
		/// 包裹类转换函数
		/// </summary>
		internal RoleInfoPack ToRoleInfoPack()
		{
			RoleInfoPack role = m_InfoPack;
			// For a role with no kept pack, the returned pack's ID, type, code and level are
			// whatever RoleInfoPack's constructor leaves them as.
			if (role == null) role = new RoleInfoPack();

			// Only values that have setters on this class are written back; the pack's own RoleID,
			// RoleType, RoleCode and RoleLevel are left as they are.
			role.RoleName = m_RoleName;
			role.RoleIndexOrder = m_RoleIndexOrder;
			role.RoleChargerID = m_RoleChargerID;
			role.RoleRegion = m_RoleRegion;
			role.Remark = m_Remark;
			role.Description = m_Description;

			// When a pack was kept, this is that same object, now changed, so any other holder of
			// it sees the edits.
			return role;
		}
	}
}
