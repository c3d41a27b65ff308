/*
 * Carries the settings for one common dialog: the page and the control that triggered it, the tool
 * type, how the window opens and its attribute string, the query parameters, the ID of the control
 * that keeps the returned value, and what happens after the window closes. It is a plain property
 * bag with no validation; CommonTools fills one and hands it to SysDialog.ExecCommonTool.
 */
using System;
using System.Collections;
using System.Web.UI;


namespace MelveTec.UI.Framework
{

	/// <summary>
	/// 常用对话框设置选项
	/// </summary>
	public class CommonToolsOption
	{
        /// <summary>
        /// Leaves every reference null, SubmitAfterClose false and both enums at their zero value,
        /// so callers must set the page, control and tool type themselves.
        /// </summary>
        public CommonToolsOption()
		{
		}
        public CommonToolsOption(Page page, Control fireControl, ToolsType Type)
		{
			m_Page = page;
			m_FireControl = fireControl;
			m_ToolType = Type;
		}

		private Page m_Page;
		public Page _Page
		{
			get
			{
				return this.m_Page;
			}
			set
			{
				m_Page = value;
			}
		}
		
		private Control m_FireControl;
		public Control FireControl
		{
			get
			{
				return m_FireControl;
			}
			set
			{
				m_FireControl = value;
			}
		}
		
		private string m_ReturnKeeperID;
		public string ReturnKeeperID
		{
			get
			{
				return m_ReturnKeeperID;
			}
			set
			{
				m_ReturnKeeperID = value;
			}
		}
		
		private ToolsType m_ToolType;
		public ToolsType ToolType
		{
			get
			{
				return m_ToolType;
			}
			set
			{
				m_ToolType = value;
			}
		}
		
		private WindowModal m_WindowModal;
		public WindowModal _WindowModal
		{
			get
			{
				return m_WindowModal;
			}
			set
			{
				m_WindowModal = value;
			}
		}

		/// <summary>
		/// Window feature string for the dialog, such as dialogWidth:40;dialogHeight=40 as
		/// CommonTools sets it.
		/// </summary>
		private string m_WinAtt;
		public string WinAtt
		{
			get
			{
				return this.m_WinAtt;
			}
			set
			{
				this.m_WinAtt = value;
			}
		}
		
		private Hashtable m_Parameter;
		/// <summary>
		/// 查询参数
		/// </summary>
		public Hashtable QueryParameter
		{
			get
			{
				return m_Parameter;
			}
			set
			{
				m_Parameter = value;
			}
		}

		private bool m_SubmitAfterClose; 
		/// <summary>
		/// 关闭窗口后是否提交窗体
		/// </summary>
		public bool SubmitAfterClose
		{
			get
			{
				return m_SubmitAfterClose;
			}
			set
			{
				m_SubmitAfterClose = value;
			}
		}

		private string m_FunctionAfterClose;
		/// <summary>
		/// 关闭窗口后执行的方法
		/// </summary>
		public string FunctionAfterClose
		{
			get
			{
				return m_FunctionAfterClose;
			}
			set
			{
				m_FunctionAfterClose = value;
			}
		}
	}
}
