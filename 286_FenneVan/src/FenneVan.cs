/*
 * Pulls user records and monthly billing records from a remote service as lists of DataTables.
 * Each public query method builds an Oracle-style SQL string and hands it to getTabBySql.
 * getTabBySql opens a Service proxy at the address held in SUrl, counts the rows, and then fetches
 * them in fixed-size pages by rownum. The only shared state is that URL, which the constructor
 * sets and each fetch reads. Callers get one DataTable per page rather than one combined table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using FenneVan.ThinkerService;
namespace FenneVan
{
    public class FenneVan
    {
        /// <summary>
        /// Endpoint for the Service proxy that getTabBySql builds on each call; it is read once at
        /// the start of a fetch, so a change only affects later queries.
        /// </summary>
        private string _sUrl;

        public string SUrl
        {
            get { return _sUrl;}
            set { _sUrl = value;}
        }
        /// <summary>
        /// Fallback endpoint the constructor uses when it receives an empty string.
        /// </summary>
        private string defaultUtl = "http://billing-service.example/bsService/Service.asmx";
        public FenneVan(string _url)
        {
            // Only the exact empty string selects the default; a null argument is not equal to ""
            // and is stored as given.
            if (_url != "") {
                SUrl = _url;
            }
            else {
                SUrl = defaultUtl;
            }
        }
        /// <summary>
        /// Returns every row of the user query, split into pages of 10000 rows; when no user
        /// matches, getTabBySql computes zero pages and the list is empty.
        /// </summary>
        public List<DataTable> getUserInfo()
        {
            List<DataTable> userInfos = new List<DataTable>();
            // The outer select only renames columns to display labels. The inner select joins the
            // user table to its lookup tables, and (+) marks outer joins for station, valve and
            // regulator, so users lacking those still appear. Every other join is inner and drops
            // users whose id has no match in that table. Numeric state codes are turned into text
            // with decode, and a code not listed in a decode comes out as null.
            string sql = @"
            select C_USER_ID 新编号,C_OLD_USER_ID 用户编号,C_CARD_NUMBER 磁卡号,C_APPLICATION_ID 报装申请号,C_USER_NAME 用户名称,C_USER_ADDRESS 用户住址,N_AMOUNT 账户余额,C_IDENTITY_CARD 身份证,C_USER_PHONE 电话,C_HOUSE_PROPERTY_CARD 自编号,N_HOUSING_AREA 住房面积,C_USES_CARD_NUMBER 使用证号,C_CONTRACT_NUMBER 合同号,D_CONTRACT_DATE 合同日期,C_USER_NAME_CZY 操作员,D_USER_OPERATION_DATE 操作日期,N_USER_STATE 用户状态,N_USER_PRESTORE_STATE 预存状态,C_COMPANY_NAME 公司名称,C_AREA_NAME 区域名称,C_PROPERTIES_NAME 性质,C_BOOK_NAME 抄表本,N_ORDER_NUM1 抄表本序号1,N_ORDER_NUM2 抄表本序号2,C_MODEL_NAME 计量器型号,C_MANUFACTURERS_NAME 计量器生产厂家,C_METER_NUMBER 计量器编号,N_METER_DEGREES 计量器读数,N_USER_COUNT 计量器使用人数,N_REMISSION 加减量,N_CHANGE_METER 计量器更换量,N_ENTER_TYPE 录入类型,N_ENTER_STATE 录入状态,C_METER_READER_NAME 抄表员,N_METER_TYPE 计量器类型,N_GROUP_ID 团缴,C_USER_REMARK 用户备注,N_BUY_COUNT 当前购买次数,N_BUY_SUM_COUNT 总购买次数,N_BUY_SUM_DOSAGE 总购买量,N_USER_INSTAL_AMOUNT 预付费,N_METER_DIRECTION 进出方向,C_USER_TEL 电话号码 
 from       
  (select t.C_USER_ID,
          t.n_company_id,
       t.C_CARD_NUMBER,
       t.C_APPLICATION_ID,
       t.C_USER_NAME,
       t.C_USER_ADDRESS,
      --xq.C_COMMUNITY_NAME,
       t.N_AMOUNT,
       t.C_IDENTITY_CARD,
       t.C_USER_PHONE,
       t.C_HOUSE_PROPERTY_CARD,
       t.N_HOUSING_AREA,
       t.C_USES_CARD_NUMBER,
       t.C_PRESSURE_REGULATOR,
       t.C_CONTRACT_NUMBER,
       t.D_CONTRACT_DATE,
       suser.c_user_name c_user_name_czy,
           bank.c_bank_name,
       t.D_USER_OPERATION_DATE,
       decode(t.N_USER_STATE,
              0,
              '停表',
              1,
              '正常',
              2,
              '拆表',
              3,
              '迁表保户',
              4,
             '停水',
              5,
              '未开水(允许)',
              6,
              '未通水',  
              7,
              '未开户',
              8,
              '正在办理',
              9,
              '销户',
                11,
               '欠费停水',
                12,
                '欠费堵水') N_USER_STATE, --用户状态
       decode(t.N_USER_STATE,6,'未通水安检','已通水安检') TQAJ, --通水安检专题
       decode(t.N_USER_PRESTORE_STATE, 0, '不预存', 1, '预存') N_USER_PRESTORE_STATE,
       comp.c_company_name,
       area.c_area_name,
       re.c_regulator_model,
       book.c_book_name,
       book.n_book_id,
       t.N_ORDER_NUM1,
       t.N_ORDER_NUM2,
       t.C_PARENT_USER_ID,
       t.C_OLD_USER_ID,
       t.C_CHECK_METER_ID,
       m.c_model_name,
       man.c_manufacturers_name,
       t.C_METER_NUMBER,
       t.N_METER_DEGREES,
       t.C_METER_ADDRESS,
       pro.c_properties_name,
       t.D_METER_PRODUCTION_DATE,
       t.D_METER_INSTALL_DATE,
       t.D_METER_OPENED_DATE,
       t.N_METER_VALIDITY_TIME,
       t.N_USER_COUNT,
       t.C_HOUSE,
       t.C_UNIT,
       t.C_FLOOR,
        t.C_OPENED_OPERATOR,
       t.N_INSTALL_INIT_DEGREES,
       t.N_OPENED_INIT_DEGREES,
       t.C_OPENED_REMARK,
       t.N_REMISSION,
       t.N_CHANGE_METER,
       t.N_MINIMUM,
       decode(t.N_MIX_STATE, 0, '正常', 1, '混合') N_MIX_STATE,
       decode(t.N_TAX_STATE, 0, '正常', 1, '增值税') N_TAX_STATE,
       decode(t.N_ENTER_TYPE,
              0,
              '不限制',
              1,
              '每月',
              2,
              '季抄A',
              3,
              '季抄B',
              4,
              '季抄C') N_ENTER_TYPE,
       decode(t.N_ENTER_STATE, 0, '不能录入', 1, '可以录入') N_ENTER_STATE,
       mr.c_meter_reader_name,
       ty.c_meter_type N_METER_TYPE,
       sit.c_station_name,
       v.c_valve_model,
       t.C_SECURITY_CARD,
       t.N_GROUP_ID,
       decode(t.N_CHECK_STATE, 0, '正常', 1, '需检查') N_CHECK_STATE,
       t.C_USER_REMARK,
       t.N_BUY_COUNT,
       t.N_BUY_SUM_COUNT,
       t.N_BUY_SUM_DOSAGE,
       
      
       t.C_USER_TEL,
       t. C_USER_BANK_ACCOUNT,
       t.N_USER_INSTAL_AMOUNT,
       decode(t.N_METER_DIRECTION,0,'无此信息',1,'左进右出',2,'右进左出') N_METER_DIRECTION,
       --bank.C_BANK_NAME,
       decode(t.N_BANK_STATE,0,'否',1,'是',2,'托收') N_BANK_STATE,
       --times.n_date,
       suser.c_user_name n_plan_opened_operator,
       v.c_valve_no 
  from YX_USER t,
 qx_systemuser suser,
               
               qx_company comp,
               
               yx_area area,
               
               yx_book book,
               
               yx_model m,
               
               yx_manufacturers man,
               
               yx_properties pro,
               
               yx_meter_reader mr,
               
               yx_station sit,       
               
               --yx_valve va,
               
               yx_bank bank,
               
               --YX_COMMUNITY xq,
							 
               --(select* from yx_bank_detail_time t where t.n_state=0)  times,

               --qx_systemuser s2,

               yx_valve v,

               yx_meter_type ty,
               yx_regulator re
               
         where t.N_USER_OPERATOR_ID = suser.n_systemuser_id
           and t.n_company_id = comp.n_company_id
            and bank.n_bank_id=t.n_bank_id
           and area.n_area_id = t.n_area_id
           and book.n_book_id = t.n_book_id
           --and t.N_COMPANY_ID=xq.N_COMPANY_ID
           --and t.N_AREA_ID=xq.N_AREA_ID
           --and t.N_COMMUNITY_ID=xq.N_COMMUNITY_ID
           --and book.N_BOOK_METER_READER_ID = mr.n_meter_reader_id
            and t.N_user_METER_READER_ID = mr.n_meter_reader_id
           and m.n_model_id = t.n_model_id
           and man.n_manufacturers_id = t.n_manufacturers_id
           and pro.n_properties_id = t.n_properties_id
           --and t.c_user_id=times.c_user_id(+)
           --and t.n_user_meter_reader_id = mr.n_meter_reader_id
           and t.n_station_id = sit.n_station_id(+)
           --and t.n_valve_id = va.n_valve_id(+)
           --and t.n_plan_opened_operator = s2.n_systemuser_id(+)
           and t.n_valve_id=v.n_valve_id(+)
           and t.n_meter_type = ty.n_meter_type
           and t.n_regulator_id = re.n_regulator_id(+))";
            // With a page size of 10000, for example, 23456 users arrive as three tables of 10000,
            // 10000 and 3456 rows.
            userInfos = getTabBySql(sql, 10000);

            return userInfos;
        }
        /// <summary>
        /// Returns the billing rows whose yf equals month, paged like getUserInfo; month is
        /// compared as text, so it must match the stored format exactly.
        /// </summary>
        public List<DataTable> getBusData(string month)
        {
            List<DataTable> busInfos = new List<DataTable>();
            // Innermost, two branches are joined with union all. Rows with n_calculation_way 0
            // keep their readings and amounts, while rows with way 3 are grouped and add only tzl
            // and zhje, with qd, zd and sjyl fixed at 0. The next level outer-joins invoices in
            // state 1 by fpid and groups again, summing readings and amounts, so branch rows that
            // agree on every grouping column merge into one. fy sums yx_detail amounts per user
            // and month by n_cost_id, and only cost id 1 feeds dj.
            string sql = @"select yhbh 用户编号,ckh 磁卡号,yhmc 用户名称,yhzz 用户住址,qbbh 水表编号,C_OLD_USER_ID 旧编号,qbxh 水表型号,yqxz 用水性质,dj 单价,yf 月份,syy 收银员,QD 起度,ZD 止度,sjyl 实际用量,tzl 调整量,qf 水费,wyj 违约金,szyf 水资源费,wsclf 污水处理费,zhje 合计金额,cby 抄表员,cbrq 抄表日期,sfrq 收费日期,sfyf 收费月份,zffs 支付方式,decode(yxbz,0,'未收',1,'已收',9,'未扎帐') 有效标志,fpje 发票金额,scye 上次余额,bcye 本次余额,fpbbh 发票版本号,fph 发票号,zph 支票号,lsh 流水号,zzbz 扎帐标志,C_USER_PHONE 联系电话,c_user_remark 用户备注,gsbz 录入方式 from (select gs,
       qh,
       cbbh,
       cbyid,
       cb.yhbh,
       yhzl.C_OLD_USER_ID,
       ckh,
       yhmc,
       yhzz,
       qbbh,
       cb.qbkj,
       kj.c_model_name qbxh,
       cb.yqxz xzdm,
       xz.c_properties_name yqxz,
       dj,
       cb.yf,
       decode(cb.syy, '', 0, cb.syy) syyid,
       decode(syy.c_cashier_name, '', '未收', syy.c_cashier_name) syy,
       qd,
       zd,
       sjyl,
       tzl,
       qf,
       wyj,
       wsclf,fbf,
       szyf,
       zhje,
       cb.cby czyid,
       yh.c_user_name cby,
       cbrq,
       sfrq,
       sfyf,
       decode(cb.zffs, '', '9', cb.zffs) zffsid,
       decode(zffs, 0, '代收', 1, '现金', 2, '支票', 3, '预存', '未收') zffs,
       yxbz,
       fpje,
       scye,
       bcye,
       fpbbh,
       fph,
       zph,
       lsh,
       zzbz,
       zzbzid,
     yhzl.C_USER_PHONE,
       yhzl.c_user_remark,
       cb.gsbz
  from (select gs,
               qh,
               cbbh,
               cbyid,
               yhbh,
               ckh,
               yhmc,
               yhzz,
               qbbh,
               qbkj,
               yqxz,
               yqtype,
               yf,
               syy,
               sum(qd) qd,
               sum(zd) zd,
               sum(sjyl) sjyl,
               sum(tzl) tzl,
               sum(zhje) zhje,
               cby,
               max(cbrq) cbrq,
               sfrq,
               sfyf,
               zffs,
               yxbz,
               nvl(fpje, 0) fpje,
               nvl(scye, 0) scye,
               nvl(bcye, 0) bcye,
               nvl(fpbbh, '') fpbbh,
               nvl(fph, '') fph,
               nvl(zph, '') zph,
               nvl(lsh, '') lsh,
               decode(zzbz, 0, '未扎帐', 1, '已扎帐', '') zzbz,
               decode(zzbz, '', 9, zzbz) zzbzid,
               decode(gsbz,1,'估录',0,'正常') gsbz
          from (select s.n_company_id                gs,
                       s.n_area_id                   qh,
                       s.n_book_id                   cbbh,
                       s.n_situation_meter_reader_id cbyid,
                       --u.N_USER_METER_READER_ID      cbyid,
                       s.c_user_id                   yhbh,
                       s.c_card_number               ckh,
                       s.c_user_name                 yhmc,
                       s.c_user_address              yhzz,
                       s.c_meter_number              qbbh,
                       s.n_model_id                  qbkj,
                       s.n_properties_id             yqxz,
                       p.n_properties_type           yqtype,
                       s.c_situation_use_month       yf,
                       s.n_situation_cashier_id      syy,
                       s.n_degrees_start             qd,
                       s.n_degrees_end               zd,
                       s.n_real_dosage               sjyl,
                       0                             tzl,
                       s.n_amount                    zhje,
                       s.N_SITUATION_METER_READER_ID     cby,
                       --u.N_USER_METER_READER_ID      cby,
                       s.D_METER_READING_DATE  cbrq,
                       s.d_charge_date               sfrq,
                       s.c_situation_charge_month    sfyf,
                       s.n_payment_way               zffs,
                       s.n_charge_state              yxbz,
                       s.n_invoice_id                fpid,
                       s.N_ESTIMATE_STATE            gsbz
                  from yx_situation s , yx_user u,yx_properties p 
                 where s.c_user_id = u.c_user_id and s.n_calculation_way = 0  and p.n_properties_id=s.n_properties_id
                union all
                select    s.n_company_id                gs,    
               s.n_area_id                   qh,
               s.n_book_id                   cbbh,
               s.n_situation_meter_reader_id cbyid,
              -- u.N_USER_METER_READER_ID      cbyid,
               s.c_user_id                   yhbh,
               s.c_card_number               ckh,
               s.c_user_name                 yhmc,
               s.c_user_address              yhzz,
               s.c_meter_number              qbbh,
               s.n_model_id                  qbkj,
               s.n_properties_id             yqxz,
                p.n_properties_type           yqtype,
               s.c_situation_use_month       yf,
               s.n_situation_cashier_id      syy,
               0             qd,
               0               zd,
               0                    sjyl,
               sum(decode(n_calculation_way,3,s.n_real_dosage,0))             tzl,
               sum(decode(n_calculation_way,3,s.n_amount,0))             zhje,
               --max(decode(n_calculation_way,3,s.N_SITUATION_METER_READER_ID,0)) cby,
               u.n_user_meter_reader_id cby,
               max(decode(n_calculation_way,0,s.D_METER_READING_DATE ,to_date('1900-01-01','yyyy-MM-dd HH24:mi:ss')))       cbrq,
               s.d_charge_date               sfrq,
               s.c_situation_charge_month    sfyf,
               s.n_payment_way               zffs,
               s.n_charge_state              yxbz,
               s.n_invoice_id                fpid,
               s.N_ESTIMATE_STATE            gsbz
          from yx_situation s, yx_user u,yx_properties p 
         where s.c_user_id = u.c_user_id and s.n_calculation_way in (3) and p.n_properties_id=s.n_properties_id
         group by s.n_company_id,
                                  s.n_area_id,
                                  s.n_book_id,
                                  n_situation_meter_reader_id,
                                  s.c_user_id,
                                  s.c_card_number,
                                  s.c_user_name,
                                  u.n_user_meter_reader_id,
                                  s.c_user_address,
                                  s.c_meter_number,
                                  s.n_model_id,
                                    p.n_properties_type,
                                  s.n_properties_id,
                                  c_situation_use_month,
                                  n_situation_cashier_id,
                                  d_charge_date,
                                  c_situation_charge_month,
                                  n_payment_way,
                                  n_charge_state,
                                  n_invoice_id,
                                  s.N_ESTIMATE_STATE) qk,
               (select i.n_invoice_id             fpid,
                       i.n_invoice_amount         fpje,
                       i.n_last_balance           scye,
                       i.n_now_balance            bcye,
                       i.c_invoice_version_number fpbbh,
                       i.c_invoice_number         fph,
                       i.c_check_number           zph,
                       i.n_swift_number           lsh,
                       i.n_invoice_over_state     zzbz
                  from yx_invoice i 
                 where i.n_invoice_state = 1 ) fp
         where qk.fpid = fp.fpid(+)
         group by gs,qh,
                  cbbh,
                  cbyid,
                  yhbh,
                  ckh,
                  yhmc,
                  yhzz,
                  qbbh,
                  qbkj,
                  yqxz,
                  yf,
                  syy,
                  cby,
                  yqtype,
                  sfrq,
                  sfyf,
                  zffs,
                  yxbz,
                  fpje,
                  scye,
                  bcye,
                  fpbbh,
                  fph,
                  zph,
                  lsh,
                  zzbz,gsbz) cb,
                 
       (select d.c_user_id yhbh,
               d.c_detail_use_month yf,
               sum(decode(d.n_calculation_way,
                          0,
                          decode(d.n_cost_id, 1, d.n_detail_price, 0),
                          0)) dj,
               sum(decode(d.n_cost_id, 1, d.n_detail_amount, 0)) qf,
               sum(decode(d.n_cost_id, 2, d.n_detail_amount, 0)) wyj,
               sum(decode(d.n_cost_id, 4, d.n_detail_amount, 0)) wsclf,
               sum(decode(d.n_cost_id, 28, d.n_detail_amount, 0)) szyf,
               sum(decode(d.n_cost_id,41,d.n_detail_amount,0))  fbf
          from yx_detail d 
           where d.n_calculation_way=0
         group by d.c_user_id, d.c_detail_use_month) fy,
       yx_model kj,
       yx_properties xz,
       qx_systemuser yh,
       yx_cashier syy,
       yx_user yhzl
 where cb.yhbh = fy.yhbh(+)
   and cb.yhbh=yhzl.c_user_id
   and cb.yf = fy.yf(+)
   and cb.qbkj = kj.n_model_id
   and cb.yqxz = xz.n_properties_id
   and cb.syy = syy.n_cashier_id(+)
   and cb.cbyid = yh.n_systemuser_id and cb.yf ='" + (month ?? "").Replace("'", "''") + @"')
   ";
            // The month filter is already part of sql: its value was inserted with each single
            // quote doubled, so it cannot close the literal early, and a null month was first
            // turned into an empty string.
            busInfos = getTabBySql(sql, 10000);

            return busInfos;
        }
        /// <summary>
        /// Runs sql in two phases over one proxy: a count query sizes the result, then one request
        /// fetches each page. perPageCount must be positive because it divides the row count. Every
        /// page is appended, including a null or empty table if the service returns one.
        /// </summary>
        private List<DataTable> getTabBySql(string sql, int perPageCount)
        {
            // A new proxy is built on every call, so each fetch uses the current SUrl.
            Service conService = new Service();
            conService.Url = SUrl;
            // Timeout is in milliseconds, so 3600000 gives each request up to one hour.
            conService.Timeout = 3600000;
            List<DataTable> list = new List<DataTable>();
            int total = 0;
            int temppage;
            
            // Wrapping the query as a subquery lets the database count its rows without returning
            // them; the count arrives as the first cell of the first row.
            string totalsql = "select count(*) from (" + sql + ")";
            // The count is read as text and parsed, so a non-numeric value makes int.Parse throw
            // here before any page is fetched.
            total = int.Parse(conService.ExcuteGer(totalsql, "", "", "", "SUPER").Rows[0][0].ToString());
            // Ceiling division: 25001 rows at 10000 per page give (25001 + 9999) / 10000 = 3
            // pages. 0 rows give 0 pages, so the loop runs no page query.
            temppage = (total + perPageCount - 1) / perPageCount;

            // Pages are numbered from 1 to match the 1-based rownum bounds below.
            for(int i=1;i <= temppage;i++)
            {
                // rownum is aliased as r in an inner select so the outer where can filter on a
                // range; in Oracle a direct rownum filter with a lower bound above 1 returns
                // nothing. Page i covers r from (i - 1) * perPageCount + 1 to i * perPageCount, so
                // page 2 at 10000 per page spans rows 10001 to 20000.
                string sqlString = @"select *--列

  from (select totTab.*, rownum r
          from (
          " + sql + @" -- 查询语句
          ) totTab
         
         )
 where r >= " + (i * perPageCount - perPageCount + 1).ToString() + " and r <= " + (i* perPageCount).ToString() + "-- 最大记录行";
                DataTable table = new DataTable();
                table = conService.ExcuteGer(sqlString, "", "", "", "SUPER");
                // The guard skips column removal on a null or empty page, which is still added to
                // the list below.
                if(table!=null&&table.Rows.Count>0)
                {
                    // Drops the helper row-number column so each page carries only the query's own
                    // columns; Oracle reports the unquoted alias r as R.
                    table.Columns.Remove("R");
                }
                list.Add(table);
            }
            // Pages are appended in order, so page i of the result sits at index i - 1.
            return list;
        }
    }
}
