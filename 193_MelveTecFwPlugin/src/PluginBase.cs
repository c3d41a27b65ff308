/*
 * Supplies the default plugin base and a factory for system settings. DispatchCaseExceptionToDo
 * routes a case exception to one On* handler chosen by the handling method. The base handlers all
 * throw NotImplementedException, so a subclass must override every handler it expects dispatch to
 * reach. The hand-over hooks return true and do nothing else, and LastMessage is a plain stored
 * string. FwSettingFactory is a single lazily created instance that builds FwSetting objects
 * locally.
 */
using System;
using MelveTec.DbConfig;

namespace MelveTec.FwPlugin
{
	/// <summary>
	/// 插件的基类，实现所有插件共有的一些方法
	/// </summary>
	public class PluginBase: IHandOver,ICaseException
	{
		#region IHandOver 成员

		/// <summary>
		/// Backing field for LastMessage; it stays null until something assigns it.
		/// </summary>
		protected string m_LastMessage;

		//分派异常到相应执行方法
		public virtual bool DispatchCaseExceptionToDo(CaseExceptionInfo ri, CaseExceptionHandleMethod rm)
		{
			// Each handling method goes to its matching handler, and that handler's result becomes
			// the return value.
			if(rm == CaseExceptionHandleMethod.Email)
			{
				return this.OnEmail(ri);
			}
			else if(rm == CaseExceptionHandleMethod.Innermail)
			{
				return this.OnInnerEmail(ri);
			}
			else if(rm == CaseExceptionHandleMethod.InnerMessage)
			{
				return this.OnInnerMessage(ri);
			}
			else if(rm == CaseExceptionHandleMethod.SMS)
			{
				return this.OnSMS(ri);
			}
			else if(rm == CaseExceptionHandleMethod.Custom)
			{
				return this.OnCustom(ri);
			}
			else if(rm == CaseExceptionHandleMethod.AutoHang)
			{
				return this.OnAutoHang(ri);
			}
			// Reached only by values that match no branch, e.g. (CaseExceptionHandleMethod)5,
			// which report true without running any handler.
			return true;
		}


        /// <summary>
        /// This overload ignores ri and returns true; a subclass can override it to pick its own
        /// handling.
        /// </summary>
        public virtual bool DispatchCaseExceptionToDo(CaseExceptionInfo ri)
		{			
			return true;
		}
		
		//内部消息发送
		public virtual bool OnInnerMessage(CaseExceptionInfo ri)
		{
			// Unless overridden, a dispatch to this handler throws out to whoever called
			// DispatchCaseExceptionToDo.
			throw new NotImplementedException();
		}

		//内部email消息
		public virtual bool OnInnerEmail(CaseExceptionInfo ri)
		{
			throw new NotImplementedException();
		}

		//互联网email消息
		public virtual bool OnEmail(CaseExceptionInfo ri)
		{
			throw new NotImplementedException();
		}

		//短信通知
		public virtual bool OnSMS(CaseExceptionInfo ri)
		{
			throw new NotImplementedException();
		}

		//自定义通知
		public virtual bool OnCustom(CaseExceptionInfo ri)
		{
			throw new NotImplementedException();
		}
		//挂起
		public virtual bool OnAutoHang(CaseExceptionInfo ri)
		{
			throw new NotImplementedException();
		}

		public virtual string LastMessage
		{
			get
			{
				return m_LastMessage;
			}
			set
			{
				m_LastMessage = value;
			}
		}

        /// <summary>
        /// The hand-over hooks return true without other work, so a subclass overrides only the
        /// stages it needs.
        /// </summary>
        public virtual bool BeforeHandOver(int IndexID0, string CaseNo, int FlowID, int ActiveID, int UnderTakenManID, int HandOverDirection, string[] AcceptMan)
        {			
			return true;
		}

        public virtual bool AfterHandOver(int IndexID0, string CaseNo, int FlowID, int ActiveID, int UnderTakenManID, int HandOverDirection, string[] AcceptMan)
        {			
			return true; 
		}

        public virtual bool BeforeSelectHandOverDirection(int IndexID0, string CaseNo, int FlowID, int ActiveID, int UnderTakenManID, int HandOverDirection)
        {			
			return true; 
		}

        public virtual bool AfterSelectHandOverDirection(int IndexID0, string CaseNo, int FlowID, int ActiveID, int UnderTakenManID, int HandOverDirection)
        {			
			return true;
		}

		#endregion
	}
    #region 插件相关的工厂及数据结构
    /// <summary>
    /// 系统参数设置的工厂
    /// </summary>
    internal class FwSettingFactory : Distribute.DistributeAbstractFactory
    {
        /// <summary>
        /// Typed as the base factory and shared by every access; Instance casts it back.
        /// </summary>
        protected static Distribute.DistributeAbstractFactory g_factory = null;

        protected override object CreateLocalObject(Type tObj)
        {
            //数据库连接设置
            if (tObj == typeof(FwSetting))
                return new FwSetting();

            // Any type other than FwSetting is rejected, so local creation only ever yields
            // FwSetting.
            throw new NotSupportedException("不支持的类型" + tObj.ToString());
        }
        public static FwSettingFactory Instance
        {
            get
            {
                // Created on first access and reused on every later call.
                if (g_factory == null)
                    g_factory = new FwSettingFactory();

                return g_factory as FwSettingFactory;
            }
        }
        /// <summary>
        /// 静态获取数据库连接的配置信息
        /// </summary>
        public FwSetting fwSettings
        {
            get
            {
                // The result is cast with as, so an object that is not a FwSetting comes back as
                // null.
                object o = GetObject(typeof(FwSetting), true);
                return o as FwSetting;
            }
        }


        public override bool RegisterObjects()
        {
            // Registers FwSetting with the same true flag that fwSettings passes to GetObject.
            ReisteOneRemoteObjects(typeof(FwSetting), true);
            return true;
        }
    }
    #endregion
}
