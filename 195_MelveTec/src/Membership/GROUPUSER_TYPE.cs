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
		WKP_GROUPUSER_TYPE_FUNC =3
	}
}
