/*
 * Answers HTTP requests for case box lists by reading the op query value and running one of
 * several loaders, each of which reads userID, pageSize and pageIndex from the query string. Every
 * loader follows the same path. It builds a QueryFilterCollection of case-state and paging filters
 * and adds a Sponsor filter unless MemberQuery reports the user as a super admin. It then runs
 * QueryStepData and either shapes the rows into a DataTable through a FieldCollection and
 * FieldStuffing or takes a total count. The result is wrapped in an ODataPacket and written to the
 * response as XML. Failures use the same channel, as a failed ODataPacket carrying a message, and
 * no state is shared between methods or requests.
 */
using System.Web;
using MelveTec.ServiceProtocol.HttpService;
using System.Web.Services;
using System;
using MelveTec.ServiceProtocol;
using MelveTec.EgovInterface.DataProvider;
using MelveTec.Security;
using MelveTec.WorkFlowModel;
using System.Data;


namespace MelveTec.WFServices
{
    /// <summary>
    /// CaseBoxDoing 可处理用户的案件箱 监督阶段案件数据 的请求
    /// </summary>
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [WebService(Namespace = @"http://tempuri.org/")]
    public class CaseBoxDoing : IHttpHandler
    {
        /// <summary>
        /// 处理前台的请求
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            // op selects the loader, and a request without it is not treated as an error.
            String actionTag = context.Request.QueryString["op"];

            // A missing or empty op falls back to the doing-case list, so a bare request to the
            // handler returns the first page of doing cases.
            if (String.IsNullOrEmpty(actionTag))
            {
                this.LoadCaseBoxDoingData(context);
                return;
            }
            // Matching ignores case because op is lowered first, so op=LoadCaseBoxNewData reaches
            // the new-case branch. A value that matches no case writes nothing and leaves the
            // response body empty.
            switch (actionTag.ToLower())
            {
                /***装载正在办理的案件数据*/
                case  "loadcaseboxdoingdata":
                    this.LoadCaseBoxDoingData(context);
                    break;
                /***装载案件箱中新案件的相关数据*/
                case "loadcaseboxnewdata":
                    this.LoadCaseBoxNewData(context);
                    break;
                /***装载常用办结案件数据*/
                case "loadcaseboxdonedata":
                    this.LoadCaseBoxDoneData(context);
                    break;
            }
            return;
        }
        /// <summary>
        /// 装载案件箱的正在办理的案件数据;
        /// </summary>
        /// <param name="context"></param>
        public void LoadCaseBoxDoingData(HttpContext context)
        {
            // Only userID is required; the two paging values get defaults below when they are
            // absent or unusable.
            String userID = context.Request.QueryString[@"userID"];
            String pageSize = context.Request.QueryString[@"pageSize"];
            String pageIndex = context.Request.QueryString[@"pageIndex"];

            // Without a userID the failure packet is written and Response.End stops the request,
            // so the filter building below only runs when a userID was given.
            if (String.IsNullOrEmpty(userID))
            {
                ODataPacket dataPacket = new ODataPacket(false, @"无法获取userID");
                String result = FormatPacket.PacketToXml(dataPacket);

                context.Response.Write(result);
                context.Response.End();
            }

            // TryParse leaves 0 for a missing or non-numeric value, and the next lines turn that
            // into defaults. For example, pageSize=abc becomes 0 and then 20, pageIndex=-3 becomes
            // 0, and pageSize=50 with pageIndex=2 pass through unchanged.
            int pSize = 0;
            int pIndex = 0;
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            pSize = pSize < 1 ? 20 : pSize;
            pIndex = pIndex < 0 ? 0 : pIndex;
            
            QueryFilterCollection querys = new QueryFilterCollection();

            // SingalCase and DoingCase together select the doing-case set, and the paging values
            // are handed over in their string form.
            querys.Add(new QueryFilter(QueryFilterEnum.SingalCase));
            querys.Add(new QueryFilter(QueryFilterEnum.DoingCase));
            querys.Add(new QueryFilter(QueryFilterEnum.PageSize, pSize.ToString()));
            querys.Add(new QueryFilter(QueryFilterEnum.PageIndex, pIndex.ToString()));
            // Convert.ToInt32 throws a FormatException for a userID that is not a number, such as
            // userID=abc. A super admin gets no Sponsor filter and sees every matching case, while
            // anyone else is limited to cases where they are the sponsor.
            if ( !MemberQuery.IsSuperAdmin(Convert.ToInt32(userID)))
                querys.Add(new QueryFilter(QueryFilterEnum.Sponsor, userID));

            // Query returns the matching rows as an array of strings, which FieldStuffing combines
            // with the field list built next.
            QueryStepData provider = new QueryStepData(querys);
            string[] datas = provider.Query();

            // The field list sets what the result table holds for this view. The doing list asks
            // for more fields than the new and done lists, such as RespName, RespID, BoxAttachment
            // and RealityBegin.
            FieldCollection fields = new FieldCollection();

            fields.Add(FieldEnum.BoxID);
            fields.Add(FieldEnum.BoxTitle);
            fields.Add(FieldEnum.BoxDescribe);
            fields.Add(FieldEnum.BoxSponsor);
            fields.Add(FieldEnum.DeadLine);
            fields.Add(FieldEnum.Resolution);
            fields.Add(FieldEnum.Remark);
            fields.Add(FieldEnum.BoxAttachment);
            fields.Add(FieldEnum.BusineseName);
            fields.Add(FieldEnum.CaseBoxID);
            fields.Add(FieldEnum.CaseNumber);
            fields.Add(FieldEnum.RespName);
            fields.Add(FieldEnum.RespID);
            fields.Add(FieldEnum.TempStep);
            fields.Add(FieldEnum.BoxCreateTime);
            fields.Add(FieldEnum.Establish);
            fields.Add(FieldEnum.RighteteReformCase);
            fields.Add(FieldEnum.Step);
            fields.Add(FieldEnum.RealityEnd);
            fields.Add(FieldEnum.RealityBegin);
            fields.Add(FieldEnum.CaseType);
            fields.Add(FieldEnum.BoxStatus);
            fields.Add(FieldEnum.BoxSponsorName);
            fields.Add(FieldEnum.RighteteReformCase);
            fields.Add(FieldEnum.BoxFinishTime);
            fields.Add(FieldEnum.Remark);
            fields.Add(FieldEnum.BusinessType);
            fields.Add(FieldEnum.Citys);
             

            // Stuff turns the raw rows and the field list into a DataTable. The table is wrapped
            // in a success packet and written as XML, and Response.End then finishes the request
            // so nothing else is appended.
            FieldStuffing fieldStuffing = new FieldStuffing(datas, fields);
            DataTable dataTable = fieldStuffing.Stuff();

            ODataPacket boxDataPacket = new ODataPacket(true, dataTable);
            String boxPacketString = FormatPacket.PacketToXml(boxDataPacket);

            context.Response.Write(boxPacketString);
            context.Response.End();
        }
                /// <summary>
        /// 装载案件箱新案件的数据;
        /// </summary>
        /// <param name="context"></param>
        public void LoadCaseBoxNewData(HttpContext context)
        {
            // Input handling matches LoadCaseBoxDoingData: an empty userID ends the request with a
            // failure packet, and paging defaults to a size of 20 and an index of 0.
            String userID = context.Request.QueryString[@"userID"];
            String pageSize = context.Request.QueryString[@"pageSize"];
            String pageIndex = context.Request.QueryString[@"pageIndex"];

            if (String.IsNullOrEmpty(userID))
            {
                ODataPacket dataPacket = new ODataPacket(false, @"无法获取userID");
                String result = FormatPacket.PacketToXml(dataPacket);

                context.Response.Write(result);
                context.Response.End();
            }

            int pSize = 0;
            int pIndex = 0;
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            pSize = pSize < 1 ? 20 : pSize;
            pIndex = pIndex < 0 ? 0 : pIndex;
            
            QueryFilterCollection querys = new QueryFilterCollection();

            // CaseBoxNewFlag takes the place of the SingalCase and DoingCase pair, while the
            // paging and sponsor rules stay the same.
            querys.Add(new QueryFilter(QueryFilterEnum.CaseBoxNewFlag));//获取新案件
            querys.Add(new QueryFilter(QueryFilterEnum.PageSize, pSize.ToString()));
            querys.Add(new QueryFilter(QueryFilterEnum.PageIndex, pIndex.ToString()));

            if ( !MemberQuery.IsSuperAdmin(Convert.ToInt32(userID)) )
                querys.Add(new QueryFilter(QueryFilterEnum.Sponsor, userID));

            QueryStepData provider = new QueryStepData(querys);
            string[] datas = provider.Query();

            FieldCollection fields = new FieldCollection();

            // New cases get a shorter field list than doing cases, without responder, attachment
            // or reality-begin columns.
            fields.Add(FieldEnum.BoxID);
            fields.Add(FieldEnum.BoxTitle);
            fields.Add(FieldEnum.BoxDescribe);
            fields.Add(FieldEnum.BoxSponsor);
            fields.Add(FieldEnum.DeadLine);
            fields.Add(FieldEnum.Resolution);
            fields.Add(FieldEnum.CaseBoxID);
            fields.Add(FieldEnum.CaseNumber);
            fields.Add(FieldEnum.TempStep);
            fields.Add(FieldEnum.Establish);
            fields.Add(FieldEnum.RealityEnd);
            fields.Add(FieldEnum.CaseType);
            fields.Add(FieldEnum.BoxStatus);
            fields.Add(FieldEnum.BoxSponsorName);
            fields.Add(FieldEnum.BoxFinishTime);
            fields.Add(FieldEnum.BusinessType);
            fields.Add(FieldEnum.Citys);


            FieldStuffing fieldStuffing = new FieldStuffing(datas, fields);
            DataTable dataTable = fieldStuffing.Stuff();

            ODataPacket boxDataPacket = new ODataPacket(true, dataTable);
            String boxPacketString = FormatPacket.PacketToXml(boxDataPacket);

            context.Response.Write(boxPacketString);
            context.Response.End();
        }
        /// <summary>
        /// 获取正在办理案件所涉及的案件总数
        /// </summary>
        /// <param name="context"></param>
        public void GetDoingCaseNum(HttpContext context)
        {
            // Builds the same filters as LoadCaseBoxDoingData, including the paging values, so the
            // count and the doing list are taken from the same filter set. Only the final provider
            // call differs.
            String userID = context.Request.QueryString["userID"];
            String pageSize = context.Request.QueryString["pageSize"];
            String pageIndex = context.Request.QueryString["pageIndex"];

            if (String.IsNullOrEmpty(userID))
            {
                ODataPacket dataPacket = new ODataPacket(false, @"无法获取userID");
                String result = FormatPacket.PacketToXml(dataPacket);

                context.Response.Write(result);
                context.Response.End();
            }

            int pSize = 0;
            int pIndex = 0;
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            pSize = pSize < 1 ? 20 : pSize;
            pIndex = pIndex < 0 ? 0 : pIndex;
            
            QueryFilterCollection querys = new QueryFilterCollection();

            querys.Add(new QueryFilter(QueryFilterEnum.SingalCase));
            querys.Add(new QueryFilter(QueryFilterEnum.DoingCase));
            querys.Add(new QueryFilter(QueryFilterEnum.PageSize, pSize.ToString()));
            querys.Add(new QueryFilter(QueryFilterEnum.PageIndex, pIndex.ToString()));
            if ( !MemberQuery.IsSuperAdmin(Convert.ToInt32(userID)) )
                querys.Add(new QueryFilter(QueryFilterEnum.Sponsor, userID));
                
                
            QueryStepData provider = new QueryStepData(querys);
            // QueryTotalNum returns one integer instead of rows, so no field list or DataTable is
            // needed. The number goes straight into the success packet.
            int total = provider.QueryTotalNum();

            ODataPacket boxDataPacket = new ODataPacket(true, total);
            String boxPacketString = FormatPacket.PacketToXml(boxDataPacket);

            context.Response.Write(boxPacketString);
            context.Response.End();
        }

        /// <summary>
        /// 装载办结案件箱案件的数据;
        /// </summary>
        /// <param name="context"></param>
        public void LoadCaseBoxDoneData(HttpContext context)
        {
            String userID = context.Request.QueryString[@"userID"];
            String pageSize = context.Request.QueryString[@"pageSize"];
            String pageIndex = context.Request.QueryString[@"pageIndex"];

            if (String.IsNullOrEmpty(userID))
            {
                ODataPacket dataPacket = new ODataPacket(false, @"无法获取userID");
                String result = FormatPacket.PacketToXml(dataPacket);

                context.Response.Write(result);
                context.Response.End();
            }

            int pSize = 0;
            int pIndex = 0;
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            pSize = pSize < 1 ? 20 : pSize;
            pIndex = pIndex < 0 ? 0 : pIndex;
            
            QueryFilterCollection querys = new QueryFilterCollection();

            // CaseBoxDoneFlag selects finished cases, and the remaining query setup repeats the
            // other loaders.
            querys.Add(new QueryFilter(QueryFilterEnum.CaseBoxDoneFlag));
            querys.Add(new QueryFilter(QueryFilterEnum.PageSize, pSize.ToString()));
            querys.Add(new QueryFilter(QueryFilterEnum.PageIndex, pIndex.ToString()));
            if ( !MemberQuery.IsSuperAdmin(Convert.ToInt32(userID)) )//如果不是案件箱超级管理员
                querys.Add(new QueryFilter(QueryFilterEnum.Sponsor, userID));

            QueryStepData provider = new QueryStepData(querys);
            string[] datas = provider.Query();

            FieldCollection fields = new FieldCollection();

            // Done cases are shaped with the same field list as new cases, so both views produce
            // tables with the same fields.
            fields.Add(FieldEnum.BoxID);//案件箱id
            fields.Add(FieldEnum.BoxTitle);
            fields.Add(FieldEnum.BoxDescribe);
            fields.Add(FieldEnum.BoxSponsor);
            fields.Add(FieldEnum.DeadLine);
            fields.Add(FieldEnum.Resolution);
            fields.Add(FieldEnum.CaseBoxID);
            fields.Add(FieldEnum.CaseNumber);
            fields.Add(FieldEnum.TempStep);
            fields.Add(FieldEnum.Establish);
            fields.Add(FieldEnum.RealityEnd);
            fields.Add(FieldEnum.CaseType);
            fields.Add(FieldEnum.BoxStatus);
            fields.Add(FieldEnum.BoxSponsorName);
            fields.Add(FieldEnum.BoxFinishTime);
            fields.Add(FieldEnum.BusinessType);
            fields.Add(FieldEnum.Citys);

            FieldStuffing fieldStuffing = new FieldStuffing(datas, fields);
            DataTable dataTable = fieldStuffing.Stuff();

            ODataPacket boxDataPacket = new ODataPacket(true, dataTable);
            String boxPacketString = FormatPacket.PacketToXml(boxDataPacket);

            context.Response.Write(boxPacketString);
            context.Response.End();
        }
        /// <summary>
        /// Returning false tells ASP.NET not to reuse this handler instance for later requests. The
        /// class holds no fields, so each request works only from its own HttpContext.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
