/*
 * 类作用：枚举集合，用来手工建立OMS数据集表结构。
 */

using System;
using System.Collections.Generic;

namespace CityServer.OMS
{
    /// <summary>
    /// Static holder with one getter-only property and five public static collections of file names
    /// and asset paths. The property rebuilds its table-by-column catalogue on every read. The five
    /// collections are built once by the type's static initialization and shared by every caller.
    /// </summary>
    public static class EnumCollection
    {
        /// <summary>
        /// OMS建表语言
        /// </summary>
        public static Dictionary<string, Dictionary<string, ColumnStruct>> OMSTableList
        {
            // Builds everything from scratch on each read: 17 tables, each an inner dictionary
            // from column name to ColumnStruct. Each caller therefore gets its own instance and
            // can change it without affecting later reads, at the cost of rebuilding the whole
            // catalogue every time.
            get
            {
                // Table names are compared with OrdinalIgnoreCase, so tableStrucList["flow_users"]
                // finds FLOW_USERS. It also means that two table names differing only in case
                // would make Add throw ArgumentException. Every inner column dictionary below is
                // created with the same comparer, so column names behave the same way within one
                // table.
                Dictionary<string, Dictionary<string, ColumnStruct>> tableStrucList = new Dictionary<string, Dictionary<string, ColumnStruct>>(StringComparer.OrdinalIgnoreCase);

                // Holds the key of the table currently being filled. Each block sets it, adds the
                // table, then indexes tableStrucList[name] once per column, so the Add must come
                // before the first column line or the indexer throws KeyNotFoundException.
                string name = "";

                // Twelve columns. Each ColumnStruct here takes a type name, a length passed as a
                // string ("4" for every int column), and two flags. In this table the fourth flag
                // is set on 机构ID and 编码 only.
                name = "FLOW_GROUPS";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("机构ID", new ColumnStruct("int", "4", false, true));
                tableStrucList[name].Add("名称", new ColumnStruct("varchar", "64", false, false));
                tableStrucList[name].Add("类型", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("编码", new ColumnStruct("varchar", "40", false, true));
                // The third flag is true on 描述, 备注, INDEXORDER, 主管人 and both 访问规则 columns, and
                // false on the other six.
                tableStrucList[name].Add("描述", new ColumnStruct("varchar", "50", true, false));
                tableStrucList[name].Add("级别", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("备注", new ColumnStruct("varchar", "128", true, false));
                tableStrucList[name].Add("INDEXORDER", new ColumnStruct("int", "4", true, false));
                tableStrucList[name].Add("主管人", new ColumnStruct("int", "4", true, false));
                // VISIBLE is a varchar of 50, not an int. The same name and shape recur in
                // SYSMENUTREE, and as lower-case visible in LayerRole_Info.
                tableStrucList[name].Add("VISIBLE", new ColumnStruct("varchar", "50", false, false));
                // The two rule columns are the widest in this table at 256.
                tableStrucList[name].Add("功能访问规则", new ColumnStruct("varchar", "256", true, false));
                tableStrucList[name].Add("数据访问规则", new ColumnStruct("varchar", "256", true, false));

                // Eleven columns. 用户ID, 名称 and 工号 all carry the fourth flag, and those three plus
                // PASSWORD are the only ones with the third flag false.
                name = "FLOW_USERS";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                // Same name and type as the 用户ID columns of FLOW_USER_ROLE and RECOVERYUSER, which
                // carry no fourth flag.
                tableStrucList[name].Add("用户ID", new ColumnStruct("int", "4", false, true));
                tableStrucList[name].Add("名称", new ColumnStruct("varchar", "64", false, true));
                tableStrucList[name].Add("工号", new ColumnStruct("varchar", "40", false, true));
                tableStrucList[name].Add("备注", new ColumnStruct("varchar", "128", true, false));
                tableStrucList[name].Add("PASSWORD", new ColumnStruct("varchar", "128", false, false));
                tableStrucList[name].Add("USERIMGE", new ColumnStruct("varchar", "256", true, false));
                tableStrucList[name].Add("COORDINATE", new ColumnStruct("varchar", "50", true, false));
                tableStrucList[name].Add("PHONE", new ColumnStruct("varchar", "15", true, false));
                tableStrucList[name].Add("EMAIL", new ColumnStruct("varchar", "50", true, false));
                // token and tokenexpiration are the only lower-case names in this table; a lookup
                // spelled TOKEN still finds the column because of the case-insensitive comparer.
                tableStrucList[name].Add("token", new ColumnStruct("varchar", "50", true, false));
                // Stored as float with length "8", the same shape as AREA in CIV_OUTPUT_AUTHORITY,
                // rather than as datetime like the time columns of RECOVERYUSER.
                tableStrucList[name].Add("tokenexpiration", new ColumnStruct("float", "8", true, false));

                // Thirteen columns, with the fourth flag on two of them, ID0 and NODEID.
                // SYSDATADICTIONARY reuses the names ID0, NODEID, NODENAME, PARENTID and ORDERID.
                name = "SYSMENUTREE";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("ID0", new ColumnStruct("int", "4", false, true));
                tableStrucList[name].Add("NODEID", new ColumnStruct("int", "4", false, true));
                tableStrucList[name].Add("NODENAME", new ColumnStruct("varchar", "100", false, false));
                tableStrucList[name].Add("PARENTID", new ColumnStruct("int", "4", false, false));
                // At 1024 this is the widest column in this table.
                tableStrucList[name].Add("PAGEURL", new ColumnStruct("varchar", "1024", true, false));
                tableStrucList[name].Add("ORDERID", new ColumnStruct("int", "4", true, false));
                tableStrucList[name].Add("DEFAULTIMGURL", new ColumnStruct("varchar", "100", true, false));
                // LEFT, TOP, RIGHT and BOTTOM are four separate int columns, all with the third
                // flag true.
                tableStrucList[name].Add("LEFT", new ColumnStruct("int", "4", true, false));
                tableStrucList[name].Add("TOP", new ColumnStruct("int", "4", true, false));
                tableStrucList[name].Add("RIGHT", new ColumnStruct("int", "4", true, false));
                tableStrucList[name].Add("BOTTOM", new ColumnStruct("int", "4", true, false));
                tableStrucList[name].Add("CONFIG", new ColumnStruct("varchar", "200", true, false));
                tableStrucList[name].Add("VISIBLE", new ColumnStruct("varchar", "50", false, false));

                // Six columns. FieldList, a varchar of 2000 with the third flag false, ties with
                // 用户信息 in RECOVERYUSER as the widest column in the catalogue.
                name = "CIV_MOBILE_METADATA";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("ID", new ColumnStruct("int", "4", false, true));
                tableStrucList[name].Add("MapName", new ColumnStruct("varchar", "50", false, false));
                tableStrucList[name].Add("LayerName", new ColumnStruct("varchar", "50", false, false));
                tableStrucList[name].Add("IsEquipment", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("HighlightField", new ColumnStruct("varchar", "50", true, false));
                tableStrucList[name].Add("FieldList", new ColumnStruct("varchar", "2000", false, false));

                // Two columns: ROLEID, the only one with the fourth flag, and AREA, a float of
                // length "8".
                name = "CIV_OUTPUT_AUTHORITY";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("ROLEID", new ColumnStruct("int", "4", false, true));
                tableStrucList[name].Add("AREA", new ColumnStruct("float", "8", false, false));

                // Six tables have neither flag set on any column: this one, FLOW_USER_ROLE,
                // LayerRole_Role_Layer, LayerRole_User_LayerRole, SYSPURVIEW and SYSSEQUENCETBL.
                name = "CIVROLEMENU";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("角色ID", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("菜单ID", new ColumnStruct("int", "4", false, false));

                // Pairs 用户ID with 机构ID, the names and int type of the first columns of FLOW_USERS
                // and FLOW_GROUPS respectively.
                name = "FLOW_USER_ROLE";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("用户ID", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("机构ID", new ColumnStruct("int", "4", false, false));

                // Four columns. description and visible are lower case here, unlike the upper-case
                // VISIBLE in FLOW_GROUPS and SYSMENUTREE, and the case-insensitive comparer lets
                // either spelling find them.
                name = "LayerRole_Info";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                // LayerRoleID carries the fourth flag only in this table; the same int column
                // appears without it in the two LayerRole_ tables that follow.
                tableStrucList[name].Add("LayerRoleID", new ColumnStruct("int", "4", false, true));
                tableStrucList[name].Add("LayerRoleName", new ColumnStruct("varchar", "50", false, false));
                tableStrucList[name].Add("description", new ColumnStruct("varchar", "500", true, false));
                tableStrucList[name].Add("visible", new ColumnStruct("varchar", "50", false, false));

                // Three columns, none flagged: an int LayerRoleID plus MapServerName and
                // LayerName, each a varchar of 50. LayerName has the same shape in
                // CIV_MOBILE_METADATA.
                name = "LayerRole_Role_Layer";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("LayerRoleID", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("MapServerName", new ColumnStruct("varchar", "50", false, false));
                tableStrucList[name].Add("LayerName", new ColumnStruct("varchar", "50", false, false));

                name = "LayerRole_User_LayerRole";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("LayerRoleID", new ColumnStruct("int", "4", false, false));
                // UserID is spelled in Latin letters here, whereas FLOW_USERS and FLOW_USER_ROLE
                // use 用户ID. The comparer only ignores case, so these names never match each other
                // in a lookup.
                tableStrucList[name].Add("UserID", new ColumnStruct("int", "4", false, false));

                // Six columns. Only PHONE_ID has the fourth flag, and every other column has the
                // third flag true.
                name = "PATROL_PHONE";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("PHONE_ID", new ColumnStruct("int", "4", false, true));
                tableStrucList[name].Add("PHONE_NUMBER", new ColumnStruct("varchar", "20", true, false));
                tableStrucList[name].Add("PHONE_USED", new ColumnStruct("int", "4", true, false));
                tableStrucList[name].Add("PHONE_FACTORY", new ColumnStruct("varchar", "50", true, false));
                tableStrucList[name].Add("PHONE_MODEL", new ColumnStruct("varchar", "50", true, false));
                tableStrucList[name].Add("REMARK", new ColumnStruct("varchar", "50", true, false));

                name = "PATROLMAN";
                // The table is added under the literal "PATROLMAN", while the lines below index by
                // name. The two must stay equal, ignoring case, or each of those lookups throws
                // KeyNotFoundException.
                tableStrucList.Add("PATROLMAN", new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("PATROLMANID", new ColumnStruct("int", "4", false, true));
                tableStrucList[name].Add("USERID", new ColumnStruct("int", "4", false, false));
                // Same name and int type as PATROL_PHONE's PHONE_ID, but here neither flag is set.
                tableStrucList[name].Add("PHONE_ID", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("STATE", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("EXIST", new ColumnStruct("int", "4", false, false));

                // Eleven columns, all with the third flag false and only ID with the fourth. 用户ID,
                // 工号, 名称 and 机构ID repeat the names and types of the matching FLOW_USERS and
                // FLOW_GROUPS columns.
                name = "RECOVERYUSER";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("ID", new ColumnStruct("int", "4", false, true));
                tableStrucList[name].Add("用户ID", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("工号", new ColumnStruct("varchar", "40", false, false));
                tableStrucList[name].Add("名称", new ColumnStruct("varchar", "64", false, false));
                tableStrucList[name].Add("机构ID", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("机构名称", new ColumnStruct("varchar", "64", false, false));
                tableStrucList[name].Add("用户信息", new ColumnStruct("varchar", "2000", false, false));
                tableStrucList[name].Add("隐藏", new ColumnStruct("int", "4", false, false));
                // 插入时间 and 恢复时间 are the only datetime columns in the catalogue, each with length
                // "8".
                tableStrucList[name].Add("插入时间", new ColumnStruct("datetime", "8", false, false));
                tableStrucList[name].Add("已恢复", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("恢复时间", new ColumnStruct("datetime", "8", false, false));

                // Eight columns. Compared with SYSMENUTREE, NODENAME widens from 100 to 500 and
                // ORDERID has the third flag false instead of true.
                name = "SYSDATADICTIONARY";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("ID0", new ColumnStruct("int", "4", false, true));
                tableStrucList[name].Add("NODEID", new ColumnStruct("int", "4", false, true));
                tableStrucList[name].Add("NODENAME", new ColumnStruct("varchar", "500", false, false));
                tableStrucList[name].Add("NODEVALUE", new ColumnStruct("varchar", "500", true, false));
                tableStrucList[name].Add("PARENTID", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("ORDERID", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("RESERVE1", new ColumnStruct("varchar", "100", true, false));
                tableStrucList[name].Add("RESERVE2", new ColumnStruct("varchar", "100", true, false));

                // Two columns. ROLECODE is a varchar of 500 rather than an int.
                name = "SYSPURVIEW";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("RESID", new ColumnStruct("int", "4", false, false));
                tableStrucList[name].Add("ROLECODE", new ColumnStruct("varchar", "500", false, false));

                // Three columns: TBLNAME and FIELDNAME are varchars of 256, and CURRENTVALUE is
                // bigint, so each row pairs a table name and a field name with a 64-bit value.
                name = "SYSSEQUENCETBL";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("TBLNAME", new ColumnStruct("varchar", "256", false, false));
                tableStrucList[name].Add("FIELDNAME", new ColumnStruct("varchar", "256", false, false));
                tableStrucList[name].Add("CURRENTVALUE", new ColumnStruct("bigint", "8", false, false));

                // The only table keyed by a Chinese name. OrdinalIgnoreCase has no case to fold
                // for these characters, so a lookup must use exactly this string. All five columns
                // except ID have the third flag true.
                name = "工单功能集成配置表";
                tableStrucList.Add(name, new Dictionary<string, ColumnStruct>(StringComparer.OrdinalIgnoreCase));
                tableStrucList[name].Add("ID", new ColumnStruct("bigint", "4", false, true));
                tableStrucList[name].Add("组名", new ColumnStruct("varchar", "50", true, false));
                tableStrucList[name].Add("标签名称", new ColumnStruct("varchar", "100", true, false));
                tableStrucList[name].Add("视图模块", new ColumnStruct("varchar", "200", true, false));
                tableStrucList[name].Add("显示顺序", new ColumnStruct("int", "4", true, false));


                // Returns the freshly built map. A caller reading several tables can keep this one
                // reference, since each new read of OMSTableList repeats all 17 table builds.
                return tableStrucList;
            }
        }
        /// <summary>
        /// Seven lower-case config file names. List&lt;string&gt;.Contains uses default
        /// case-sensitive equality, so "ConnectionString.xml" would not match unless the caller
        /// lower-cases the name first.
        /// </summary>
        public static List<string> serviceInitExclusionList = new List<string>() { "connectionstring.xml", "auxdataconfig.xml", "cityomsadminrole.xml", "eventconfig.xml", "patrolconfig.xml", "traceconfig.xml", "timerrequest.xml" };
        /// <summary>
        /// Maps three lower-case file names to a label, with the default case-sensitive comparer. A
        /// repeated key in this initializer would throw during the type's static initialization,
        /// surfacing as TypeInitializationException when the class's static fields are first used.
        /// </summary>
        public static Dictionary<string, string> serviceInitNameList = new Dictionary<string, string>() 
        {
            {"messageserviceassembly.xml","短信发送服务"},{"baiduapiconfig.xml", "百度地名定位"},{"cityserverproxy.xml","代理服务"}
        };
        /// <summary>
        /// Holds the same three entries as serviceInitNameList plus four more, seven in all.
        /// web4config.xml maps to its own mixed-case spelling, and two keys are .json files rather
        /// than .xml. The two dictionaries are separate objects, so editing one leaves the other
        /// unchanged.
        /// </summary>
        public static Dictionary<string, string> serviceInitNameList_Web5 = new Dictionary<string, string>() 
        {
            {"messageserviceassembly.xml","短信发送服务"},{"baiduapiconfig.xml", "百度地名定位"},{"cityserverproxy.xml","代理服务"},
            {"web4config.xml", "Web4Config.xml"},{"trans_params.json", "投影转换参数"},{"trans_paramsv3.json", "投影转换参数V3"},{"hik_api_config.xml", "海康视频对接"}
        };
        /// <summary>
        /// Four names kept in their own mixed case. Contains matches them case-sensitively, so
        /// "oms" or "projects" would not be found in this list.
        /// </summary>
        public static List<string> solutionNameExclusionList = new List<string>() { "BufFile", "CityInterface", "OMS", "Projects" };
        public static List<string> webGISMenuIconExclusionList = new List<string>() 
        {
            "assets/images/arrow/*", "assets/images/bdimg/*", "assets/images/button/*", "assets/images/events/*", "assets/images/factory/*", "assets/images/file/*", "assets/images/login/*",  "assets/images/logo/*",
"assets/images/mapicons/*", "assets/images/MouseIcon/*", "assets/images/picturewall/*",  "assets/images/plot/*", "assets/images/scrollbar/*", "assets/images/scrollbar/tool/*", "assets/images/tool/*",
"assets/images/topiclayer/subtype/*", "assets/images/topiclayer/booster.png", "assets/images/topiclayer/engineerevent_doing.png", "assets/images/topiclayer/engineerevent_finish.png", "assets/images/topiclayer/engineerevent_wait.png",
"assets/images/topiclayer/jcsmonitor.png", "assets/images/topiclayer/maintenanceevent_doing.png", "assets/images/topiclayer/maintenanceevent_finish.png", "assets/images/topiclayer/maintenanceevent_wait.png", "assets/images/topiclayer/maintenanceman_off.png",
"assets/images/topiclayer/maintenanceman_on.png", "assets/images/topiclayer/patrol_off.png", "assets/images/topiclayer/patrol_on.png", "assets/images/topiclayer/patrolevent_doing.png", "assets/images/topiclayer/patrolevent_finish.png", "assets/images/topiclayer/patrolevent_wait.png",
"assets/images/topiclayer/rawwater.png", "assets/images/topiclayer/reade_on.png", "assets/images/topiclayer/reader_off.png", "assets/images/topiclayer/servicecar_off.png", "assets/images/topiclayer/servicecar_on.png", "assets/images/topiclayer/serviceoffice.png",
"assets/images/topiclayer/videopoint.png", "assets/images/topiclayer/watchpoint.png", "assets/images/topiclayer/waterfactory.png",
"assets/images/workPlat/*",

"assets/images/1.png", "assets/images/2.png", "assets/images/3.png", "assets/images/about.png", "assets/images/add.png", "assets/images/arrowRight.png", "assets/images/arrow_down.png", "assets/images/arrow_up.png", "assets/images/a_down.png",
"assets/images/a_right.png", "assets/images/back.png", "assets/images/ball_pink.png", "assets/images/basemap_imagery.jpg", "assets/images/basemap_imagery_with_labels.png", "assets/images/basemap_streets.jpg", "assets/images/basemap_topographic.jpg",
"assets/images/bigLocatorPoint.png", "assets/images/booster.png", "assets/images/bpause.png", "assets/images/bplay.png", "assets/images/br.png", "assets/images/breplay.png", "assets/images/bstop.png", "assets/images/b_cutmap.png",
"assets/images/b_eraser.png", "assets/images/cam.png", "assets/images/camera.png", "assets/images/car.png", "assets/images/chart2.png", "assets/images/chat.png", "assets/images/checked.png", "assets/images/clock.png",
"assets/images/close.png", "assets/images/closebutton.png", "assets/images/closebutton_w.png", "assets/images/cn.png", "assets/images/company.png", "assets/images/connect.png", "assets/images/Context_menu11.png", "assets/images/cross_cursor.png",
"assets/images/dayinshezhi.png", "assets/images/dbprocessView.png", "assets/images/de.png", "assets/images/defaultBasemapIcon.png", "assets/images/defaultBasemapIcon_back.png", "assets/images/default_user.png", "assets/images/delete.png",
"assets/images/delete_Over.png", "assets/images/dingwei.png", "assets/images/down.png", "assets/images/download.png", "assets/images/download_small.png", "assets/images/DragScrollingCanvas.png", "assets/images/drain.png", "assets/images/Edit.png",
"assets/images/EditOver.png", "assets/images/edit_addtoselection.png", "assets/images/edit_attachments.png", "assets/images/edit_autocompletepolygontool.png", "assets/images/edit_cancel.png", "assets/images/edit_extenttool.png",
"assets/images/edit_freehandpolygontool.png", "assets/images/edit_freehandpolylinetool.png", "assets/images/edit_genericdocument.png", "assets/images/edit_linetool.png", "assets/images/edit_markertool.png", "assets/images/edit_newselection.png",
"assets/images/edit_polygontool.png", "assets/images/edit_polylinetool.png", "assets/images/edit_removefromselection.png", "assets/images/edit_submit.png", "assets/images/EffectsTransparency16.png", "assets/images/es.png", "assets/images/exclamation.png",
"assets/images/eyes.png", "assets/images/fanhui2v.png", "assets/images/fault.png", "assets/images/file.png", "assets/images/file_upload.png", "assets/images/flagImg.png", "assets/images/flow.png", "assets/images/folder.png",
"assets/images/folderClose.png", "assets/images/folderOpen.png", "assets/images/folder_add.png", "assets/images/folder_open.png", "assets/images/fr.png", "assets/images/gastitle.png", "assets/images/get_flash_player.gif", "assets/images/globe.png",
"assets/images/glowpoint.swf", "assets/images/gridview.png", "assets/images/group-layer.png", "assets/images/gyt.png", "assets/images/hide_over.png", "assets/images/hide_up.png", "assets/images/history.png", "assets/images/info.png",
"assets/images/inspection_SummaryStat1.png", "assets/images/it.png", "assets/images/i_about.png", "assets/images/i_allArea.png", "assets/images/i_basemap.png", "assets/images/i_clear_search.png", "assets/images/i_column.png",
"assets/images/i_curwinrect.png", "assets/images/i_directions.png", "assets/images/i_draw_circle.png", "assets/images/i_draw_curArea.png", "assets/images/i_draw_ellipse.png", "assets/images/i_draw_extent.png", "assets/images/i_draw_freeline.png",
"assets/images/i_draw_freeline2v.png", "assets/images/i_draw_freepoly.png", "assets/images/i_draw_freepoly2v.png", "assets/images/i_draw_fullextent.png", "assets/images/i_draw_line.png", "assets/images/i_draw_line2.png", "assets/images/i_draw_point.png",
"assets/images/i_draw_point2v.png", "assets/images/i_draw_poly.png", "assets/images/i_draw_poly2v.png", "assets/images/i_draw_rect.png", "assets/images/i_draw_rect2v.png", "assets/images/i_draw_text.png", "assets/images/i_expand.png", "assets/images/i_expand2.png",
"assets/images/i_flag.png", "assets/images/i_float.png", "assets/images/i_font_bold.png", "assets/images/i_font_italic.png", "assets/images/i_font_underline.png", "assets/images/i_horizon.png", "assets/images/i_identify2.png", "assets/images/jbxx.png",
"assets/images/jp.png", "assets/images/jrgj.png", "assets/images/l1.png", "assets/images/l2.png", "assets/images/layer.png", "assets/images/LayerDown16.png", "assets/images/LayerRemove16.png", "assets/images/LayerUp16.png", "assets/images/LayerZoomTo16.png",
"assets/images/lcprocessView.png", "assets/images/leftOut.png", "assets/images/leftOver.png", "assets/images/Legend32.png", "assets/images/Legend_popdensity.png", "assets/images/Legend_SheepFire4.png", "assets/images/Legend_unemp.png",
"assets/images/light_off.png", "assets/images/light_on.png", "assets/images/linechart.png", "assets/images/list.png", "assets/images/listFold.png", "assets/images/listicon.png", "assets/images/listUnfold.png", "assets/images/listview.png",
"assets/images/list_b.png", "assets/images/list_s.png", "assets/images/loader.swf", "assets/images/locate.png", "assets/images/logo_.png", "assets/images/map-service.png", "assets/images/MapGIS_k10.png", "assets/images/menutitle.png", 
"assets/images/message.png", "assets/images/move_cursor.png", "assets/images/navigate.png", "assets/images/navigate_w.png", "assets/images/next.png", "assets/images/nobtn.png", "assets/images/normal.png", "assets/images/Noselect.png",
"assets/images/panelBox_arrow_close.png", "assets/images/panelBox_arrow_down.png", "assets/images/panelBox_arrow_open.png", "assets/images/panelBox_arrow_up.png", "assets/images/panorama.png", "assets/images/panoramamarker.png",
"assets/images/patrolpath.png", "assets/images/patrol_end.png", "assets/images/patrol_off.png", "assets/images/patrol_on.png", "assets/images/patrol_start.png", "assets/images/pause.png", "assets/images/people.png", "assets/images/pevent.png",
"assets/images/pickUp.png", "assets/images/pictureFrame.png", "assets/images/pie2.png", "assets/images/play.png", "assets/images/positionLine.png", "assets/images/prev.png", "assets/images/process.png", "assets/images/pumpoff.png", 
"assets/images/pumpon.swf", "assets/images/rensanortitle.png", "assets/images/query.png", "assets/images/query2 .png", "assets/images/r1.png", "assets/images/r2.png", "assets/images/rawwater.png", "assets/images/redpoint.png",
"assets/images/Red_glow.swf", "assets/images/refresh.png", "assets/images/refresh_out.png", "assets/images/refresh_over.png", "assets/images/resize.png", "assets/images/resizeCursorTRBL.gif", "assets/images/result.png", "assets/images/return.png",
"assets/images/rightArrow.png", "assets/images/rightOut.png", "assets/images/rightOver.png", "assets/images/ru.png", "assets/images/rubish.png", "assets/images/save.png", "assets/images/searchicon.png", "assets/images/search_2.png",
"assets/images/search_3.png", "assets/images/select.png", "assets/images/sendMessage.png", "assets/images/set.png", "assets/images/settingStatCondition.png", "assets/images/sjsb.png", "assets/images/smallLocatorPoint.png",
"assets/images/syntitle.png", "assets/images/tabel.png", "assets/images/TableOpen32.png", "assets/images/tag1.png", "assets/images/TagOpenButton_up.png", "assets/images/template.png", "assets/images/thumb.png", "assets/images/thumbnail_1.jpg", 
"assets/images/thumbnail_2.jpg", "assets/images/thumbnail_3.png", "assets/images/thumbnail_4.jpg", "assets/images/Thumbs.db", "assets/images/tip.png", "assets/images/track.png", "assets/images/unchecked.png", "assets/images/up.png",
"assets/images/upright.png", "assets/images/us.png", "assets/images/user.png", "assets/images/Virpage.png", "assets/images/vresize.png", "assets/images/watertitle.png", "assets/images/widgets_close.png", "assets/images/win_close.png",
"assets/images/win_close_over.png", "assets/images/win_max.png", "assets/images/win_max_over.png", "assets/images/win_min.png", "assets/images/win_min_over.png", "assets/images/workplat_bg.png", "assets/images/workState.png", "assets/images/w_addend.png",
"assets/images/w_addstart.png", "assets/images/w_bg_image.png", "assets/images/w_close.png", "assets/images/w_close_.png", "assets/images/w_close_red.png", "assets/images/w_close_red2.png", "assets/images/w_collapse.png", "assets/images/w_collapse_down.png",
"assets/images/w_delete.png", "assets/images/w_down.png", "assets/images/w_drag.png", "assets/images/w_expand.png", "assets/images/w_left.png", "assets/images/w_link.png", "assets/images/w_link_rtl.png", "assets/images/w_max.png", "assets/images/w_min.png",
"assets/images/w_min_.png", "assets/images/w_min_red.png", "assets/images/w_patrol_send_message.png", "assets/images/w_resize.png", "assets/images/w_resizecursor.png", "assets/images/w_resizecursor_rtl.png", "assets/images/w_resize_rtl.png",
"assets/images/w_right.png", "assets/images/w_up.png", "assets/images/xuanzefanwei.png", "assets/images/xzsb.png", "assets/images/ycClose.png", "assets/images/yclogo.png", "assets/images/yellowdot.png", "assets/images/yesbtn.png", 
"assets/images/zoomin.png", "assets/images/zoomout.png", "assets/images/上一页.png", "assets/images/停水用户.png", "assets/images/停水管线.png", "assets/images/失效关断设备.png", "assets/images/定位点.png", "assets/images/止回阀.png", "assets/images/污水厂工艺图.png",
"assets/images/爆管点.png", "assets/images/设备运行状态表.png", "assets/images/资源中心.png", "assets/images/资源装卸点.png", "assets/images/辅助关闭阀门.png", "assets/images/附属数据.png", "assets/images/障碍止回阀.png", "assets/images/需关已关阀门.png",
"assets/images/需关闭阀门.png", "assets/images/需开启阀门.png", "assets/images/chart_column.png", "assets/images/greenpoint.png", "assets/images/i_thematic.png.png", "assets/images/lightline.png", "assets/images/orangepoint.png", "assets/images/stop.png",
"assets/images/table.png", "assets/images/yellowline.png",
"assets/images/TitleButton/*",
        };

    }
}
