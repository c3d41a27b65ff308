using System;

namespace MelveTec.FwPlugin
{
	/// <summary>
	/// 异常事项的信息
	/// </summary>
	public class CaseExceptionInfo
	{
		/// <summary>
		/// A plain data carrier; identifiers such as FlowID and ActiveID are strings here although
		/// the handover hooks take them as int.
		/// </summary>
		public string caseName;
		public string UserID;
		public string UserName;
		public CaseExceptionReason RemindReason;
		public DateTime AcceptTime;
		/// <summary>
		/// TimeLimit is a double; its unit is not defined in this class.
		/// </summary>
		public double TimeLimit;
		public string id0;
		public string CaseNo;
		public string ActiveID;
		public string ActiveName;
		public string CaseState;
		public string FlowID;
		public string FlowName;
		public string ExceptionFlow;
		public string ExceptionDecide;
		public string ExceptionCharge;
		
		/// <summary>
		/// 异常的描述
		/// </summary>
		/// <param name="reason"></param>
		/// <returns></returns>
		public static string getRemindReasoDesc(CaseExceptionReason reason)
		{
			// Unknown reason values fall to the final generic text rather than throwing.
			if(reason == CaseExceptionReason.OverWarning)
				return "岗位时间警告";
			else if(reason == CaseExceptionReason.OverDate)
				return "岗位时间超期";
			else if(reason == CaseExceptionReason.DecideException)
				return "决定异常";
			else if(reason == CaseExceptionReason.ChargeException)
				return "收费异常";
			else if(reason == CaseExceptionReason.CaseOverDate)
				return "事项时间超期";
			else if(reason == CaseExceptionReason.CaseWarning)
				return "事项时间警告";	
			else if (reason == CaseExceptionReason.FlowWarning)
				return "流程警告";
			else if(reason == CaseExceptionReason.FlowException)
				return "流程异常";
			else
				return "没有描述的错误";			
		}
	}
	/// <summary>
	/// 异常原因
	/// </summary>
	public enum CaseExceptionReason
	{
		/// <summary>
		/// 岗位时间警告
		/// </summary>
		OverWarning,
		/// <summary>
		/// 岗位时间超期
		/// </summary>
		OverDate,
		/// <summary>
		/// 事件时间超期
		/// </summary>
		CaseOverDate,
		/// <summary>
		/// 决定异常
		/// </summary>
		DecideException,
		/// <summary>
		/// 收费异常
		/// </summary>
		ChargeException,
		/// <summary>
		/// 流程异常
		/// </summary>
		FlowException,
		/// <summary>
		/// 流程警告
		/// </summary>		
		FlowWarning,
		/// <summary>
		/// 事件时间警告
		/// </summary>
		CaseWarning
	}

	/// <summary>
	/// 异常处理的方式
	/// </summary>
	public enum CaseExceptionHandleMethod
	{
		/// <summary>
		/// 内部消息
		/// </summary>
		InnerMessage,
		/// <summary>
		/// 内部邮件
		/// </summary>		
		Innermail,
		/// <summary>
		/// Internet邮件
		/// </summary>		
		Email,
		/// <summary>
		/// 短信
		/// </summary>		
		SMS,
		/// <summary>
		/// 挂起
		/// </summary>
		AutoHang = 100,
		/// <summary>
		/// 自定义
		/// </summary>
		Custom = 200
	}
}
