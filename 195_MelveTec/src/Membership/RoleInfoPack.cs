/*
 * Carries one group (机构) row to callers as a plain object; the FLOW_GROUPS constructor copies the
 * row's columns into its fields. RoleID, RoleType, RoleCode and RoleLevel have only getters, so
 * only that constructor sets them, while the other properties can be edited afterwards, for
 * example before the pack is handed to SaveRoleInfo.
 */
using System;

namespace MelveTec.Membership
{
	/// <summary>
	/// 组织机构封装
	/// </summary>
	public class RoleInfoPack
	{
		#region 来自机构模型的属性
		private int m_RoleID;
		private string m_RoleName;
		private int m_RoleType;
		private string m_RoleCode;
		private int m_RoleLevel;
		private int m_RoleIndexOrder;
		private int m_RoleChargerID;
		/// <summary>
		/// The constructor never fills this from FLOW_GROUPS, so it holds a value only after a
		/// caller sets RolePwd.
		/// </summary>
		private string m_RolePwd;
		private string m_RoleRegion;
		private string m_Remark;
		private string m_Description;

		/// <summary>
		/// 机构ID
		/// </summary>
		public int RoleID
		{
			get { return m_RoleID; }
		}

		/// <summary>
		/// 机构名
		/// </summary>
		public string RoleName
		{
			get { return m_RoleName; }
			set { m_RoleName = value; }
		}

		/// <summary>
		/// 获取机构类型
		/// </summary>
		public int RoleType
		{
			get { return m_RoleType; }
		}

		/// <summary>
		/// 机构编码
		/// </summary>
		public string RoleCode
		{
			get { return m_RoleCode; }
		}

		/// <summary>
		/// 机构级别
		/// </summary>
		public int RoleLevel
		{
			get { return m_RoleLevel; }
		}

		/// <summary>
		/// 排序索引
		/// </summary>
		public int RoleIndexOrder
		{
			get { return m_RoleIndexOrder; }
			set { m_RoleIndexOrder = value; }
		}

		/// <summary>
		/// 负责人
		/// </summary>
		public int RoleChargerID
		{
			get { return m_RoleChargerID; }
			set { m_RoleChargerID = value; }
		}

		/// <summary>
		/// 机构密码
		/// </summary>
		public string RolePwd
		{
			get { return m_RolePwd; }
			set { m_RolePwd = value; }
		}

		/// <summary>
		/// 机构行政区划
		/// </summary>
		public string RoleRegion
		{
			get { return m_RoleRegion; }
			set { m_RoleRegion = value; }
		}

		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			get { return m_Remark; }
			set { m_Remark = value; }
		}

		/// <summary>
		/// 描述
		/// </summary>
		public string Description
		{
			get { return m_Description; }
			set { m_Description = value; }
		}

		/// <summary>
		/// Neither constructor fills this; it holds whatever object a caller attaches.
		/// </summary>
		private object m_ExtendObj;
		
		/// <summary>
		/// 模型扩展属性
		/// </summary>
		public object ExtendObj
		{
			get { return m_ExtendObj; }
			set { m_ExtendObj = value; }
		}

		#endregion

		/// <summary>
		/// 机构模型信息包
		/// </summary>
		/// <param name="role"></param>
		public RoleInfoPack(MelveTec.DataTblCtrlLayer.FLOW_GROUPS role)
		{
			// A null row leaves every field at its default: numbers at 0 and strings at null.
			if (role != null)
			{
				this.m_RoleID = Convert.ToInt32(role.JiGouID);
				this.m_RoleName = role.MingCheng;
				this.m_RoleType = Convert.ToInt32(role.LeiXing);
				this.m_RoleCode = role.BianMa;
				this.m_RoleLevel = role.JiBie;
				this.m_RoleIndexOrder = role.INDEXORDER;
				this.m_RoleChargerID = role.ZhuGuanRen;
				this.m_RoleRegion = role.XingZhengQuHua;
				this.m_Remark = role.BeiZhu;
				this.m_Description = role.MiaoShu;
			}
		}

		/// <summary>
		/// Leaves RoleID at 0 and RoleCode at null, and because these have no setters they stay
		/// that way.
		/// </summary>
		public RoleInfoPack()
		{ 
		}
	}
}
