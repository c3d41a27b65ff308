/*
 * Lists the group types kept in the 类型 column of FLOW_GROUPS, plus aliases sharing the same
 * numbers; UserDeptRelation selects department groups by WKP_GROUPUSER_TYPE_DEPT, whose value is
 * 1.
 */
namespace MelveTec.Membership
{
	/// <summary>
	/// 组织机构模型
	/// </summary>
	public enum GROUPUSER_TYPE
	{
		//保留类型０
		Node=0,
		/// <summary>
		/// 组织机构类型
		/// </summary>
		WKP_GROUPUSER_TYPE_DEPT =1,
		/// <summary>
		/// 职位类型
		/// </summary>
		WKP_GROUPUSER_TYPE_DUTY =2,
		/// <summary>
		/// 功能类型
		/// </summary>
		WKP_GROUPUSER_TYPE_FUNC =3,
		// The names the workflow and security code use for the same types: no type filter, the
		// department (divide), the post (duty) and the function (charge) types.
		DEFAULT = Node,
		GROUP = Node,
		GROUP_ALL = Node,
		DEPT = WKP_GROUPUSER_TYPE_DEPT,
		DIRECTOR = WKP_GROUPUSER_TYPE_DEPT,
		GROUP_Divide = WKP_GROUPUSER_TYPE_DEPT,
		ROLE = WKP_GROUPUSER_TYPE_DUTY,
		GROUP_Post = WKP_GROUPUSER_TYPE_DUTY,
		GROUP_Charge = WKP_GROUPUSER_TYPE_FUNC
	}
}
