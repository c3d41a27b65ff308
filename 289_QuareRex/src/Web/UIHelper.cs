using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace QuareRex.Web
{

	#region Service Interfaces
	public interface IWebAppStartProcessor
	{
		/// <summary>
		/// Global.App_Start(...) will call this method.
		/// </summary>
		void Start();
	}

	/// <summary>
	/// The returned string becomes part of the output cache key, so two requests are cached apart
	/// only when it differs.
	/// </summary>
	public interface ICacheCustomKeyProcessor
	{
		/// <summary>
		/// Global.GetVaryByCustomString will call this interface.
		/// By this way, when use [OutputCache] tag on a page which name defined in the ICacheCustomKeyProcessor,
		/// asp.net will compare two page with different agr.
		/// </summary>
		String GetVaryByCustomString(System.Web.HttpContext context, String arg);
	}
	#endregion

	#region GUI Interfaces

	public interface IPageErrorProcessHandler
	{
		/// <summary>
		/// Implement this method to process exception caused by bad user input.
		/// </summary>
		String ProcessException(System.Web.HttpContext ctx, String pageURL, Exception ex );
	}

	//for each page, provides some common methods to print out the 'Page Tag'
	public interface IPageElementHost
	{
		/// <summary>
		/// The members are set-only, so values cannot be read back through this interface.
		/// </summary>
		String PageTitle
		{
			set;
		}

		String PageBodyTag
		{
			set;
		}

		String PageHtmlTag
		{
			set;
		}
	}
	#endregion

	#region Admin GUI Support

	public interface IListOrderSwitchContextProvider
	{
		/// <summary>
		/// Each order switcher use self-unique session key property.</summary>
		String OrderSessionKeySuffix
		{
			// Switchers on one session need different suffixes, or they overwrite each other's
			// order.
			get;
		}
	}


	public interface IStateService
	{
		void Hook();
	}

	public interface IFixFilterFldProvider
	{
		/// <summary>
		/// The filter is untyped, so implementers must cast it themselves.
		/// </summary>
		void SetFilter(Object filter);
	}


	#endregion
}
