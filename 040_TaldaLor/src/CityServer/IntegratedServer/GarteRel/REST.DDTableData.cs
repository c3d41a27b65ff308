/*
 * Answers one WCF web request with a JSON snapshot of current SCADA tag values for a water-supply
 * dashboard. The values are grouped into two plants, two secondary-supply site groups,
 * water-quality points, rural booster pumps and five pipe-network groups. Each group is a list of
 * row objects whose fields are lists of CommonValueItem placeholders, each carrying a site label
 * and a tag ID. After all rows are built, one query loads the newest readings for every listed tag
 * into a single DataTable, and FillItem turns each placeholder into a filled item by looking it up
 * there. The only state is the result object and that table, both local to the call.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;

using Newtonsoft.Json;

using NPOI.XSSF.UserModel;
using NPOI.XSSF.Streaming;
using NPOI;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;

using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;

using CityServer.Lawer;

namespace CityServer.IntegratedServer.GarteRel
{
    public partial class REST : IREST
    {

        /// <summary>
        /// Builds the dashboard snapshot in three stages: a fixed layout of tag IDs, one query for
        /// the latest reading of those tags, then a fill pass that also derives some plant flows.
        /// Each stage has its own catch with a message prefix (E-1, E-2, E-3), so the prefix shows
        /// which stage failed. On failure the partly built result is still serialized, with success
        /// set to false.
        /// </summary>
        public System.ServiceModel.Channels.Message GetDDTableDataNew()
        {
            // The result object is built before any try block, so every failure path can still
            // serialize it. success stays unset until the very end of the method.
            supportClasses.GetDDTableDataNewResult result = new supportClasses.GetDDTableDataNewResult();
            
            // Nothing in this block reads data; it only creates objects and calls Add on their
            // list fields. Every list used here must already exist when its owning item is
            // constructed, because no code below assigns one. A missing list would throw
            // NullReferenceException on its first Add, and the request would end in the E-1 branch
            // with only the rows added before that point.
            try
            {
                // factory[0] is the second plant and factory[1] is the third plant. The fill loop
                // picks its derivation rules by list index, not by stationName, so adding,
                // removing or reordering plants changes which formulas run.
                supportClasses.FactoryItem ht1508 = new supportClasses.FactoryItem();
                // This stationName is display text only. No code in this method compares it or
                // branches on it, so the plant can be renamed here without touching any derivation
                // in the fill stage.
                ht1508.stationName = "第二水厂";
                // Each CommonValueItem carries a site name and a tag ID. The tag ID must also
                // appear in the IN list of the query below; otherwise FillItem has no row for it
                // in dt2.
                ht1508.jinShuiLiuLiang.Add(new supportClasses.CommonValueItem("第二水厂", "359", "标签", "", ""));

                // The cumulative inflow of this plant is a single tag, read as is. Unlike the
                // instantaneous inflow of the plant at index 1, no rule in the fill stage rewrites
                // jinShuiZongLiang for either index, so the value in the JSON is exactly what
                // FillItem returns for tag 360.
                ht1508.jinShuiZongLiang.Add(new supportClasses.CommonValueItem("第二水厂", "360", "标签", "", ""));

                // Tag 353 becomes chuShuiLiuLiangCW[0]. For index 0 it is one operand of the
                // computed total outflow, and the unit of this item is the one copied onto that
                // total. It must therefore stay the first entry of this list; an entry inserted
                // ahead of it would silently change both the sum and the unit.
                ht1508.chuShuiLiuLiangCW.Add(new supportClasses.CommonValueItem("第二水厂", "353", "标签", "", ""));

                // Tag 349 becomes chuShuiLiuLiangNW[0], the other operand of the index-0 total.
                // Index 0 reads this slot straight from its tag, while index 1 computes the same
                // slot from other readings, so the two plants treat this list in opposite ways
                // even though both are built here.
                ht1508.chuShuiLiuLiangNW.Add(new supportClasses.CommonValueItem("第二水厂", "349", "标签", "", ""));

                // The cumulative outflow lists take no part in any derivation. Each entry is
                // passed through FillItem once and stored, so entries can be added or removed here
                // without breaking the fill loop, as long as each new tag is also present in the
                // query's IN list.
                ht1508.chuShuiZongLiangCW.Add(new supportClasses.CommonValueItem("第二水厂", "354", "标签", "", ""));

                ht1508.chuShuiZongLiangNW.Add(new supportClasses.CommonValueItem("第二水厂", "350", "标签", "", ""));

                // Tags 351 and 352 are also set on the third plant's diversion lists, so both
                // plants are filled from the same dt2 rows for these two readings. For index 0 the
                // diversion flow is a plain lookup and is not subtracted anywhere; only index 1
                // uses it inside a formula.
                ht1508.yinShuiLiuLiang.Add(new supportClasses.CommonValueItem("第二水厂", "351", "标签", "", ""));

                ht1508.yinShuiZongLiang.Add(new supportClasses.CommonValueItem("第二水厂", "352", "标签", "", ""));

                // Each entry of chuShuiYaLi, including the untagged one added next, is handed to
                // FillItem by the i8 loop and stored in place. The JSON therefore shows whatever
                // FillItem returns for each entry, in the order they are added here.
                ht1508.chuShuiYaLi.Add(new supportClasses.CommonValueItem("第二水厂", "348", "标签", "", ""));
                // This list holds two entries, and the second one has an empty tag ID. The JSON
                // array therefore has two elements, even though only the first is bound to a tag
                // here.
                ht1508.chuShuiYaLi.Add(new supportClasses.CommonValueItem("第二水厂", "", "标签", "", ""));

                // This entry is built with "无" as the third argument instead of "标签", and with an
                // empty tag ID. No branch in this method reads that third argument. The i9 loop
                // passes this item to FillItem exactly like the third plant's entry bound to tag
                // 13.
                ht1508.jinShuiZhuoDu.Add(new supportClasses.CommonValueItem("第二水厂", "", "无", "", ""));

                // The second plant's remaining readings (tags 356, 355, 358 and 357) sit in
                // separate lists with one entry each. Each list is filled by its own loop, so a
                // value's position in the JSON depends on the field it is added to, not on its tag
                // number.
                ht1508.chuShuiZhuoDu.Add(new supportClasses.CommonValueItem("第二水厂", "356", "标签", "", ""));

                ht1508.chuShuiPH.Add(new supportClasses.CommonValueItem("第二水厂", "355", "标签", "", ""));

                ht1508.chuShuiClO2.Add(new supportClasses.CommonValueItem("第二水厂", "358", "标签", "", ""));

                ht1508.dianDaoLv.Add(new supportClasses.CommonValueItem("第二水厂", "357", "标签", "", ""));

                // Tags 500 and 501 appear near the end of the query's IN list, well apart from
                // this plant's other tags. When a plant's tags are checked against that list, the
                // whole list has to be searched, not only the block where the plant's other IDs
                // appear.
                ht1508.yeWei1.Add(new supportClasses.CommonValueItem("第二水厂", "500", "标签", "", ""));

                ht1508.yeWei2.Add(new supportClasses.CommonValueItem("第二水厂", "501", "标签", "", ""));

                // This slot gets an empty tag ID because the fill loop computes its value for
                // factory index 0. The value is CW[0] + NW[0], and the slot is not read from a
                // tag.
                ht1508.chuShuiLiuLiang.Add(new supportClasses.CommonValueItem("第二水厂", "", "标签", "", ""));

                // Adding this plant first makes it factory[0]. The third plant's inflow unit is
                // taken from factory[i - 1].jinShuiLiuLiang[0], so this Add has to stay ahead of
                // the one for ht1509, and this plant's inflow list must keep at least one entry.
                result.factory.Add(ht1508);
                
                // The third plant's item has a different shape from the second plant's. Its CW
                // lists hold two entries each, two of its slots are computed (jinShuiLiuLiang and
                // chuShuiLiuLiangNW), and it is the only plant given a chuShuiZongLiang entry.
                supportClasses.FactoryItem ht1509 = new supportClasses.FactoryItem();
                ht1509.stationName = "第三水厂";
                // This slot gets an empty tag ID because the fill loop replaces it with the sum of
                // tags 11, 570 and 571. Those three tags are read straight from dt2 and are not
                // configured in this layout.
                ht1509.jinShuiLiuLiang.Add(new supportClasses.CommonValueItem("第三水厂", "", "标签", "", ""));

                // Cumulative inflow is read from tag 513, while the instantaneous inflow in the
                // slot above is a sum of three other tags. No code here ties the two values
                // together, so they can disagree without any check noticing.
                ht1509.jinShuiZongLiang.Add(new supportClasses.CommonValueItem("第三水厂", "513", "标签", "", ""));

                // Tag 481 becomes chuShuiLiuLiangCW[0]. The NW derivation subtracts it, and it
                // also supplies the unit copied onto the computed in-plant slot, because i3 is 0
                // for the single NW entry.
                ht1509.chuShuiLiuLiangCW.Add(new supportClasses.CommonValueItem("第三水厂", "481", "标签", "", ""));
                // The order of these two outflow entries matters. The derivation for the in-plant
                // outflow subtracts chuShuiLiuLiangCW[0] and [1] by index, so this list must keep
                // at least two entries.
                ht1509.chuShuiLiuLiangCW.Add(new supportClasses.CommonValueItem("第三水厂", "480", "标签", "", ""));

                // This in-plant outflow slot is computed, not read. For factory index 1 the fill
                // loop overwrites it with total outflow minus both outside outflows minus the
                // diversion flow.
                ht1509.chuShuiLiuLiangNW.Add(new supportClasses.CommonValueItem("第三水厂", "", "标签", "", ""));

                // Two cumulative outside-outflow tags, 415 and 414, are configured for this plant.
                // The i4 loop fills each one on its own. Unlike the instantaneous outside
                // outflows, they are never combined with each other or with any other value.
                ht1509.chuShuiZongLiangCW.Add(new supportClasses.CommonValueItem("第三水厂", "415", "标签", "", ""));
                ht1509.chuShuiZongLiangCW.Add(new supportClasses.CommonValueItem("第三水厂", "414", "标签", "", ""));

                // Tag 514 is also set on the chuShuiZongLiang entry built below. That entry is
                // never looked up, so only this list carries a filled reading for tag 514 in the
                // response.
                ht1509.chuShuiZongLiangNW.Add(new supportClasses.CommonValueItem("第三水厂", "514", "标签", "", ""));

                // For the third plant, the derivation of the in-plant outflow also reads
                // yinShuiLiuLiang[i3]. This list therefore needs at least as many entries as
                // chuShuiLiuLiangNW.
                ht1509.yinShuiLiuLiang.Add(new supportClasses.CommonValueItem("第三水厂", "351", "标签", "", ""));

                ht1509.yinShuiZongLiang.Add(new supportClasses.CommonValueItem("第三水厂", "352", "标签", "", ""));

                // The derivation of the in-plant outflow reads chuShuiLiuLiang[i3] for every NW
                // entry. The count of this list must not fall below the NW count, or indexing
                // throws and the request ends with E-3.
                ht1509.chuShuiLiuLiang.Add(new supportClasses.CommonValueItem("第三水厂", "5", "标签", "", ""));
                // The third plant's remaining tags use small IDs: 1, 2, 5 to 10 and 13. They head
                // the query's IN list, together with 11, which only the computed inflow reads.
                ht1509.chuShuiYaLi.Add(new supportClasses.CommonValueItem("第三水厂", "6", "标签", "", ""));

                // Unlike the second plant's inlet-turbidity slot, which has no tag, this one is
                // bound to tag 13 and is filled by the i9 loop like any other reading.
                ht1509.jinShuiZhuoDu.Add(new supportClasses.CommonValueItem("第三水厂", "13", "标签", "", ""));

                ht1509.chuShuiZhuoDu.Add(new supportClasses.CommonValueItem("第三水厂", "7", "标签", "", ""));
                ht1509.chuShuiPH.Add(new supportClasses.CommonValueItem("第三水厂", "9", "标签", "", ""));
                ht1509.chuShuiClO2.Add(new supportClasses.CommonValueItem("第三水厂", "10", "标签", "", ""));
                ht1509.dianDaoLv.Add(new supportClasses.CommonValueItem("第三水厂", "8", "标签", "", ""));

                // Levels for this plant use tags 1 and 2. The level loops have no per-plant
                // branch, so both plants are handled identically here.
                ht1509.yeWei1.Add(new supportClasses.CommonValueItem("第三水厂", "1", "标签", "", ""));
                ht1509.yeWei2.Add(new supportClasses.CommonValueItem("第三水厂", "2", "标签", "", ""));

                // This is the only chuShuiZongLiang entry configured for either plant. The fill
                // loop has no loop for chuShuiZongLiang, so this item is serialized exactly as
                // built here.
                ht1509.chuShuiZongLiang.Add(new supportClasses.CommonValueItem("第三水厂", "514", "标签", "", ""));

                // This Add makes the third plant factory[1], the index that selects the summed
                // inflow and the subtracted in-plant outflow in the fill stage. A plant inserted
                // between the two Adds would shift this one to index 2, and then neither special
                // rule would run for it.
                result.factory.Add(ht1509);

                // In these row objects, stationName holds the measurement name (set, inlet or
                // outlet pressure, or running frequency), not a station. Each site field holds
                // that measurement's tag for one site. The order of Add calls is the row order in
                // the JSON.
                supportClasses.ErCiGongShuiFirstItem onehtFirst = new supportClasses.ErCiGongShuiFirstItem();
                // stationName labels the row. The fill stage never reads it, so changing the text
                // does not change which tags are looked up or which values are computed.
                onehtFirst.stationName = "设定压力";
                                               
                // Each site field gets exactly one item per row, so over the four rows a site
                // carries four tags. A site added to only some rows would leave its list empty in
                // the other rows, and the dashboard would see a gap there.
                onehtFirst.qianYFXQ.Add(new supportClasses.CommonValueItem("前油坊小区", "477", "标签", "", ""));
                onehtFirst.shengYaYuan.Add(new supportClasses.CommonValueItem("盛雅苑", "397", "标签", "", ""));
                onehtFirst.anShengCFGC.Add(new supportClasses.CommonValueItem("安盛财富广场", "390", "标签", "", ""));
                onehtFirst.duYangWenGe.Add(new supportClasses.CommonValueItem("都阳文阁", "469", "标签", "", ""));
                onehtFirst.renMinZalnoVio.Add(new supportClasses.CommonValueItem("人民医院", "401", "标签", "", ""));
                onehtFirst.mingShiJiaYuan.Add(new supportClasses.CommonValueItem("名仕嘉园", "433", "标签", "", ""));
                onehtFirst.yuHeYuan.Add(new supportClasses.CommonValueItem("玉荷苑", "461", "标签", "", ""));
                onehtFirst.huaYuanSheQu.Add(new supportClasses.CommonValueItem("花园社区", "465", "标签", "", ""));
                onehtFirst.qianFengShouFu.Add(new supportClasses.CommonValueItem("乾丰首府", "473", "标签", "", ""));
                // For this site the tags are 374, 372, 373 and 375 across the set, inlet, outlet
                // and frequency rows. The IDs do not rise with row order, so each ID has to be
                // checked against its own row rather than inferred from a neighbour.
                onehtFirst.fuXiuShuiCheng.Add(new supportClasses.CommonValueItem("福绣水城", "374", "标签", "", ""));
                // The same holds for this site: its tags are 366, 364, 365 and 367 across the four
                // rows, in that order.
                onehtFirst.maZhuangXiaoQu.Add(new supportClasses.CommonValueItem("马庄小区", "366", "标签", "", ""));
                onehtFirst.runFengShuiShang.Add(new supportClasses.CommonValueItem("润枫水尚", "409", "标签", "", ""));
                onehtFirst.shuXiangMenDiNanQu.Add(new supportClasses.CommonValueItem("书香门第南区", "379", "标签", "", ""));
                // Rows are appended in build order, and the fill loop visits them by index. Moving
                // these Add calls changes the row order in the JSON but not the values inside any
                // row, because every lookup depends only on the item's own tag.
                result.erCiGongShuiFirst.Add(onehtFirst);
                supportClasses.ErCiGongShuiFirstItem twohtFirst = new supportClasses.ErCiGongShuiFirstItem();
                twohtFirst.stationName = "进口压力";
                                               
                // Inlet tags are often the set-pressure tag plus one (477 and 478, 397 and 398,
                // 401 and 402), but not always: 390 is followed by 389, and 374 by 372. A formula
                // cannot replace this explicit table.
                twohtFirst.qianYFXQ.Add(new supportClasses.CommonValueItem("前油坊小区", "478", "标签", "", ""));
                twohtFirst.shengYaYuan.Add(new supportClasses.CommonValueItem("盛雅苑", "398", "标签", "", ""));
                twohtFirst.anShengCFGC.Add(new supportClasses.CommonValueItem("安盛财富广场", "389", "标签", "", ""));
                twohtFirst.duYangWenGe.Add(new supportClasses.CommonValueItem("都阳文阁", "470", "标签", "", ""));
                twohtFirst.renMinZalnoVio.Add(new supportClasses.CommonValueItem("人民医院", "402", "标签", "", ""));
                twohtFirst.mingShiJiaYuan.Add(new supportClasses.CommonValueItem("名仕嘉园", "434", "标签", "", ""));
                twohtFirst.yuHeYuan.Add(new supportClasses.CommonValueItem("玉荷苑", "462", "标签", "", ""));
                twohtFirst.huaYuanSheQu.Add(new supportClasses.CommonValueItem("花园社区", "466", "标签", "", ""));
                twohtFirst.qianFengShouFu.Add(new supportClasses.CommonValueItem("乾丰首府", "474", "标签", "", ""));
                twohtFirst.fuXiuShuiCheng.Add(new supportClasses.CommonValueItem("福绣水城", "372", "标签", "", ""));
                twohtFirst.maZhuangXiaoQu.Add(new supportClasses.CommonValueItem("马庄小区", "364", "标签", "", ""));
                twohtFirst.runFengShuiShang.Add(new supportClasses.CommonValueItem("润枫水尚", "410", "标签", "", ""));
                // For this site the set-pressure tag (379) is the highest of its four. The inlet,
                // outlet and frequency tags are 377, 378 and 376.
                twohtFirst.shuXiangMenDiNanQu.Add(new supportClasses.CommonValueItem("书香门第南区", "377", "标签", "", ""));
                result.erCiGongShuiFirst.Add(twohtFirst);
                supportClasses.ErCiGongShuiFirstItem threehtFirst = new supportClasses.ErCiGongShuiFirstItem();
                threehtFirst.stationName = "出口压力";
                                               
                // The outlet row completes each site's block of four IDs. For the first site that
                // block is 476 to 479, spread over the four rows in the order 477, 478, 479, 476.
                threehtFirst.qianYFXQ.Add(new supportClasses.CommonValueItem("前油坊小区", "479", "标签", "", ""));
                threehtFirst.shengYaYuan.Add(new supportClasses.CommonValueItem("盛雅苑", "399", "标签", "", ""));
                threehtFirst.anShengCFGC.Add(new supportClasses.CommonValueItem("安盛财富广场", "388", "标签", "", ""));
                threehtFirst.duYangWenGe.Add(new supportClasses.CommonValueItem("都阳文阁", "471", "标签", "", ""));
                threehtFirst.renMinZalnoVio.Add(new supportClasses.CommonValueItem("人民医院", "403", "标签", "", ""));
                threehtFirst.mingShiJiaYuan.Add(new supportClasses.CommonValueItem("名仕嘉园", "435", "标签", "", ""));
                threehtFirst.yuHeYuan.Add(new supportClasses.CommonValueItem("玉荷苑", "463", "标签", "", ""));
                threehtFirst.huaYuanSheQu.Add(new supportClasses.CommonValueItem("花园社区", "467", "标签", "", ""));
                threehtFirst.qianFengShouFu.Add(new supportClasses.CommonValueItem("乾丰首府", "475", "标签", "", ""));
                threehtFirst.fuXiuShuiCheng.Add(new supportClasses.CommonValueItem("福绣水城", "373", "标签", "", ""));
                threehtFirst.maZhuangXiaoQu.Add(new supportClasses.CommonValueItem("马庄小区", "365", "标签", "", ""));
                threehtFirst.runFengShuiShang.Add(new supportClasses.CommonValueItem("润枫水尚", "411", "标签", "", ""));
                threehtFirst.shuXiangMenDiNanQu.Add(new supportClasses.CommonValueItem("书香门第南区", "378", "标签", "", ""));
                result.erCiGongShuiFirst.Add(threehtFirst);
                supportClasses.ErCiGongShuiFirstItem fourhtFirst = new supportClasses.ErCiGongShuiFirstItem();
                // The frequency row is the fourth and last row of this group. For most sites its
                // tag is the lowest of that site's four IDs (476, 396, 468, 400), but for the
                // sites using 391, 375 and 367 it is the highest.
                fourhtFirst.stationName = "运行频率";
                                               
                fourhtFirst.qianYFXQ.Add(new supportClasses.CommonValueItem("前油坊小区", "476", "标签", "", ""));
                fourhtFirst.shengYaYuan.Add(new supportClasses.CommonValueItem("盛雅苑", "396", "标签", "", ""));
                fourhtFirst.anShengCFGC.Add(new supportClasses.CommonValueItem("安盛财富广场", "391", "标签", "", ""));
                fourhtFirst.duYangWenGe.Add(new supportClasses.CommonValueItem("都阳文阁", "468", "标签", "", ""));
                fourhtFirst.renMinZalnoVio.Add(new supportClasses.CommonValueItem("人民医院", "400", "标签", "", ""));
                fourhtFirst.mingShiJiaYuan.Add(new supportClasses.CommonValueItem("名仕嘉园", "432", "标签", "", ""));
                fourhtFirst.yuHeYuan.Add(new supportClasses.CommonValueItem("玉荷苑", "460", "标签", "", ""));
                fourhtFirst.huaYuanSheQu.Add(new supportClasses.CommonValueItem("花园社区", "464", "标签", "", ""));
                fourhtFirst.qianFengShouFu.Add(new supportClasses.CommonValueItem("乾丰首府", "472", "标签", "", ""));
                fourhtFirst.fuXiuShuiCheng.Add(new supportClasses.CommonValueItem("福绣水城", "375", "标签", "", ""));
                fourhtFirst.maZhuangXiaoQu.Add(new supportClasses.CommonValueItem("马庄小区", "367", "标签", "", ""));
                fourhtFirst.runFengShuiShang.Add(new supportClasses.CommonValueItem("润枫水尚", "408", "标签", "", ""));
                fourhtFirst.shuXiangMenDiNanQu.Add(new supportClasses.CommonValueItem("书香门第南区", "376", "标签", "", ""));
                // With this Add the group holds four rows of thirteen sites each. The fill stage
                // later visits them as 52 separate lookups, one per item.
                result.erCiGongShuiFirst.Add(fourhtFirst);             

                // This is the same row layout as the first secondary-supply group. Here sites are
                // split into pressure zones by the ZY/GY, DiYa/ZhongYa/GaoYa field suffixes, and
                // each zone has its own tag.
                supportClasses.ErCiGongShuiSecondItem onehtSecond = new supportClasses.ErCiGongShuiSecondItem();
                // The second group follows the same four-row order as the first, so row index k
                // names the same measurement in both groups. A client can therefore read the two
                // groups with the same row index.
                onehtSecond.stationName = "设定压力";
                                               
                // A site with two zones gets two separate fields, here ZY and GY, each with its
                // own tag per row. The fill stage handles them as independent lists and never
                // combines the zones into one site value.
                onehtSecond.jinWangFuZY.Add(new supportClasses.CommonValueItem("金王府", "429", "标签", "", ""));                                      
                onehtSecond.jinWangFuGY.Add(new supportClasses.CommonValueItem("金王府", "425", "标签", "", ""));
                onehtSecond.qiTingShuiAnZY.Add(new supportClasses.CommonValueItem("栖庭水岸", "369", "标签", "", ""));
                onehtSecond.qiTingShuiAnGY.Add(new supportClasses.CommonValueItem("栖庭水岸", "393", "标签", "", ""));
                onehtSecond.haiTaiJiaYuanZY.Add(new supportClasses.CommonValueItem("海泰家园", "380", "标签", "", ""));
                onehtSecond.haiTaiJiaYuanGY.Add(new supportClasses.CommonValueItem("海泰家园", "385", "标签", "", ""));
                // This site's zone fields are named ZhongYa and GaoYa instead of ZY and GY. Code
                // that reads the output has to use these names for this site.
                onehtSecond.ruiMingLanWanZhongYa.Add(new supportClasses.CommonValueItem("瑞明蓝湾", "417", "标签", "", ""));
                onehtSecond.ruiMingLanWanGaoYa.Add(new supportClasses.CommonValueItem("瑞明蓝湾", "421", "标签", "", ""));
                onehtSecond.huiTongDongLanAnZY.Add(new supportClasses.CommonValueItem("汇通东澜岸", "490", "标签", "", ""));
                onehtSecond.huiTongDongLanAnGY.Add(new supportClasses.CommonValueItem("汇通东澜岸", "494", "标签", "", ""));
                // lvJingGuoJi is the only site with three zone fields (DiYa, ZhongYa and GaoYa),
                // so it contributes three items to every row of this group.
                onehtSecond.lvJingGuoJiDiYa.Add(new supportClasses.CommonValueItem("绿景国际", "457", "标签", "", ""));                                     
                onehtSecond.lvJingGuoJiZhongYa.Add(new supportClasses.CommonValueItem("绿景国际", "437", "标签", "", ""));                                    
                onehtSecond.lvJingGuoJiGaoYa.Add(new supportClasses.CommonValueItem("绿景国际", "441", "标签", "", ""));                                   
                // After this Add the second group has one row carrying thirteen items across six
                // sites. The next three rows repeat that shape.
                result.erCiGongShuiSecond.Add(onehtSecond);   
                supportClasses.ErCiGongShuiSecondItem twohtSecond = new supportClasses.ErCiGongShuiSecondItem();
                twohtSecond.stationName = "进口压力";
                                               
                twohtSecond.jinWangFuZY.Add(new supportClasses.CommonValueItem("金王府", "430", "标签", "", ""));                                      
                twohtSecond.jinWangFuGY.Add(new supportClasses.CommonValueItem("金王府", "426", "标签", "", ""));
                twohtSecond.qiTingShuiAnZY.Add(new supportClasses.CommonValueItem("栖庭水岸", "370", "标签", "", ""));
                twohtSecond.qiTingShuiAnGY.Add(new supportClasses.CommonValueItem("栖庭水岸", "394", "标签", "", ""));
                twohtSecond.haiTaiJiaYuanZY.Add(new supportClasses.CommonValueItem("海泰家园", "381", "标签", "", ""));
                twohtSecond.haiTaiJiaYuanGY.Add(new supportClasses.CommonValueItem("海泰家园", "386", "标签", "", ""));
                twohtSecond.ruiMingLanWanZhongYa.Add(new supportClasses.CommonValueItem("瑞明蓝湾", "418", "标签", "", ""));
                twohtSecond.ruiMingLanWanGaoYa.Add(new supportClasses.CommonValueItem("瑞明蓝湾", "422", "标签", "", ""));
                // For this site the inlet row holds 488 while the set row holds 490, so here too
                // the tag numbers do not follow the row order.
                twohtSecond.huiTongDongLanAnZY.Add(new supportClasses.CommonValueItem("汇通东澜岸", "488", "标签", "", ""));
                twohtSecond.huiTongDongLanAnGY.Add(new supportClasses.CommonValueItem("汇通东澜岸", "492", "标签", "", ""));
                twohtSecond.lvJingGuoJiDiYa.Add(new supportClasses.CommonValueItem("绿景国际", "458", "标签", "", ""));                                     
                twohtSecond.lvJingGuoJiZhongYa.Add(new supportClasses.CommonValueItem("绿景国际", "438", "标签", "", ""));                                    
                twohtSecond.lvJingGuoJiGaoYa.Add(new supportClasses.CommonValueItem("绿景国际", "442", "标签", "", ""));                                   
                result.erCiGongShuiSecond.Add(twohtSecond);       
                supportClasses.ErCiGongShuiSecondItem threehtSecond = new supportClasses.ErCiGongShuiSecondItem();
                threehtSecond.stationName = "出口压力";
                                               
                threehtSecond.jinWangFuZY.Add(new supportClasses.CommonValueItem("金王府", "431", "标签", "", ""));                                      
                threehtSecond.jinWangFuGY.Add(new supportClasses.CommonValueItem("金王府", "427", "标签", "", ""));
                threehtSecond.qiTingShuiAnZY.Add(new supportClasses.CommonValueItem("栖庭水岸", "371", "标签", "", ""));
                threehtSecond.qiTingShuiAnGY.Add(new supportClasses.CommonValueItem("栖庭水岸", "395", "标签", "", ""));
                threehtSecond.haiTaiJiaYuanZY.Add(new supportClasses.CommonValueItem("海泰家园", "382", "标签", "", ""));
                threehtSecond.haiTaiJiaYuanGY.Add(new supportClasses.CommonValueItem("海泰家园", "387", "标签", "", ""));
                threehtSecond.ruiMingLanWanZhongYa.Add(new supportClasses.CommonValueItem("瑞明蓝湾", "419", "标签", "", ""));
                threehtSecond.ruiMingLanWanGaoYa.Add(new supportClasses.CommonValueItem("瑞明蓝湾", "423", "标签", "", ""));
                threehtSecond.huiTongDongLanAnZY.Add(new supportClasses.CommonValueItem("汇通东澜岸", "489", "标签", "", ""));
                threehtSecond.huiTongDongLanAnGY.Add(new supportClasses.CommonValueItem("汇通东澜岸", "493", "标签", "", ""));
                threehtSecond.lvJingGuoJiDiYa.Add(new supportClasses.CommonValueItem("绿景国际", "459", "标签", "", ""));                                     
                threehtSecond.lvJingGuoJiZhongYa.Add(new supportClasses.CommonValueItem("绿景国际", "439", "标签", "", ""));                                    
                threehtSecond.lvJingGuoJiGaoYa.Add(new supportClasses.CommonValueItem("绿景国际", "443", "标签", "", ""));                                   
                result.erCiGongShuiSecond.Add(threehtSecond);       
                supportClasses.ErCiGongShuiSecondItem fourhtSecond = new supportClasses.ErCiGongShuiSecondItem();
                // The frequency tags in this group are mostly the lowest of each zone's four IDs,
                // such as 428 and 424 for the first site's two zones. The exceptions are 383, 491
                // and 495, which are each the highest of their zone.
                fourhtSecond.stationName = "运行频率";
                                               
                fourhtSecond.jinWangFuZY.Add(new supportClasses.CommonValueItem("金王府", "428", "标签", "", ""));                                      
                fourhtSecond.jinWangFuGY.Add(new supportClasses.CommonValueItem("金王府", "424", "标签", "", ""));
                fourhtSecond.qiTingShuiAnZY.Add(new supportClasses.CommonValueItem("栖庭水岸", "368", "标签", "", ""));
                fourhtSecond.qiTingShuiAnGY.Add(new supportClasses.CommonValueItem("栖庭水岸", "392", "标签", "", ""));
                fourhtSecond.haiTaiJiaYuanZY.Add(new supportClasses.CommonValueItem("海泰家园", "383", "标签", "", ""));
                fourhtSecond.haiTaiJiaYuanGY.Add(new supportClasses.CommonValueItem("海泰家园", "384", "标签", "", ""));
                fourhtSecond.ruiMingLanWanZhongYa.Add(new supportClasses.CommonValueItem("瑞明蓝湾", "416", "标签", "", ""));
                fourhtSecond.ruiMingLanWanGaoYa.Add(new supportClasses.CommonValueItem("瑞明蓝湾", "420", "标签", "", ""));
                fourhtSecond.huiTongDongLanAnZY.Add(new supportClasses.CommonValueItem("汇通东澜岸", "491", "标签", "", ""));
                fourhtSecond.huiTongDongLanAnGY.Add(new supportClasses.CommonValueItem("汇通东澜岸", "495", "标签", "", ""));
                fourhtSecond.lvJingGuoJiDiYa.Add(new supportClasses.CommonValueItem("绿景国际", "456", "标签", "", ""));                                     
                fourhtSecond.lvJingGuoJiZhongYa.Add(new supportClasses.CommonValueItem("绿景国际", "436", "标签", "", ""));                                    
                fourhtSecond.lvJingGuoJiGaoYa.Add(new supportClasses.CommonValueItem("绿景国际", "440", "标签", "", ""));                                   
                // With four rows added, this group totals 52 items, the same count as the first
                // group, spread over six sites instead of thirteen.
                result.erCiGongShuiSecond.Add(fourhtSecond);

                // Each water-quality row is one analyte, named in stationName. Every monitoring
                // site has one tag per row.
                supportClasses.ShuiZhiZaiXianItem oneItemshuizhi = new supportClasses.ShuiZhiZaiXianItem();
                oneItemshuizhi.stationName = "二氧化氯";

                // For every site the first-row tag is the second-row tag plus one (449 and 448,
                // 455 and 454, 486 and 485). This holds across all seven sites of this group.
                oneItemshuizhi.fangSiZhenZF.Add(new supportClasses.CommonValueItem("房寺镇政府", "449", "标签", "", ""));
                oneItemshuizhi.gaoXinQuGWH.Add(new supportClasses.CommonValueItem("高新区管委会", "455", "标签", "", ""));
                oneItemshuizhi.juZhenZhenZF.Add(new supportClasses.CommonValueItem("莒镇镇政府", "445", "标签", "", ""));
                oneItemshuizhi.renMinZalnoVio.Add(new supportClasses.CommonValueItem("人民医院", "451", "标签", "", ""));
                oneItemshuizhi.xinDianZhenZF.Add(new supportClasses.CommonValueItem("辛店镇政府", "447", "标签", "", ""));
                oneItemshuizhi.garteRelBinGuan.Add(new supportClasses.CommonValueItem("市区宾馆", "453", "标签", "", ""));
                oneItemshuizhi.shuiLiJu.Add(new supportClasses.CommonValueItem("水利局", "486", "标签", "", ""));
                result.shuiZhiZaiXian.Add(oneItemshuizhi);
                supportClasses.ShuiZhiZaiXianItem twoItemshuizhi = new supportClasses.ShuiZhiZaiXianItem();
                twoItemshuizhi.stationName = "浊度";

                twoItemshuizhi.fangSiZhenZF.Add(new supportClasses.CommonValueItem("房寺镇政府", "448", "标签", "", ""));
                twoItemshuizhi.gaoXinQuGWH.Add(new supportClasses.CommonValueItem("高新区管委会", "454", "标签", "", ""));
                twoItemshuizhi.juZhenZhenZF.Add(new supportClasses.CommonValueItem("莒镇镇政府", "444", "标签", "", ""));
                twoItemshuizhi.renMinZalnoVio.Add(new supportClasses.CommonValueItem("人民医院", "450", "标签", "", ""));
                twoItemshuizhi.xinDianZhenZF.Add(new supportClasses.CommonValueItem("辛店镇政府", "446", "标签", "", ""));
                twoItemshuizhi.garteRelBinGuan.Add(new supportClasses.CommonValueItem("市区宾馆", "452", "标签", "", ""));
                twoItemshuizhi.shuiLiJu.Add(new supportClasses.CommonValueItem("水利局", "485", "标签", "", ""));                
                // This group ends with two rows of seven sites each, so the fill stage makes
                // fourteen lookups for it.
                result.shuiZhiZaiXian.Add(twoItemshuizhi);

                // For rural booster pumps, stationName is the actual site name and each field is
                // one measurement. This is the reverse of the secondary-supply and pipe-network
                // layouts.
                supportClasses.NongCunJiaYaBengItem oneItemjiayabeng = new supportClasses.NongCunJiaYaBengItem();
                oneItemjiayabeng.stationName = "伦镇";

                // For this pump, the first five fields use tags 322 to 326, while fanHuiPinLv uses
                // 337 from a separate range. The other two pumps split their tags the same way,
                // with 339 and 338 for fanHuiPinLv.
                oneItemjiayabeng.sheDingYaLi.Add(new supportClasses.CommonValueItem("伦镇", "322", "标签", "", ""));
                oneItemjiayabeng.jinShuiYaLi.Add(new supportClasses.CommonValueItem("伦镇", "323", "标签", "", ""));
                oneItemjiayabeng.chuShuiYaLi.Add(new supportClasses.CommonValueItem("伦镇", "324", "标签", "", ""));
                oneItemjiayabeng.shunShiLiuLiang.Add(new supportClasses.CommonValueItem("伦镇", "325", "标签", "", ""));
                oneItemjiayabeng.leiJiLiuLiang.Add(new supportClasses.CommonValueItem("伦镇", "326", "标签", "", ""));
                oneItemjiayabeng.fanHuiPinLv.Add(new supportClasses.CommonValueItem("伦镇", "337", "标签", "", ""));              
                // No later code adds to or removes from NongCunJiaYaBeng. The JSON therefore holds
                // exactly these three pumps, in this order.
                result.NongCunJiaYaBeng.Add(oneItemjiayabeng);
                supportClasses.NongCunJiaYaBengItem twoItemjiayabeng = new supportClasses.NongCunJiaYaBengItem();
                twoItemjiayabeng.stationName = "梁家小纪";

                twoItemjiayabeng.sheDingYaLi.Add(new supportClasses.CommonValueItem("梁家小纪", "327", "标签", "", ""));
                twoItemjiayabeng.jinShuiYaLi.Add(new supportClasses.CommonValueItem("梁家小纪", "328", "标签", "", ""));
                twoItemjiayabeng.chuShuiYaLi.Add(new supportClasses.CommonValueItem("梁家小纪", "329", "标签", "", ""));
                twoItemjiayabeng.shunShiLiuLiang.Add(new supportClasses.CommonValueItem("梁家小纪", "330", "标签", "", ""));
                twoItemjiayabeng.leiJiLiuLiang.Add(new supportClasses.CommonValueItem("梁家小纪", "331", "标签", "", ""));
                twoItemjiayabeng.fanHuiPinLv.Add(new supportClasses.CommonValueItem("梁家小纪", "339", "标签", "", ""));              
                result.NongCunJiaYaBeng.Add(twoItemjiayabeng);
                supportClasses.NongCunJiaYaBengItem threeItemjiayabeng = new supportClasses.NongCunJiaYaBengItem();
                threeItemjiayabeng.stationName = "辛寨";

                threeItemjiayabeng.sheDingYaLi.Add(new supportClasses.CommonValueItem("辛寨", "332", "标签", "", ""));
                threeItemjiayabeng.jinShuiYaLi.Add(new supportClasses.CommonValueItem("辛寨", "333", "标签", "", ""));
                threeItemjiayabeng.chuShuiYaLi.Add(new supportClasses.CommonValueItem("辛寨", "334", "标签", "", ""));
                threeItemjiayabeng.shunShiLiuLiang.Add(new supportClasses.CommonValueItem("辛寨", "335", "标签", "", ""));
                threeItemjiayabeng.leiJiLiuLiang.Add(new supportClasses.CommonValueItem("辛寨", "336", "标签", "", ""));
                threeItemjiayabeng.fanHuiPinLv.Add(new supportClasses.CommonValueItem("辛寨", "338", "标签", "", ""));
                result.NongCunJiaYaBeng.Add(threeItemjiayabeng); 

                // The pipe-network groups use four rows: instantaneous flow, cumulative flow,
                // voltage and pressure. Each row has one field per monitoring point. The groups
                // differ only in which points they hold.
                supportClasses.GuanWangJianCeDianOne oneItemguanwang1 = new supportClasses.GuanWangJianCeDianOne();
                // All five pipe-network groups use the same four row labels in the same order, so
                // row k names the same measurement across every group.
                oneItemguanwang1.stationName = "瞬时流量";

                // For most points, the instantaneous, cumulative and voltage tags are three
                // consecutive IDs (here 34, 35, 36), and the pressure tag comes from a separate
                // range (244). A new point therefore needs four IDs, added both in this layout and
                // in the query.
                oneItemguanwang1.guaZhangShuiBiaoJin.Add(new supportClasses.CommonValueItem("瓜张水表井", "34", "标签", "", ""));
                oneItemguanwang1.tuZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("屠庄水表井", "76", "标签", "", ""));
                oneItemguanwang1.liuLiMiao.Add(new supportClasses.CommonValueItem("琉璃庙", "82", "标签", "", ""));
                oneItemguanwang1.jiaoZhaiZi.Add(new supportClasses.CommonValueItem("焦寨子", "85", "标签", "", ""));
                oneItemguanwang1.siZhuangDongNan.Add(new supportClasses.CommonValueItem("司庄东南", "106", "标签", "", ""));
                oneItemguanwang1.mengZhuang.Add(new supportClasses.CommonValueItem("孟庄", "109", "标签", "", ""));
                oneItemguanwang1.fenWangDong.Add(new supportClasses.CommonValueItem("粉王东", "112", "标签", "", ""));
                oneItemguanwang1.xiPuTianHe.Add(new supportClasses.CommonValueItem("西普天河", "115", "标签", "", ""));
                oneItemguanwang1.jianCeDian18.Add(new supportClasses.CommonValueItem("监测点18", "118", "标签", "", ""));
                oneItemguanwang1.jinZhuang.Add(new supportClasses.CommonValueItem("金庄", "121", "标签", "", ""));
                oneItemguanwang1.fangShiShuiYuanJin.Add(new supportClasses.CommonValueItem("房寺水源井", "37", "标签", "", ""));
                oneItemguanwang1.xianFeng.Add(new supportClasses.CommonValueItem("先锋", "124", "标签", "", ""));
                oneItemguanwang1.liuQiaoXi.Add(new supportClasses.CommonValueItem("刘桥西", "127", "标签", "", ""));
                oneItemguanwang1.wangXinJin.Add(new supportClasses.CommonValueItem("王辛井", "130", "标签", "", ""));
                oneItemguanwang1.cuiLi.Add(new supportClasses.CommonValueItem("崔李", "79", "标签", "", ""));
                // After this Add, each of the fifteen point fields in the first row holds one
                // item. The remaining three rows must give every field one item as well, or that
                // point will be missing from those rows.
                result.GuanWangJianCeDian1.Add(oneItemguanwang1);
                supportClasses.GuanWangJianCeDianOne twoItemguanwang1 = new supportClasses.GuanWangJianCeDianOne();
                twoItemguanwang1.stationName = "累计流量";

                twoItemguanwang1.guaZhangShuiBiaoJin.Add(new supportClasses.CommonValueItem("瓜张水表井", "35", "标签", "", ""));
                twoItemguanwang1.tuZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("屠庄水表井", "77", "标签", "", ""));
                twoItemguanwang1.liuLiMiao.Add(new supportClasses.CommonValueItem("琉璃庙", "83", "标签", "", ""));
                twoItemguanwang1.jiaoZhaiZi.Add(new supportClasses.CommonValueItem("焦寨子", "86", "标签", "", ""));
                twoItemguanwang1.siZhuangDongNan.Add(new supportClasses.CommonValueItem("司庄东南", "107", "标签", "", ""));
                twoItemguanwang1.mengZhuang.Add(new supportClasses.CommonValueItem("孟庄", "110", "标签", "", ""));
                twoItemguanwang1.fenWangDong.Add(new supportClasses.CommonValueItem("粉王东", "113", "标签", "", ""));
                twoItemguanwang1.xiPuTianHe.Add(new supportClasses.CommonValueItem("西普天河", "116", "标签", "", ""));
                twoItemguanwang1.jianCeDian18.Add(new supportClasses.CommonValueItem("监测点18", "119", "标签", "", ""));
                twoItemguanwang1.jinZhuang.Add(new supportClasses.CommonValueItem("金庄", "122", "标签", "", ""));
                twoItemguanwang1.fangShiShuiYuanJin.Add(new supportClasses.CommonValueItem("房寺水源井", "38", "标签", "", ""));
                twoItemguanwang1.xianFeng.Add(new supportClasses.CommonValueItem("先锋", "125", "标签", "", ""));
                twoItemguanwang1.liuQiaoXi.Add(new supportClasses.CommonValueItem("刘桥西", "128", "标签", "", ""));
                twoItemguanwang1.wangXinJin.Add(new supportClasses.CommonValueItem("王辛井", "131", "标签", "", ""));
                twoItemguanwang1.cuiLi.Add(new supportClasses.CommonValueItem("崔李", "80", "标签", "", ""));
                result.GuanWangJianCeDian1.Add(twoItemguanwang1);
                supportClasses.GuanWangJianCeDianOne threeItemguanwang1 = new supportClasses.GuanWangJianCeDianOne();
                threeItemguanwang1.stationName = "电压";

                threeItemguanwang1.guaZhangShuiBiaoJin.Add(new supportClasses.CommonValueItem("瓜张水表井", "36", "标签", "", ""));
                threeItemguanwang1.tuZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("屠庄水表井", "78", "标签", "", ""));
                threeItemguanwang1.liuLiMiao.Add(new supportClasses.CommonValueItem("琉璃庙", "84", "标签", "", ""));
                threeItemguanwang1.jiaoZhaiZi.Add(new supportClasses.CommonValueItem("焦寨子", "87", "标签", "", ""));
                threeItemguanwang1.siZhuangDongNan.Add(new supportClasses.CommonValueItem("司庄东南", "108", "标签", "", ""));
                threeItemguanwang1.mengZhuang.Add(new supportClasses.CommonValueItem("孟庄", "111", "标签", "", ""));
                threeItemguanwang1.fenWangDong.Add(new supportClasses.CommonValueItem("粉王东", "114", "标签", "", ""));
                threeItemguanwang1.xiPuTianHe.Add(new supportClasses.CommonValueItem("西普天河", "117", "标签", "", ""));
                threeItemguanwang1.jianCeDian18.Add(new supportClasses.CommonValueItem("监测点18", "120", "标签", "", ""));
                threeItemguanwang1.jinZhuang.Add(new supportClasses.CommonValueItem("金庄", "123", "标签", "", ""));
                threeItemguanwang1.fangShiShuiYuanJin.Add(new supportClasses.CommonValueItem("房寺水源井", "39", "标签", "", ""));
                threeItemguanwang1.xianFeng.Add(new supportClasses.CommonValueItem("先锋", "126", "标签", "", ""));
                threeItemguanwang1.liuQiaoXi.Add(new supportClasses.CommonValueItem("刘桥西", "129", "标签", "", ""));
                threeItemguanwang1.wangXinJin.Add(new supportClasses.CommonValueItem("王辛井", "132", "标签", "", ""));
                threeItemguanwang1.cuiLi.Add(new supportClasses.CommonValueItem("崔李", "81", "标签", "", ""));
                result.GuanWangJianCeDian1.Add(threeItemguanwang1);
                supportClasses.GuanWangJianCeDianOne fourItemguanwang1 = new supportClasses.GuanWangJianCeDianOne();
                // The pressure row takes its tags from a separate block, 244 to 265 for this
                // group. Their order in that block does not match the point order used in the
                // other rows.
                fourItemguanwang1.stationName = "压力";

                fourItemguanwang1.guaZhangShuiBiaoJin.Add(new supportClasses.CommonValueItem("瓜张水表井", "244", "标签", "", ""));
                fourItemguanwang1.tuZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("屠庄水表井", "253", "标签", "", ""));
                fourItemguanwang1.liuLiMiao.Add(new supportClasses.CommonValueItem("琉璃庙", "255", "标签", "", ""));
                fourItemguanwang1.jiaoZhaiZi.Add(new supportClasses.CommonValueItem("焦寨子", "256", "标签", "", ""));
                fourItemguanwang1.siZhuangDongNan.Add(new supportClasses.CommonValueItem("司庄东南", "257", "标签", "", ""));
                fourItemguanwang1.mengZhuang.Add(new supportClasses.CommonValueItem("孟庄", "258", "标签", "", ""));
                fourItemguanwang1.fenWangDong.Add(new supportClasses.CommonValueItem("粉王东", "259", "标签", "", ""));
                fourItemguanwang1.xiPuTianHe.Add(new supportClasses.CommonValueItem("西普天河", "260", "标签", "", ""));
                fourItemguanwang1.jianCeDian18.Add(new supportClasses.CommonValueItem("监测点18", "261", "标签", "", ""));
                fourItemguanwang1.jinZhuang.Add(new supportClasses.CommonValueItem("金庄", "262", "标签", "", ""));
                fourItemguanwang1.fangShiShuiYuanJin.Add(new supportClasses.CommonValueItem("房寺水源井", "245", "标签", "", ""));
                fourItemguanwang1.xianFeng.Add(new supportClasses.CommonValueItem("先锋", "263", "标签", "", ""));
                fourItemguanwang1.liuQiaoXi.Add(new supportClasses.CommonValueItem("刘桥西", "264", "标签", "", ""));
                fourItemguanwang1.wangXinJin.Add(new supportClasses.CommonValueItem("王辛井", "265", "标签", "", ""));
                fourItemguanwang1.cuiLi.Add(new supportClasses.CommonValueItem("崔李", "254", "标签", "", ""));
                // This Add completes the first group with four rows of fifteen points, which
                // become 60 lookups in the fill stage.
                result.GuanWangJianCeDian1.Add(fourItemguanwang1);

                // Group Two repeats the four-row layout with a different set of fifteen point
                // fields, declared by its own row type.
                supportClasses.GuanWangJianCeDianTwo oneItemguanwang2 = new supportClasses.GuanWangJianCeDianTwo();
                oneItemguanwang2.stationName = "瞬时流量";

                // The tags here follow the same pattern: 133, 134 and 135 for the first three
                // rows, and 266 for pressure.
                oneItemguanwang2.chengZhaiShuiBiaoJin.Add(new supportClasses.CommonValueItem("陈寨水表井", "133", "标签", "", ""));
                oneItemguanwang2.zhangAnXi.Add(new supportClasses.CommonValueItem("张安西", "136", "标签", "", ""));
                oneItemguanwang2.shiZhongBanJin.Add(new supportClasses.CommonValueItem("市中办井", "55", "标签", "", ""));
                oneItemguanwang2.dongXiaoWang.Add(new supportClasses.CommonValueItem("东小王", "139", "标签", "", ""));
                oneItemguanwang2.yuanYingXiaoMai.Add(new supportClasses.CommonValueItem("袁营小表", "58", "标签", "", ""));
                oneItemguanwang2.qianHe.Add(new supportClasses.CommonValueItem("前河", "142", "标签", "", ""));
                oneItemguanwang2.cheZhanSheQu.Add(new supportClasses.CommonValueItem("车站社区", "88", "标签", "", ""));
                oneItemguanwang2.binHe.Add(new supportClasses.CommonValueItem("滨河", "40", "标签", "", ""));
                oneItemguanwang2.xiaoWu.Add(new supportClasses.CommonValueItem("小吴", "145", "标签", "", ""));
                oneItemguanwang2.xinDian.Add(new supportClasses.CommonValueItem("辛店", "148", "标签", "", ""));
                oneItemguanwang2.yangQiaoSheQu.Add(new supportClasses.CommonValueItem("杨桥社区", "97", "标签", "", ""));
                oneItemguanwang2.qianJiaJin.Add(new supportClasses.CommonValueItem("前贾井", "151", "标签", "", ""));
                oneItemguanwang2.suiZhuangBiaoJin.Add(new supportClasses.CommonValueItem("隋庄表井", "52", "标签", "", ""));
                oneItemguanwang2.tianXin.Add(new supportClasses.CommonValueItem("田辛", "154", "标签", "", ""));
                oneItemguanwang2.biZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("毕庄水表井", "157", "标签", "", ""));
                result.GuanWangJianCeDian2.Add(oneItemguanwang2);
                supportClasses.GuanWangJianCeDianTwo twoItemguanwang2 = new supportClasses.GuanWangJianCeDianTwo();
                twoItemguanwang2.stationName = "累计流量";

                twoItemguanwang2.chengZhaiShuiBiaoJin.Add(new supportClasses.CommonValueItem("陈寨水表井", "134", "标签", "", ""));
                twoItemguanwang2.zhangAnXi.Add(new supportClasses.CommonValueItem("张安西", "137", "标签", "", ""));
                twoItemguanwang2.shiZhongBanJin.Add(new supportClasses.CommonValueItem("市中办井", "56", "标签", "", ""));
                twoItemguanwang2.dongXiaoWang.Add(new supportClasses.CommonValueItem("东小王", "140", "标签", "", ""));
                twoItemguanwang2.yuanYingXiaoMai.Add(new supportClasses.CommonValueItem("袁营小表", "59", "标签", "", ""));
                twoItemguanwang2.qianHe.Add(new supportClasses.CommonValueItem("前河", "143", "标签", "", ""));
                twoItemguanwang2.cheZhanSheQu.Add(new supportClasses.CommonValueItem("车站社区", "89", "标签", "", ""));
                twoItemguanwang2.binHe.Add(new supportClasses.CommonValueItem("滨河", "41", "标签", "", ""));
                twoItemguanwang2.xiaoWu.Add(new supportClasses.CommonValueItem("小吴", "146", "标签", "", ""));
                twoItemguanwang2.xinDian.Add(new supportClasses.CommonValueItem("辛店", "149", "标签", "", ""));
                twoItemguanwang2.yangQiaoSheQu.Add(new supportClasses.CommonValueItem("杨桥社区", "98", "标签", "", ""));
                twoItemguanwang2.qianJiaJin.Add(new supportClasses.CommonValueItem("前贾井", "152", "标签", "", ""));
                twoItemguanwang2.suiZhuangBiaoJin.Add(new supportClasses.CommonValueItem("隋庄表井", "53", "标签", "", ""));
                twoItemguanwang2.tianXin.Add(new supportClasses.CommonValueItem("田辛", "155", "标签", "", ""));
                twoItemguanwang2.biZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("毕庄水表井", "158", "标签", "", ""));
                result.GuanWangJianCeDian2.Add(twoItemguanwang2);
                supportClasses.GuanWangJianCeDianTwo threeItemguanwang2 = new supportClasses.GuanWangJianCeDianTwo();
                threeItemguanwang2.stationName = "电压";

                threeItemguanwang2.chengZhaiShuiBiaoJin.Add(new supportClasses.CommonValueItem("陈寨水表井", "135", "标签", "", ""));
                threeItemguanwang2.zhangAnXi.Add(new supportClasses.CommonValueItem("张安西", "138", "标签", "", ""));
                threeItemguanwang2.shiZhongBanJin.Add(new supportClasses.CommonValueItem("市中办井", "57", "标签", "", ""));
                threeItemguanwang2.dongXiaoWang.Add(new supportClasses.CommonValueItem("东小王", "141", "标签", "", ""));
                threeItemguanwang2.yuanYingXiaoMai.Add(new supportClasses.CommonValueItem("袁营小表", "60", "标签", "", ""));
                threeItemguanwang2.qianHe.Add(new supportClasses.CommonValueItem("前河", "144", "标签", "", ""));
                threeItemguanwang2.cheZhanSheQu.Add(new supportClasses.CommonValueItem("车站社区", "90", "标签", "", ""));
                threeItemguanwang2.binHe.Add(new supportClasses.CommonValueItem("滨河", "42", "标签", "", ""));
                threeItemguanwang2.xiaoWu.Add(new supportClasses.CommonValueItem("小吴", "147", "标签", "", ""));
                threeItemguanwang2.xinDian.Add(new supportClasses.CommonValueItem("辛店", "150", "标签", "", ""));
                threeItemguanwang2.yangQiaoSheQu.Add(new supportClasses.CommonValueItem("杨桥社区", "99", "标签", "", ""));
                threeItemguanwang2.qianJiaJin.Add(new supportClasses.CommonValueItem("前贾井", "153", "标签", "", ""));
                threeItemguanwang2.suiZhuangBiaoJin.Add(new supportClasses.CommonValueItem("隋庄表井", "54", "标签", "", ""));
                threeItemguanwang2.tianXin.Add(new supportClasses.CommonValueItem("田辛", "156", "标签", "", ""));
                threeItemguanwang2.biZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("毕庄水表井", "159", "标签", "", ""));
                result.GuanWangJianCeDian2.Add(threeItemguanwang2);
                supportClasses.GuanWangJianCeDianTwo fourItemguanwang2 = new supportClasses.GuanWangJianCeDianTwo();
                fourItemguanwang2.stationName = "压力";

                // Pressure tags for this group run from 266 to 279, with 246 mixed in for one
                // point, so the block is not strictly consecutive.
                fourItemguanwang2.chengZhaiShuiBiaoJin.Add(new supportClasses.CommonValueItem("陈寨水表井", "266", "标签", "", ""));
                fourItemguanwang2.zhangAnXi.Add(new supportClasses.CommonValueItem("张安西", "267", "标签", "", ""));
                fourItemguanwang2.shiZhongBanJin.Add(new supportClasses.CommonValueItem("市中办井", "268", "标签", "", ""));
                fourItemguanwang2.dongXiaoWang.Add(new supportClasses.CommonValueItem("东小王", "269", "标签", "", ""));
                fourItemguanwang2.yuanYingXiaoMai.Add(new supportClasses.CommonValueItem("袁营小表", "270", "标签", "", ""));
                fourItemguanwang2.qianHe.Add(new supportClasses.CommonValueItem("前河", "271", "标签", "", ""));
                fourItemguanwang2.cheZhanSheQu.Add(new supportClasses.CommonValueItem("车站社区", "272", "标签", "", ""));
                fourItemguanwang2.binHe.Add(new supportClasses.CommonValueItem("滨河", "246", "标签", "", ""));
                fourItemguanwang2.xiaoWu.Add(new supportClasses.CommonValueItem("小吴", "273", "标签", "", ""));
                fourItemguanwang2.xinDian.Add(new supportClasses.CommonValueItem("辛店", "274", "标签", "", ""));
                fourItemguanwang2.yangQiaoSheQu.Add(new supportClasses.CommonValueItem("杨桥社区", "275", "标签", "", ""));
                fourItemguanwang2.qianJiaJin.Add(new supportClasses.CommonValueItem("前贾井", "276", "标签", "", ""));
                fourItemguanwang2.suiZhuangBiaoJin.Add(new supportClasses.CommonValueItem("隋庄表井", "277", "标签", "", ""));
                fourItemguanwang2.tianXin.Add(new supportClasses.CommonValueItem("田辛", "278", "标签", "", ""));
                fourItemguanwang2.biZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("毕庄水表井", "279", "标签", "", ""));
                result.GuanWangJianCeDian2.Add(fourItemguanwang2);
                
                // Group Three lists its points in an order unrelated to their tag numbers (163,
                // 43, 46, 160 and so on), so the layout, not the tag order, decides the order in
                // the JSON.
                supportClasses.GuanWangJianCeDianThree oneItemguanwang3 = new supportClasses.GuanWangJianCeDianThree();
                oneItemguanwang3.stationName = "瞬时流量";

                oneItemguanwang3.chenLou.Add(new supportClasses.CommonValueItem("陈楼", "163", "标签", "", ""));
                oneItemguanwang3.piLiShuiBiaoJin.Add(new supportClasses.CommonValueItem("皮里水表井", "43", "标签", "", ""));
                oneItemguanwang3.lunZhenYuZhuangJin.Add(new supportClasses.CommonValueItem("伦镇于庄井", "46", "标签", "", ""));
                oneItemguanwang3.wangZiFu.Add(new supportClasses.CommonValueItem("王子付", "160", "标签", "", ""));
                oneItemguanwang3.liuZhuangJin.Add(new supportClasses.CommonValueItem("柳庄井", "166", "标签", "", ""));
                oneItemguanwang3.geHuTun.Add(new supportClasses.CommonValueItem("各户屯", "169", "标签", "", ""));
                oneItemguanwang3.shiTunZhangWangJin.Add(new supportClasses.CommonValueItem("石屯张王井", "49", "标签", "", ""));
                oneItemguanwang3.maMiao.Add(new supportClasses.CommonValueItem("马庙", "172", "标签", "", ""));
                oneItemguanwang3.shiTunBianYaQiNan.Add(new supportClasses.CommonValueItem("石屯变压器南", "91", "标签", "", ""));
                oneItemguanwang3.zhangAnShuiBiaoJin.Add(new supportClasses.CommonValueItem("张安水表井", "175", "标签", "", ""));
                oneItemguanwang3.BeiQiuShuiBiaoJin.Add(new supportClasses.CommonValueItem("北丘水表井", "178", "标签", "", ""));
                oneItemguanwang3.houWangJin.Add(new supportClasses.CommonValueItem("后王井", "181", "标签", "", ""));
                oneItemguanwang3.shiTunBianYaQiBei.Add(new supportClasses.CommonValueItem("石屯变压器北", "103", "标签", "", ""));
                oneItemguanwang3.siJiSheQu.Add(new supportClasses.CommonValueItem("四季社区", "184", "标签", "", ""));
                oneItemguanwang3.hongXing.Add(new supportClasses.CommonValueItem("红星", "61", "标签", "", ""));
                result.GuanWangJianCeDian3.Add(oneItemguanwang3);
                supportClasses.GuanWangJianCeDianThree twoItemguanwang3 = new supportClasses.GuanWangJianCeDianThree();
                twoItemguanwang3.stationName = "累计流量";

                twoItemguanwang3.chenLou.Add(new supportClasses.CommonValueItem("陈楼", "164", "标签", "", ""));
                twoItemguanwang3.piLiShuiBiaoJin.Add(new supportClasses.CommonValueItem("皮里水表井", "44", "标签", "", ""));
                twoItemguanwang3.lunZhenYuZhuangJin.Add(new supportClasses.CommonValueItem("伦镇于庄井", "47", "标签", "", ""));
                twoItemguanwang3.wangZiFu.Add(new supportClasses.CommonValueItem("王子付", "161", "标签", "", ""));
                twoItemguanwang3.liuZhuangJin.Add(new supportClasses.CommonValueItem("柳庄井", "167", "标签", "", ""));
                twoItemguanwang3.geHuTun.Add(new supportClasses.CommonValueItem("各户屯", "170", "标签", "", ""));
                twoItemguanwang3.shiTunZhangWangJin.Add(new supportClasses.CommonValueItem("石屯张王井", "50", "标签", "", ""));
                twoItemguanwang3.maMiao.Add(new supportClasses.CommonValueItem("马庙", "173", "标签", "", ""));
                twoItemguanwang3.shiTunBianYaQiNan.Add(new supportClasses.CommonValueItem("石屯变压器南", "92", "标签", "", ""));
                twoItemguanwang3.zhangAnShuiBiaoJin.Add(new supportClasses.CommonValueItem("张安水表井", "176", "标签", "", ""));
                twoItemguanwang3.BeiQiuShuiBiaoJin.Add(new supportClasses.CommonValueItem("北丘水表井", "179", "标签", "", ""));
                twoItemguanwang3.houWangJin.Add(new supportClasses.CommonValueItem("后王井", "182", "标签", "", ""));
                twoItemguanwang3.shiTunBianYaQiBei.Add(new supportClasses.CommonValueItem("石屯变压器北", "104", "标签", "", ""));
                twoItemguanwang3.siJiSheQu.Add(new supportClasses.CommonValueItem("四季社区", "185", "标签", "", ""));
                twoItemguanwang3.hongXing.Add(new supportClasses.CommonValueItem("红星", "62", "标签", "", ""));
                result.GuanWangJianCeDian3.Add(twoItemguanwang3);
                supportClasses.GuanWangJianCeDianThree threeItemguanwang3 = new supportClasses.GuanWangJianCeDianThree();
                threeItemguanwang3.stationName = "电压";

                threeItemguanwang3.chenLou.Add(new supportClasses.CommonValueItem("陈楼", "165", "标签", "", ""));
                threeItemguanwang3.piLiShuiBiaoJin.Add(new supportClasses.CommonValueItem("皮里水表井", "45", "标签", "", ""));
                threeItemguanwang3.lunZhenYuZhuangJin.Add(new supportClasses.CommonValueItem("伦镇于庄井", "48", "标签", "", ""));
                threeItemguanwang3.wangZiFu.Add(new supportClasses.CommonValueItem("王子付", "162", "标签", "", ""));
                threeItemguanwang3.liuZhuangJin.Add(new supportClasses.CommonValueItem("柳庄井", "168", "标签", "", ""));
                threeItemguanwang3.geHuTun.Add(new supportClasses.CommonValueItem("各户屯", "171", "标签", "", ""));
                threeItemguanwang3.shiTunZhangWangJin.Add(new supportClasses.CommonValueItem("石屯张王井", "51", "标签", "", ""));
                threeItemguanwang3.maMiao.Add(new supportClasses.CommonValueItem("马庙", "174", "标签", "", ""));
                threeItemguanwang3.shiTunBianYaQiNan.Add(new supportClasses.CommonValueItem("石屯变压器南", "93", "标签", "", ""));
                threeItemguanwang3.zhangAnShuiBiaoJin.Add(new supportClasses.CommonValueItem("张安水表井", "177", "标签", "", ""));
                threeItemguanwang3.BeiQiuShuiBiaoJin.Add(new supportClasses.CommonValueItem("北丘水表井", "180", "标签", "", ""));
                threeItemguanwang3.houWangJin.Add(new supportClasses.CommonValueItem("后王井", "183", "标签", "", ""));
                threeItemguanwang3.shiTunBianYaQiBei.Add(new supportClasses.CommonValueItem("石屯变压器北", "105", "标签", "", ""));
                threeItemguanwang3.siJiSheQu.Add(new supportClasses.CommonValueItem("四季社区", "186", "标签", "", ""));
                threeItemguanwang3.hongXing.Add(new supportClasses.CommonValueItem("红星", "63", "标签", "", ""));
                result.GuanWangJianCeDian3.Add(threeItemguanwang3);
                supportClasses.GuanWangJianCeDianThree fourItemguanwang3 = new supportClasses.GuanWangJianCeDianThree();
                fourItemguanwang3.stationName = "压力";

                // The pressure tags for this group mix 247 and 248 into a run from 280 to 292.
                // Each ID has to be matched to its point one by one.
                fourItemguanwang3.chenLou.Add(new supportClasses.CommonValueItem("陈楼", "281", "标签", "", ""));
                fourItemguanwang3.piLiShuiBiaoJin.Add(new supportClasses.CommonValueItem("皮里水表井", "247", "标签", "", ""));
                fourItemguanwang3.lunZhenYuZhuangJin.Add(new supportClasses.CommonValueItem("伦镇于庄井", "283", "标签", "", ""));
                fourItemguanwang3.wangZiFu.Add(new supportClasses.CommonValueItem("王子付", "280", "标签", "", ""));
                fourItemguanwang3.liuZhuangJin.Add(new supportClasses.CommonValueItem("柳庄井", "282", "标签", "", ""));
                fourItemguanwang3.geHuTun.Add(new supportClasses.CommonValueItem("各户屯", "284", "标签", "", ""));
                fourItemguanwang3.shiTunZhangWangJin.Add(new supportClasses.CommonValueItem("石屯张王井", "285", "标签", "", ""));
                fourItemguanwang3.maMiao.Add(new supportClasses.CommonValueItem("马庙", "286", "标签", "", ""));
                fourItemguanwang3.shiTunBianYaQiNan.Add(new supportClasses.CommonValueItem("石屯变压器南", "287", "标签", "", ""));
                fourItemguanwang3.zhangAnShuiBiaoJin.Add(new supportClasses.CommonValueItem("张安水表井", "288", "标签", "", ""));
                fourItemguanwang3.BeiQiuShuiBiaoJin.Add(new supportClasses.CommonValueItem("北丘水表井", "289", "标签", "", ""));
                fourItemguanwang3.houWangJin.Add(new supportClasses.CommonValueItem("后王井", "290", "标签", "", ""));
                fourItemguanwang3.shiTunBianYaQiBei.Add(new supportClasses.CommonValueItem("石屯变压器北", "291", "标签", "", ""));
                fourItemguanwang3.siJiSheQu.Add(new supportClasses.CommonValueItem("四季社区", "292", "标签", "", ""));
                fourItemguanwang3.hongXing.Add(new supportClasses.CommonValueItem("红星", "248", "标签", "", ""));
                result.GuanWangJianCeDian3.Add(fourItemguanwang3);
                
                // Group Four uses the same row labels. Several of its display names include a
                // second name in full-width parentheses, which is stored in the item as plain text
                // and sent unchanged.
                supportClasses.GuanWangJianCeDianFour oneItemguanwang4 = new supportClasses.GuanWangJianCeDianFour();
                oneItemguanwang4.stationName = "瞬时流量";

                oneItemguanwang4.daPang.Add(new supportClasses.CommonValueItem("大庞", "187", "标签", "", ""));
                oneItemguanwang4.wangZiFuNan.Add(new supportClasses.CommonValueItem("王子付南", "100", "标签", "", ""));
                oneItemguanwang4.nanSun.Add(new supportClasses.CommonValueItem("南孙", "190", "标签", "", ""));
                oneItemguanwang4.juZhenTieLuXiSiZhuang.Add(new supportClasses.CommonValueItem("莒镇铁路西司庄（司庄井）", "193", "标签", "", ""));
                oneItemguanwang4.xinZhaiSheQu.Add(new supportClasses.CommonValueItem("辛寨社区", "196", "标签", "", ""));
                oneItemguanwang4.juZhenJin.Add(new supportClasses.CommonValueItem("莒镇井", "199", "标签", "", ""));
                oneItemguanwang4.wangZhuangJin.Add(new supportClasses.CommonValueItem("王庄井（前王井）", "202", "标签", "", ""));
                oneItemguanwang4.jianCeDian57.Add(new supportClasses.CommonValueItem("监测点57", "205", "标签", "", ""));
                oneItemguanwang4.sanLiYang.Add(new supportClasses.CommonValueItem("三里杨（三里井）", "208", "标签", "", ""));
                oneItemguanwang4.yaoZhuangYaLiBianSongQi.Add(new supportClasses.CommonValueItem("姚庄压力变送器井", "211", "标签", "", ""));
                oneItemguanwang4.xingDianShuiBiaoJin.Add(new supportClasses.CommonValueItem("邢店水表井", "64", "标签", "", ""));
                oneItemguanwang4.jinZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("纪庄水表井", "214", "标签", "", ""));
                oneItemguanwang4.xinShuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("信双水表井", "217", "标签", "", ""));
                oneItemguanwang4.zhangZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("张庄水表井", "220", "标签", "", ""));
                oneItemguanwang4.liangYongXiXiaoZhang.Add(new supportClasses.CommonValueItem("梁永西小张（压力变送器）", "223", "标签", "", ""));
                result.GuanWangJianCeDian4.Add(oneItemguanwang4);
                supportClasses.GuanWangJianCeDianFour twoItemguanwang4 = new supportClasses.GuanWangJianCeDianFour();
                twoItemguanwang4.stationName = "累计流量";

                twoItemguanwang4.daPang.Add(new supportClasses.CommonValueItem("大庞", "188", "标签", "", ""));
                twoItemguanwang4.wangZiFuNan.Add(new supportClasses.CommonValueItem("王子付南", "101", "标签", "", ""));
                twoItemguanwang4.nanSun.Add(new supportClasses.CommonValueItem("南孙", "191", "标签", "", ""));
                twoItemguanwang4.juZhenTieLuXiSiZhuang.Add(new supportClasses.CommonValueItem("莒镇铁路西司庄（司庄井）", "194", "标签", "", ""));
                twoItemguanwang4.xinZhaiSheQu.Add(new supportClasses.CommonValueItem("辛寨社区", "197", "标签", "", ""));
                twoItemguanwang4.juZhenJin.Add(new supportClasses.CommonValueItem("莒镇井", "200", "标签", "", ""));
                twoItemguanwang4.wangZhuangJin.Add(new supportClasses.CommonValueItem("王庄井（前王井）", "203", "标签", "", ""));
                twoItemguanwang4.jianCeDian57.Add(new supportClasses.CommonValueItem("监测点57", "206", "标签", "", ""));
                twoItemguanwang4.sanLiYang.Add(new supportClasses.CommonValueItem("三里杨（三里井）", "209", "标签", "", ""));
                twoItemguanwang4.yaoZhuangYaLiBianSongQi.Add(new supportClasses.CommonValueItem("姚庄压力变送器井", "212", "标签", "", ""));
                twoItemguanwang4.xingDianShuiBiaoJin.Add(new supportClasses.CommonValueItem("邢店水表井", "65", "标签", "", ""));
                twoItemguanwang4.jinZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("纪庄水表井", "215", "标签", "", ""));
                twoItemguanwang4.xinShuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("信双水表井", "218", "标签", "", ""));
                twoItemguanwang4.zhangZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("张庄水表井", "221", "标签", "", ""));
                twoItemguanwang4.liangYongXiXiaoZhang.Add(new supportClasses.CommonValueItem("梁永西小张（压力变送器）", "224", "标签", "", ""));
                result.GuanWangJianCeDian4.Add(twoItemguanwang4);
                supportClasses.GuanWangJianCeDianFour threeItemguanwang4 = new supportClasses.GuanWangJianCeDianFour();
                threeItemguanwang4.stationName = "电压";

                threeItemguanwang4.daPang.Add(new supportClasses.CommonValueItem("大庞", "189", "标签", "", ""));
                threeItemguanwang4.wangZiFuNan.Add(new supportClasses.CommonValueItem("王子付南", "102", "标签", "", ""));
                threeItemguanwang4.nanSun.Add(new supportClasses.CommonValueItem("南孙", "192", "标签", "", ""));
                threeItemguanwang4.juZhenTieLuXiSiZhuang.Add(new supportClasses.CommonValueItem("莒镇铁路西司庄（司庄井）", "195", "标签", "", ""));
                threeItemguanwang4.xinZhaiSheQu.Add(new supportClasses.CommonValueItem("辛寨社区", "198", "标签", "", ""));
                threeItemguanwang4.juZhenJin.Add(new supportClasses.CommonValueItem("莒镇井", "201", "标签", "", ""));
                threeItemguanwang4.wangZhuangJin.Add(new supportClasses.CommonValueItem("王庄井（前王井）", "204", "标签", "", ""));
                threeItemguanwang4.jianCeDian57.Add(new supportClasses.CommonValueItem("监测点57", "207", "标签", "", ""));
                threeItemguanwang4.sanLiYang.Add(new supportClasses.CommonValueItem("三里杨（三里井）", "210", "标签", "", ""));
                threeItemguanwang4.yaoZhuangYaLiBianSongQi.Add(new supportClasses.CommonValueItem("姚庄压力变送器井", "213", "标签", "", ""));
                threeItemguanwang4.xingDianShuiBiaoJin.Add(new supportClasses.CommonValueItem("邢店水表井", "66", "标签", "", ""));
                threeItemguanwang4.jinZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("纪庄水表井", "216", "标签", "", ""));
                threeItemguanwang4.xinShuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("信双水表井", "219", "标签", "", ""));
                threeItemguanwang4.zhangZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("张庄水表井", "222", "标签", "", ""));
                threeItemguanwang4.liangYongXiXiaoZhang.Add(new supportClasses.CommonValueItem("梁永西小张（压力变送器）", "225", "标签", "", ""));
                result.GuanWangJianCeDian4.Add(threeItemguanwang4);
                supportClasses.GuanWangJianCeDianFour fourItemguanwang4 = new supportClasses.GuanWangJianCeDianFour();
                fourItemguanwang4.stationName = "压力";

                fourItemguanwang4.daPang.Add(new supportClasses.CommonValueItem("大庞", "293", "标签", "", ""));
                fourItemguanwang4.wangZiFuNan.Add(new supportClasses.CommonValueItem("王子付南", "294", "标签", "", ""));
                fourItemguanwang4.nanSun.Add(new supportClasses.CommonValueItem("南孙", "295", "标签", "", ""));
                fourItemguanwang4.juZhenTieLuXiSiZhuang.Add(new supportClasses.CommonValueItem("莒镇铁路西司庄（司庄井）", "296", "标签", "", ""));
                fourItemguanwang4.xinZhaiSheQu.Add(new supportClasses.CommonValueItem("辛寨社区", "297", "标签", "", ""));
                fourItemguanwang4.juZhenJin.Add(new supportClasses.CommonValueItem("莒镇井", "298", "标签", "", ""));
                fourItemguanwang4.wangZhuangJin.Add(new supportClasses.CommonValueItem("王庄井（前王井）", "299", "标签", "", ""));
                fourItemguanwang4.jianCeDian57.Add(new supportClasses.CommonValueItem("监测点57", "300", "标签", "", ""));
                fourItemguanwang4.sanLiYang.Add(new supportClasses.CommonValueItem("三里杨（三里井）", "301", "标签", "", ""));
                fourItemguanwang4.yaoZhuangYaLiBianSongQi.Add(new supportClasses.CommonValueItem("姚庄压力变送器井", "302", "标签", "", ""));
                fourItemguanwang4.xingDianShuiBiaoJin.Add(new supportClasses.CommonValueItem("邢店水表井", "249", "标签", "", ""));
                fourItemguanwang4.jinZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("纪庄水表井", "303", "标签", "", ""));
                fourItemguanwang4.xinShuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("信双水表井", "304", "标签", "", ""));
                fourItemguanwang4.zhangZhuangShuiBiaoJin.Add(new supportClasses.CommonValueItem("张庄水表井", "305", "标签", "", ""));
                fourItemguanwang4.liangYongXiXiaoZhang.Add(new supportClasses.CommonValueItem("梁永西小张（压力变送器）", "306", "标签", "", ""));
                result.GuanWangJianCeDian4.Add(fourItemguanwang4);

                // Group Five has eleven points instead of fifteen, so its rows are shorter and it
                // yields 44 lookups in the fill stage.
                supportClasses.GuanWangJianCeDianFive oneItemguanwang5 = new supportClasses.GuanWangJianCeDianFive();
                oneItemguanwang5.stationName = "瞬时流量";

                oneItemguanwang5.liangMiao.Add(new supportClasses.CommonValueItem("梁庙", "226", "标签", "", ""));
                oneItemguanwang5.qianYouFangJin.Add(new supportClasses.CommonValueItem("前油坊井", "229", "标签", "", ""));
                oneItemguanwang5.liTunJie.Add(new supportClasses.CommonValueItem("李屯街", "232", "标签", "", ""));
                oneItemguanwang5.lunZhenBeiJieJin.Add(new supportClasses.CommonValueItem("伦镇北街井", "94", "标签", "", ""));
                oneItemguanwang5.zhangLiDian.Add(new supportClasses.CommonValueItem("张李店", "235", "标签", "", ""));
                // This point takes its tags from a much higher range: 482 to 484 for the first
                // three rows and 487 for pressure. These IDs sit near the end of the query's IN
                // list.
                oneItemguanwang5.qiYao.Add(new supportClasses.CommonValueItem("齐姚", "482", "标签", "", ""));
                oneItemguanwang5.nanDianShuiBiaoJin.Add(new supportClasses.CommonValueItem("南店水表井", "67", "标签", "", ""));
                oneItemguanwang5.xiaoShiLiuSheQu.Add(new supportClasses.CommonValueItem("肖寺刘社区", "241", "标签", "", ""));
                oneItemguanwang5.fangShiSheQuShuiBiaoJin.Add(new supportClasses.CommonValueItem("房寺社区水表井", "70", "标签", "", ""));
                oneItemguanwang5.sunQiao.Add(new supportClasses.CommonValueItem("孙桥", "73", "标签", "", ""));
                oneItemguanwang5.anRenJie.Add(new supportClasses.CommonValueItem("安仁街", "238", "标签", "", ""));
                result.GuanWangJianCeDian5.Add(oneItemguanwang5);
                supportClasses.GuanWangJianCeDianFive twoItemguanwang5 = new supportClasses.GuanWangJianCeDianFive();
                twoItemguanwang5.stationName = "累计流量";

                twoItemguanwang5.liangMiao.Add(new supportClasses.CommonValueItem("梁庙", "227", "标签", "", ""));
                twoItemguanwang5.qianYouFangJin.Add(new supportClasses.CommonValueItem("前油坊井", "230", "标签", "", ""));
                twoItemguanwang5.liTunJie.Add(new supportClasses.CommonValueItem("李屯街", "233", "标签", "", ""));
                twoItemguanwang5.lunZhenBeiJieJin.Add(new supportClasses.CommonValueItem("伦镇北街井", "95", "标签", "", ""));
                twoItemguanwang5.zhangLiDian.Add(new supportClasses.CommonValueItem("张李店", "236", "标签", "", ""));
                twoItemguanwang5.qiYao.Add(new supportClasses.CommonValueItem("齐姚", "483", "标签", "", ""));
                twoItemguanwang5.nanDianShuiBiaoJin.Add(new supportClasses.CommonValueItem("南店水表井", "68", "标签", "", ""));
                twoItemguanwang5.xiaoShiLiuSheQu.Add(new supportClasses.CommonValueItem("肖寺刘社区", "242", "标签", "", ""));
                twoItemguanwang5.fangShiSheQuShuiBiaoJin.Add(new supportClasses.CommonValueItem("房寺社区水表井", "71", "标签", "", ""));
                twoItemguanwang5.sunQiao.Add(new supportClasses.CommonValueItem("孙桥", "74", "标签", "", ""));
                twoItemguanwang5.anRenJie.Add(new supportClasses.CommonValueItem("安仁街", "239", "标签", "", ""));
                result.GuanWangJianCeDian5.Add(twoItemguanwang5);
                supportClasses.GuanWangJianCeDianFive threeItemguanwang5 = new supportClasses.GuanWangJianCeDianFive();
                threeItemguanwang5.stationName = "电压";

                threeItemguanwang5.liangMiao.Add(new supportClasses.CommonValueItem("梁庙", "228", "标签", "", ""));
                threeItemguanwang5.qianYouFangJin.Add(new supportClasses.CommonValueItem("前油坊井", "231", "标签", "", ""));
                threeItemguanwang5.liTunJie.Add(new supportClasses.CommonValueItem("李屯街", "234", "标签", "", ""));
                threeItemguanwang5.lunZhenBeiJieJin.Add(new supportClasses.CommonValueItem("伦镇北街井", "96", "标签", "", ""));
                threeItemguanwang5.zhangLiDian.Add(new supportClasses.CommonValueItem("张李店", "237", "标签", "", ""));
                threeItemguanwang5.qiYao.Add(new supportClasses.CommonValueItem("齐姚", "484", "标签", "", ""));
                threeItemguanwang5.nanDianShuiBiaoJin.Add(new supportClasses.CommonValueItem("南店水表井", "69", "标签", "", ""));
                threeItemguanwang5.xiaoShiLiuSheQu.Add(new supportClasses.CommonValueItem("肖寺刘社区", "243", "标签", "", ""));
                threeItemguanwang5.fangShiSheQuShuiBiaoJin.Add(new supportClasses.CommonValueItem("房寺社区水表井", "72", "标签", "", ""));
                threeItemguanwang5.sunQiao.Add(new supportClasses.CommonValueItem("孙桥", "75", "标签", "", ""));
                threeItemguanwang5.anRenJie.Add(new supportClasses.CommonValueItem("安仁街", "240", "标签", "", ""));
                result.GuanWangJianCeDian5.Add(threeItemguanwang5);
                supportClasses.GuanWangJianCeDianFive fourItemguanwang5 = new supportClasses.GuanWangJianCeDianFive();
                fourItemguanwang5.stationName = "压力";

                fourItemguanwang5.liangMiao.Add(new supportClasses.CommonValueItem("梁庙", "307", "标签", "", ""));
                fourItemguanwang5.qianYouFangJin.Add(new supportClasses.CommonValueItem("前油坊井", "308", "标签", "", ""));
                fourItemguanwang5.liTunJie.Add(new supportClasses.CommonValueItem("李屯街", "309", "标签", "", ""));
                fourItemguanwang5.lunZhenBeiJieJin.Add(new supportClasses.CommonValueItem("伦镇北街井", "310", "标签", "", ""));
                fourItemguanwang5.zhangLiDian.Add(new supportClasses.CommonValueItem("张李店", "311", "标签", "", ""));
                fourItemguanwang5.qiYao.Add(new supportClasses.CommonValueItem("齐姚", "487", "标签", "", ""));
                fourItemguanwang5.nanDianShuiBiaoJin.Add(new supportClasses.CommonValueItem("南店水表井", "250", "标签", "", ""));
                fourItemguanwang5.xiaoShiLiuSheQu.Add(new supportClasses.CommonValueItem("肖寺刘社区", "313", "标签", "", ""));
                fourItemguanwang5.fangShiSheQuShuiBiaoJin.Add(new supportClasses.CommonValueItem("房寺社区水表井", "251", "标签", "", ""));
                fourItemguanwang5.sunQiao.Add(new supportClasses.CommonValueItem("孙桥", "252", "标签", "", ""));
                fourItemguanwang5.anRenJie.Add(new supportClasses.CommonValueItem("安仁街", "312", "标签", "", ""));
                // This is the last layout Add. If an exception occurs before it, the groups not
                // yet built have no rows in the E-1 response.
                result.GuanWangJianCeDian5.Add(fourItemguanwang5);
            }
            catch (Exception e)
            {
                // An exception while building the layout returns at once. The query is not run, so
                // the dashboard receives only the fields set so far.
                result.success = false;
                // The stage code is joined to e.Message with no separator, so "E-1" followed by
                // "Index was out of range." gives "E-1Index was out of range.". A client finds the
                // stage in the first three characters.
                result.message = "E-1" + e.Message;
                // CreateTextResponse puts this JSON string into the WCF reply with the given
                // content type. The body is sent as this exact text, without passing through the
                // service's configured formatter.
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
            }

            // dt2 is declared outside the query's try block because the fill stage reads it after
            // that block has closed.
            DataTable dt2 = new DataTable();
            // The fill stage runs only if this block completes without an exception. A dt2 left
            // half loaded by a failed Fill is therefore never read.
            try
            {
                // This query returns the latest realtime row for each listed tag. diff is the age
                // of that row in minutes, measured against the database server clock. The boundary
                // table is joined with a LEFT JOIN, so a tag with no limits still comes back with
                // null dLow/dHigh/nLow/nHigh/containValue. The station and tag tables are joined
                // with inner comma joins, so a tag without a matching station row or realtime row
                // is dropped. The IN list must cover every tag ID used in the layout, plus tags
                // 11, 570 and 571, which only the inflow derivation reads. Repeated IDs in the
                // list do not duplicate rows, because IN is a set test.
                string sqlCmdLastValue = @"SELECT t4.TagID,ParamName,Time,PV,diff,ParamUnit,T5.dHigh,T5.dLow,T5.nHigh,T5.nLow,T5.containValue FROM 
                                    (SELECT T3.TagID,T3.ParamName,T2.Time ,T2.PV,DATEDIFF(minute,T2.Time,GETDATE()) diff,T3.ParamUnit
                                    FROM 
	                                dbo.CIV_DIC_STATION T1,
	                                dbo.CIV_MONITOR_REALTIMEDATA T2,
	                                dbo.CIV_MONITOR_TAG T3
                                    WHERE T3.TagID IN(
		                            11,5,13,7,6,9,10,8,1,2,34,35,36,76,77,78,82,83,84,85,86,87,37,38,39,79,80,81,55,56,57,58,59,60,88,89,90,40,67,68,69,110,
                                    41,42,97,98,99,52,53,54,43,44,45,46,47,48,49,50,51,91,92,93,61,62,63,64,65,66,94,95,96,70,71,72,73,74,75,106,107,108,109,
                                    111,112,113,114,115,116,117,118,119,120,121,121,122,123,124,125,126,127,128,129,130,131,132,133,134,135,196,197,166,194,
                                    136,137,138,139,140,141,142,143,144,145,146,147,148,149,150,151,152,153,154,155,156,157,158,159,163,164,165,160,161,162,
                                    195,167,168,169,170,171,172,173,174,175,176,177,178,179,180,181,182,183,103,104,105,184,185,186,187,188,189,100,101,102,
                                    190,191,192,193,198,199,200,201,202,203,204,205,206,207,208,209,210,211,212,213,214,215,216,217,218,219,220,221,222,223,
                                    224,225,226,227,228,229,230,231,232,233,234,235,236,237,238,239,240,241,242,243,244,249,250,251,252,253,255,256,257,258,
                                    259,260,261,262,245,263,264,265,254,266,267,268,269,270,271,272,246,273,274,275,276,277,278,279,281,247,283,280,282,284,
                                    285,286,287,288,289,290,291,292,248,293,294,295,296,297,298,299,300,301,302,303,304,305,306,307,308,309,310,369,370,371,
                                    393,394,395,380,381,382,385,386,387,359,356,353,349,354,350,348,355,358,357,351,352,376,377,378,338,368,380,311,313,312,
                                    374,372,373,366,364,365,367,327,328,329,331,330,322,323,324,326,325,332,333,334,336,335,360,397,398,399,379,337,339,392,384,
                                    401,402,403,433,434,435,461,462,463,461,462,463,473,474,475,408,409,410,429,430,431,492,493,494,481,424,428,416,420,488,
                                    425,426,427,441,442,443,437,438,439,457,458,459,421,422,423,469,470,471,478,479,477,490,488,489,415,486,485,414,480,452,
                                    417,418,419,449,448,455,454,445,444,451,450,447,446,492,456,436,440,453,500,501,482,483,484,487,390,352,465,476,396,391,
                                    468,400,432,460,464,472,514,388,375,466,389,467,383,332,411,491,495,348,513,570,571                                                                  
                                    )
                                    AND T1.StationID=T3.StationID
                                    AND T2.TagID=T3.TagID) T4 
                                    left join(   
                                        SELECT  dLow ,
                                                dHigh,
                                                nLow ,
                                                nHigh,
                                                containValue,
                                                TagID FROM [dbo].[CIV_MONITOR_BOUNDARY]) t5    
                                                on T4.TagID=t5.TagID";

                // The using blocks dispose the connection, command and adapter even when Fill
                // throws. The catch below then reports E-2.
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    // Open is called inside the try. An unreachable server or a bad connection
                    // string therefore surfaces as an E-2 response carrying the provider's message
                    // text.
                    conn.Open();
                    // The command comes from the already open connection and is bound to it. No
                    // parameters are added, because the query takes no input from the request.
                    using (var cmd = conn.CreateCommand())
                    {
                        // No CommandTimeout is set, so the SqlCommand default of 30 seconds
                        // applies, and a slower query ends with E-2. In the query,
                        // DATEDIFF(minute, ...) counts minute boundaries crossed. A row stamped
                        // 10:00:59 and read at 10:01:00 already has diff 1, while one stamped
                        // 10:00:00 and read at 10:00:59 has diff 0.
                        cmd.CommandText = sqlCmdLastValue;
                        // SqlDataAdapter.Fill leaves an already open connection open. The outer
                        // using closes it when this block ends, whether or not Fill succeeded.
                        using (var adapter = new SqlDataAdapter(cmd))
                        {
                            // All matching rows are loaded into memory in one round trip. Every
                            // FillItem call below looks up values in this table instead of
                            // querying again.
                            adapter.Fill(dt2);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // A query failure returns with the layout intact but unfilled. Items keep their
                // constructor values and success is false.
                result.success = false;
                // As with E-1, the stage code is joined directly to the exception text, so a login
                // or timeout error message starts with "E-2".
                result.message = "E-2" + e.Message;
                // This response is the whole layout with unfilled placeholders. A client must
                // check success before trusting any value in it.
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
            }

            // Inside this block, order matters only for the plant rules. The site and pipe-network
            // groups after the plant loop are independent lookups; they could be reordered without
            // changing any value.
            try
            {
                // All plant rules below test the index i. Index 0 runs fully before index 1, so
                // anything index 1 borrows from index 0 is already filled by then.
                for (int i = 0; i < result.factory.Count; i++)
                {

                    // Both plants have exactly one inflow entry, so this loop runs once per plant.
                    // For index 1, any extra entries would all receive the same three-tag sum,
                    // because the sum does not depend on i0.
                    for (int i0 = 0; i0 < result.factory[i].jinShuiLiuLiang.Count; i0++)
                    {
                        //进水流量
                        if (i == 1)
                        {
                            // Each operand is fetched by giving FillItem a fresh item built only
                            // for this lookup. Tags 11, 570 and 571 therefore never appear in the
                            // JSON themselves, and only the lastValue of each returned item is
                            // used.
                            double v1 = Convert.ToDouble(FillItem(dt2, new supportClasses.CommonValueItem("第三水厂", "11", "标签", "", "")).lastValue);
                            double v2 = Convert.ToDouble(FillItem(dt2, new supportClasses.CommonValueItem("第三水厂", "570", "标签", "", "")).lastValue);
                            // Example: readings of 120.5, 80 and 0.25 give 200.75, which is stored
                            // as "200.75".
                            double v3 = Convert.ToDouble(FillItem(dt2, new supportClasses.CommonValueItem("第三水厂", "571", "标签", "", "")).lastValue);

                            // ToString("0.00") always writes two decimals. It uses the server's
                            // current culture, which also decides the decimal separator in the
                            // JSON string.
                            result.factory[i].jinShuiLiuLiang[i0].lastValue = (v1 + v2 + v3).ToString("0.00");
                            // A sensorID of "-100" marks this value as computed rather than read
                            // from a single tag. The same marker is used for every derived slot.
                            result.factory[i].jinShuiLiuLiang[i0].sensorID = "-100";
                            // The unit is borrowed from the second plant's already filled inflow
                            // item at factory[i - 1]. This works only while the third plant sits
                            // directly after it in the list and that item was filled first.
                            result.factory[i].jinShuiLiuLiang[i0].unit = result.factory[i - 1].jinShuiLiuLiang[0].unit;
                        }
                        else
                        {
                            // For index 0, the item FillItem returns replaces the configured one
                            // at the same position, so the list's length and order stay as built.
                            result.factory[i].jinShuiLiuLiang[i0] = FillItem(dt2, result.factory[i].jinShuiLiuLiang[i0]);
                        }
                    }
                    
                    for (int i1 = 0; i1 < result.factory[i].jinShuiZongLiang.Count; i1++)
                    {
                        //进水总量
                        result.factory[i].jinShuiZongLiang[i1] = FillItem(dt2, result.factory[i].jinShuiZongLiang[i1]);

                    }

                    // For index 1, this loop fills both outside outflows (481 and 480). The NW
                    // derivation below reads them again through FillItem, so the stored items and
                    // that derivation's operands come from the same dt2 rows.
                    for (int i2 = 0; i2 < result.factory[i].chuShuiLiuLiangCW.Count; i2++)
                    {
                        //出水流量厂外
                        result.factory[i].chuShuiLiuLiangCW[i2] = FillItem(dt2, result.factory[i].chuShuiLiuLiangCW[i2]);
                    }

                    // The third plant has one NW entry, so i3 is 0. The derivation then reads
                    // chuShuiLiuLiang[0] (tag 5) and yinShuiLiuLiang[0] (tag 351), alongside the
                    // two CW tags.
                    for (int i3 = 0; i3 < result.factory[i].chuShuiLiuLiangNW.Count; i3++)
                    {
                        //出水流量厂内
                        if (i == 1)
                        {
                            // Each operand is read again through FillItem from the configured
                            // items, not from the already stored values. The result therefore does
                            // not depend on which lists have been filled earlier in this pass.
                            double v1 = Convert.ToDouble(FillItem(dt2, result.factory[i].chuShuiLiuLiang[i3]).lastValue);
                            // CW[0] and CW[1] are fixed indexes that do not follow i3. Every NW
                            // entry would therefore subtract the same two outside outflows.
                            double v2 = Convert.ToDouble(FillItem(dt2, result.factory[i].chuShuiLiuLiangCW[0]).lastValue);
                            double v3 = Convert.ToDouble(FillItem(dt2, result.factory[i].chuShuiLiuLiangCW[1]).lastValue);
                            double v4 = Convert.ToDouble(FillItem(dt2, result.factory[i].yinShuiLiuLiang[i3]).lastValue);

                            // In-plant outflow is total outflow minus both outside outflows minus
                            // diversion flow. Example: 1000 - 300 - 250 - 100 gives "350.00". A
                            // negative result is written as is.
                            result.factory[i].chuShuiLiuLiangNW[i3].lastValue = (v1 - v2 - v3 - v4).ToString("0.00");
                            result.factory[i].chuShuiLiuLiangNW[i3].sensorID = "-100";
                            // The unit is copied from chuShuiLiuLiangCW[i3]. That item was already
                            // filled by the loop just above, so this copy must stay after the CW
                            // loop.
                            result.factory[i].chuShuiLiuLiangNW[i3].unit = result.factory[i].chuShuiLiuLiangCW[i3].unit;
                        }
                        else
                        {
                            // For factory index 0, the in-plant outflow is read from its tag. The
                            // total-outflow rule further down depends on this slot.
                            result.factory[i].chuShuiLiuLiangNW[i3] = FillItem(dt2, result.factory[i].chuShuiLiuLiangNW[i3]);
                        }
                    }

                    // The loops from here down to yeWei2 are plain lookups. The derivations read
                    // their operands through FillItem rather than from these stored results, so
                    // moving these loops does not change any computed value.
                    for (int i4 = 0; i4 < result.factory[i].chuShuiZongLiangCW.Count; i4++)
                    {
                        //出水总量厂外
                        result.factory[i].chuShuiZongLiangCW[i4] = FillItem(dt2, result.factory[i].chuShuiZongLiangCW[i4]);
                    }

                    for (int i5 = 0; i5 < result.factory[i].chuShuiZongLiangNW.Count; i5++)
                    {
                        //出水总量厂内
                        result.factory[i].chuShuiZongLiangNW[i5] = FillItem(dt2, result.factory[i].chuShuiZongLiangNW[i5]);
                    }

                    // For index 1, yinShuiLiuLiang[0] was already read by the NW derivation above.
                    // Filling it here afterwards stores that same dt2 reading in the JSON.
                    for (int i6 = 0; i6 < result.factory[i].yinShuiLiuLiang.Count; i6++)
                    {
                        //引水流量
                        result.factory[i].yinShuiLiuLiang[i6] = FillItem(dt2, result.factory[i].yinShuiLiuLiang[i6]);
                    }

                    for (int i7 = 0; i7 < result.factory[i].yinShuiZongLiang.Count; i7++)
                    {
                        //引水总量
                        result.factory[i].yinShuiZongLiang[i7] = FillItem(dt2, result.factory[i].yinShuiZongLiang[i7]);
                    }

                    // For the second plant, this loop also passes the entry with an empty tag ID
                    // to FillItem and stores whatever comes back. No branch here treats that entry
                    // differently.
                    for (int i8 = 0; i8 < result.factory[i].chuShuiYaLi.Count; i8++)
                    {
                        //出水压力
                        result.factory[i].chuShuiYaLi[i8] = FillItem(dt2, result.factory[i].chuShuiYaLi[i8]);
                    }

                    for (int i9 = 0; i9 < result.factory[i].jinShuiZhuoDu.Count; i9++)
                    {
                        //进水浊度
                        result.factory[i].jinShuiZhuoDu[i9] = FillItem(dt2, result.factory[i].jinShuiZhuoDu[i9]);
                    }


                    for (int i10 = 0; i10 < result.factory[i].chuShuiZhuoDu.Count; i10++)
                    {
                        //出水浊度
                        result.factory[i].chuShuiZhuoDu[i10] = FillItem(dt2, result.factory[i].chuShuiZhuoDu[i10]);
                    }


                    for (int i11 = 0; i11 < result.factory[i].chuShuiPH.Count; i11++)
                    {
                        //出水PH
                        result.factory[i].chuShuiPH[i11] = FillItem(dt2, result.factory[i].chuShuiPH[i11]);
                    }

                    for (int i12 = 0; i12 < result.factory[i].chuShuiClO2.Count; i12++)
                    {
                        //出水ClO2
                        result.factory[i].chuShuiClO2[i12] = FillItem(dt2, result.factory[i].chuShuiClO2[i12]);
                    }

                    for (int i13 = 0; i13 < result.factory[i].dianDaoLv.Count; i13++)
                    {
                        //电导率
                        result.factory[i].dianDaoLv[i13] = FillItem(dt2, result.factory[i].dianDaoLv[i13]);
                    }
                  
                    // The level loops have no per-plant case. Each plant's yeWei1 and yeWei2 hold
                    // one tag each.
                    for (int i16 = 0; i16 < result.factory[i].yeWei1.Count; i16++)
                    {
                        //液位1
                        result.factory[i].yeWei1[i16] = FillItem(dt2, result.factory[i].yeWei1[i16]);
                    }

                    for (int i17 = 0; i17 < result.factory[i].yeWei2.Count; i17++)
                    {
                        //液位2
                        result.factory[i].yeWei2[i17] = FillItem(dt2, result.factory[i].yeWei2[i17]);
                    }                 

                    // Only indexes 0 and 1 are handled. A plant at any other index would keep its
                    // configured chuShuiLiuLiang items unchanged.
                    for (int i18 = 0; i18 < result.factory[i].chuShuiLiuLiang.Count; i18++)
                    {
                        //出水流量

                        if (i == 0)
                        {
                            // Total outflow is outside outflow plus in-plant outflow. Example: 600
                            // + 400 gives "1000.00". Both operands are read again from dt2.
                            double v1 =Convert.ToDouble(FillItem(dt2, result.factory[i].chuShuiLiuLiangCW[0]).lastValue);
                            // Only CW[0] and NW[0] are used, whatever i18 is. If this list held
                            // more entries, each would get the same sum.
                            double v2 = Convert.ToDouble(FillItem(dt2, result.factory[i].chuShuiLiuLiangNW[0]).lastValue);

                            // ToString("0.00") rounds to two decimals, so 599.996 + 0.001 is
                            // written as "600.00". Finer precision is not kept in the JSON.
                            result.factory[i].chuShuiLiuLiang[i18].lastValue = (v1 + v2).ToString("0.00");
                            result.factory[i].chuShuiLiuLiang[i18].sensorID = "-100";
                            // The unit comes from chuShuiLiuLiangCW[i18], which was filled earlier
                            // in this iteration. The index assumes CW has at least as many entries
                            // as this list.
                            result.factory[i].chuShuiLiuLiang[i18].unit = result.factory[i].chuShuiLiuLiangCW[i18].unit;
                        }
                        else if (i == 1)
                        {
                            // For the third plant, total outflow is a measured tag, and it is also
                            // an input to the in-plant outflow derivation above.
                            result.factory[i].chuShuiLiuLiang[i18] = FillItem(dt2, result.factory[i].chuShuiLiuLiang[i18]);
                        }
                        
                    }
                }

                // From here on every item is a plain tag lookup. The lists are replaced element by
                // element with the value FillItem returns, so their layout and order stay as
                // built.
                for (int i0 = 0; i0 < result.erCiGongShuiFirst.Count; i0++)
                {
                    //前油坊小区
                    for (int j1 = 0; j1 < result.erCiGongShuiFirst[i0].qianYFXQ.Count; j1++)
                    {
                        // The first secondary-supply rows are filled in place, one FillItem call
                        // per item. Sites have no derivations, so no site's value depends on
                        // another's.
                        result.erCiGongShuiFirst[i0].qianYFXQ[j1] = FillItem(dt2, result.erCiGongShuiFirst[i0].qianYFXQ[j1]);
                    }

                    //盛雅苑
                    for (int j2 = 0; j2 < result.erCiGongShuiFirst[i0].shengYaYuan.Count; j2++)
                    {
                        result.erCiGongShuiFirst[i0].shengYaYuan[j2] = FillItem(dt2, result.erCiGongShuiFirst[i0].shengYaYuan[j2]);
                    }

                    //安盛财富广场
                    for (int j3 = 0; j3 < result.erCiGongShuiFirst[i0].anShengCFGC.Count; j3++)
                    {
                        result.erCiGongShuiFirst[i0].anShengCFGC[j3] = FillItem(dt2, result.erCiGongShuiFirst[i0].anShengCFGC[j3]);
                    }

                    //都阳文阁
                    for (int j4 = 0; j4 < result.erCiGongShuiFirst[i0].duYangWenGe.Count; j4++)
                    {
                        result.erCiGongShuiFirst[i0].duYangWenGe[j4] = FillItem(dt2, result.erCiGongShuiFirst[i0].duYangWenGe[j4]);
                    }

                    //人民医院
                    for (int j5 = 0; j5 < result.erCiGongShuiFirst[i0].renMinZalnoVio.Count; j5++)
                    {
                        result.erCiGongShuiFirst[i0].renMinZalnoVio[j5] = FillItem(dt2, result.erCiGongShuiFirst[i0].renMinZalnoVio[j5]);
                    }

                    //名仕嘉园
                    for (int j6 = 0; j6 < result.erCiGongShuiFirst[i0].mingShiJiaYuan.Count; j6++)
                    {
                        result.erCiGongShuiFirst[i0].mingShiJiaYuan[j6] = FillItem(dt2, result.erCiGongShuiFirst[i0].mingShiJiaYuan[j6]);
                    }

                    //玉荷苑
                    for (int j7 = 0; j7 < result.erCiGongShuiFirst[i0].yuHeYuan.Count; j7++)
                    {
                        result.erCiGongShuiFirst[i0].yuHeYuan[j7] = FillItem(dt2, result.erCiGongShuiFirst[i0].yuHeYuan[j7]);
                    }

                    //花园社区
                    for (int j8 = 0; j8 < result.erCiGongShuiFirst[i0].huaYuanSheQu.Count; j8++)
                    {
                        result.erCiGongShuiFirst[i0].huaYuanSheQu[j8] = FillItem(dt2, result.erCiGongShuiFirst[i0].huaYuanSheQu[j8]);
                    }

                    //乾丰首府
                    for (int j9 = 0; j9 < result.erCiGongShuiFirst[i0].qianFengShouFu.Count; j9++)
                    {
                        result.erCiGongShuiFirst[i0].qianFengShouFu[j9] = FillItem(dt2, result.erCiGongShuiFirst[i0].qianFengShouFu[j9]);
                    }   

                    //福绣水城
                    for (int j10 = 0; j10 < result.erCiGongShuiFirst[i0].fuXiuShuiCheng.Count; j10++)
                    {
                        result.erCiGongShuiFirst[i0].fuXiuShuiCheng[j10] = FillItem(dt2, result.erCiGongShuiFirst[i0].fuXiuShuiCheng[j10]);
                    }   

                    //马庄小区
                    for (int j11 = 0; j11 < result.erCiGongShuiFirst[i0].maZhuangXiaoQu.Count; j11++)
                    {
                        result.erCiGongShuiFirst[i0].maZhuangXiaoQu[j11] = FillItem(dt2, result.erCiGongShuiFirst[i0].maZhuangXiaoQu[j11]);
                    }   

                    //润枫水尚
                    for (int j12 = 0; j12 < result.erCiGongShuiFirst[i0].runFengShuiShang.Count; j12++)
                    {
                        result.erCiGongShuiFirst[i0].runFengShuiShang[j12] = FillItem(dt2, result.erCiGongShuiFirst[i0].runFengShuiShang[j12]);
                    }   

                    //书香门第南区
                    for (int j13 = 0; j13 < result.erCiGongShuiFirst[i0].shuXiangMenDiNanQu.Count; j13++)
                    {
                        result.erCiGongShuiFirst[i0].shuXiangMenDiNanQu[j13] = FillItem(dt2, result.erCiGongShuiFirst[i0].shuXiangMenDiNanQu[j13]);
                    }   

                }

                // The second group is filled the same way, with one loop per zone field, so each
                // zone list is looked up on its own.
                for (int i1 = 0; i1 < result.erCiGongShuiSecond.Count; i1++)
                {

                    //金王府
                    for (int j1 = 0; j1 < result.erCiGongShuiSecond[i1].jinWangFuZY.Count; j1++)
                    {
                        result.erCiGongShuiSecond[i1].jinWangFuZY[j1] = FillItem(dt2, result.erCiGongShuiSecond[i1].jinWangFuZY[j1]);
                    }

                    for (int j2 = 0; j2 < result.erCiGongShuiSecond[i1].jinWangFuGY.Count; j2++)
                    {
                        result.erCiGongShuiSecond[i1].jinWangFuGY[j2] = FillItem(dt2, result.erCiGongShuiSecond[i1].jinWangFuGY[j2]);
                    }

                    //栖庭水岸
                    for (int j3 = 0; j3 < result.erCiGongShuiSecond[i1].qiTingShuiAnZY.Count; j3++)
                    {
                        result.erCiGongShuiSecond[i1].qiTingShuiAnZY[j3] = FillItem(dt2, result.erCiGongShuiSecond[i1].qiTingShuiAnZY[j3]);
                    }

                    for (int j4 = 0; j4 < result.erCiGongShuiSecond[i1].qiTingShuiAnGY.Count; j4++)
                    {
                        result.erCiGongShuiSecond[i1].qiTingShuiAnGY[j4] = FillItem(dt2, result.erCiGongShuiSecond[i1].qiTingShuiAnGY[j4]);
                    }

                    for (int j5 = 0; j5 < result.erCiGongShuiSecond[i1].qiTingShuiAnGY.Count; j5++)
                    {
                        result.erCiGongShuiSecond[i1].qiTingShuiAnGY[j5] = FillItem(dt2, result.erCiGongShuiSecond[i1].qiTingShuiAnGY[j5]);
                    }                  

                    //海泰家园
                    for (int j6 = 0; j6 < result.erCiGongShuiSecond[i1].haiTaiJiaYuanZY.Count; j6++)
                    {
                        result.erCiGongShuiSecond[i1].haiTaiJiaYuanZY[j6] = FillItem(dt2, result.erCiGongShuiSecond[i1].haiTaiJiaYuanZY[j6]);
                    }

                    for (int j7 = 0; j7 < result.erCiGongShuiSecond[i1].haiTaiJiaYuanGY.Count; j7++)
                    {
                        result.erCiGongShuiSecond[i1].haiTaiJiaYuanGY[j7] = FillItem(dt2, result.erCiGongShuiSecond[i1].haiTaiJiaYuanGY[j7]);
                    }

                    //瑞明蓝湾
                    for (int j8 = 0; j8 < result.erCiGongShuiSecond[i1].ruiMingLanWanGaoYa.Count; j8++)
                    {
                        // GaoYa is filled before ZhongYa here, the reverse of the layout order.
                        // Every item is looked up on its own, so the fill order has no effect on
                        // the output.
                        result.erCiGongShuiSecond[i1].ruiMingLanWanGaoYa[j8] = FillItem(dt2, result.erCiGongShuiSecond[i1].ruiMingLanWanGaoYa[j8]);
                    }
                   
                    for (int j9 = 0; j9 < result.erCiGongShuiSecond[i1].ruiMingLanWanZhongYa.Count; j9++)
                    {
                        result.erCiGongShuiSecond[i1].ruiMingLanWanZhongYa[j9] = FillItem(dt2, result.erCiGongShuiSecond[i1].ruiMingLanWanZhongYa[j9]);
                    }

                    //绿景国际
                    for (int j10 = 0; j10 < result.erCiGongShuiSecond[i1].lvJingGuoJiDiYa.Count; j10++)
                    {
                        // lvJingGuoJi needs three loops, one per zone field, matching the three
                        // zone lists built for it in the layout.
                        result.erCiGongShuiSecond[i1].lvJingGuoJiDiYa[j10] = FillItem(dt2, result.erCiGongShuiSecond[i1].lvJingGuoJiDiYa[j10]);
                    }

                    for (int j11 = 0; j11 < result.erCiGongShuiSecond[i1].lvJingGuoJiZhongYa.Count; j11++)
                    {
                        result.erCiGongShuiSecond[i1].lvJingGuoJiZhongYa[j11] = FillItem(dt2, result.erCiGongShuiSecond[i1].lvJingGuoJiZhongYa[j11]);
                    }

                    for (int j12 = 0; j12 < result.erCiGongShuiSecond[i1].lvJingGuoJiGaoYa.Count; j12++)
                    {
                        result.erCiGongShuiSecond[i1].lvJingGuoJiGaoYa[j12] = FillItem(dt2, result.erCiGongShuiSecond[i1].lvJingGuoJiGaoYa[j12]);
                    }

                    //汇通东澜岸
                    for (int j13 = 0; j13 < result.erCiGongShuiSecond[i1].huiTongDongLanAnZY.Count; j13++)
                    {
                        result.erCiGongShuiSecond[i1].huiTongDongLanAnZY[j13] = FillItem(dt2, result.erCiGongShuiSecond[i1].huiTongDongLanAnZY[j13]);
                    }

                    for (int j14 = 0; j14 < result.erCiGongShuiSecond[i1].huiTongDongLanAnGY.Count; j14++)
                    {
                        result.erCiGongShuiSecond[i1].huiTongDongLanAnGY[j14] = FillItem(dt2, result.erCiGongShuiSecond[i1].huiTongDongLanAnGY[j14]);
                    } 
                }

                // Each water-quality field is a list, so if a site had several items in one row,
                // these loops would fill all of them. The layout gives each site one item per row.
                for (int k0 = 0; k0 < result.shuiZhiZaiXian.Count; k0++)
                {

                    for (int k1 = 0; k1 < result.shuiZhiZaiXian[k0].fangSiZhenZF.Count; k1++)
                    {
                        result.shuiZhiZaiXian[k0].fangSiZhenZF[k1] = FillItem(dt2, result.shuiZhiZaiXian[k0].fangSiZhenZF[k1]);
                    }

                    for (int k2 = 0; k2 < result.shuiZhiZaiXian[k0].gaoXinQuGWH.Count; k2++)
                    {
                        result.shuiZhiZaiXian[k0].gaoXinQuGWH[k2] = FillItem(dt2, result.shuiZhiZaiXian[k0].gaoXinQuGWH[k2]);
                    }

                    for (int k3 = 0; k3 < result.shuiZhiZaiXian[k0].juZhenZhenZF.Count; k3++)
                    {
                        result.shuiZhiZaiXian[k0].juZhenZhenZF[k3] = FillItem(dt2, result.shuiZhiZaiXian[k0].juZhenZhenZF[k3]);
                    }

                    for (int k4 = 0; k4 < result.shuiZhiZaiXian[k0].renMinZalnoVio.Count; k4++)
                    {
                        result.shuiZhiZaiXian[k0].renMinZalnoVio[k4] = FillItem(dt2, result.shuiZhiZaiXian[k0].renMinZalnoVio[k4]);
                    }

                    for (int k5 = 0; k5 < result.shuiZhiZaiXian[k0].xinDianZhenZF.Count; k5++)
                    {
                        result.shuiZhiZaiXian[k0].xinDianZhenZF[k5] = FillItem(dt2, result.shuiZhiZaiXian[k0].xinDianZhenZF[k5]);
                    }

                    for (int k6 = 0; k6 < result.shuiZhiZaiXian[k0].garteRelBinGuan.Count; k6++)
                    {
                        result.shuiZhiZaiXian[k0].garteRelBinGuan[k6] = FillItem(dt2, result.shuiZhiZaiXian[k0].garteRelBinGuan[k6]);
                    }

                    for (int k7 = 0; k7 < result.shuiZhiZaiXian[k0].shuiLiJu.Count; k7++)
                    {
                        result.shuiZhiZaiXian[k0].shuiLiJu[k7] = FillItem(dt2, result.shuiZhiZaiXian[k0].shuiLiJu[k7]);
                    }

                }


                 // The rural pumps' loops fill every field, including fanHuiPinLv. Each pump reads
                 // its own frequency tag.
                 for (int ss1 = 0; ss1 < result.NongCunJiaYaBeng.Count; ss1++)
                 {
                     // The pump loops visit all six lists of every pump in an order that differs
                     // from the layout (leiJiLiuLiang before shunShiLiuLiang). The order has no
                     // effect, because each item stands alone.
                     for (int ss2 = 0; ss2 < result.NongCunJiaYaBeng[ss1].sheDingYaLi.Count; ss2++)
                     {
                         result.NongCunJiaYaBeng[ss1].sheDingYaLi[ss2] = FillItem(dt2, result.NongCunJiaYaBeng[ss1].sheDingYaLi[ss2]);
                     }

                     for (int ss3 = 0; ss3 < result.NongCunJiaYaBeng[ss1].jinShuiYaLi.Count; ss3++)
                     {
                         result.NongCunJiaYaBeng[ss1].jinShuiYaLi[ss3] = FillItem(dt2, result.NongCunJiaYaBeng[ss1].jinShuiYaLi[ss3]);
                     }

                     for (int ss4 = 0; ss4 < result.NongCunJiaYaBeng[ss1].chuShuiYaLi.Count; ss4++)
                     {
                         result.NongCunJiaYaBeng[ss1].chuShuiYaLi[ss4] = FillItem(dt2, result.NongCunJiaYaBeng[ss1].chuShuiYaLi[ss4]);
                     }

                     for (int ss5 = 0; ss5 < result.NongCunJiaYaBeng[ss1].leiJiLiuLiang.Count; ss5++)
                     {
                         result.NongCunJiaYaBeng[ss1].leiJiLiuLiang[ss5] = FillItem(dt2, result.NongCunJiaYaBeng[ss1].leiJiLiuLiang[ss5]);
                     }

                     for (int ss6 = 0; ss6 < result.NongCunJiaYaBeng[ss1].shunShiLiuLiang.Count; ss6++)
                     {
                         result.NongCunJiaYaBeng[ss1].shunShiLiuLiang[ss6] = FillItem(dt2, result.NongCunJiaYaBeng[ss1].shunShiLiuLiang[ss6]);
                     }

                     for (int ss7 = 0; ss7 < result.NongCunJiaYaBeng[ss1].fanHuiPinLv.Count; ss7++)
                     {
                         result.NongCunJiaYaBeng[ss1].fanHuiPinLv[ss7] = FillItem(dt2, result.NongCunJiaYaBeng[ss1].fanHuiPinLv[ss7]);
                     }

                 }

                 // The pipe-network groups are filled one after another, with one loop per point
                 // field covering all four rows of the group.
                 for (int kk1 = 0; kk1 < result.GuanWangJianCeDian1.Count; kk1++)
                 {
                     for (int kk2 = 0; kk2 < result.GuanWangJianCeDian1[kk1].guaZhangShuiBiaoJin.Count; kk2++)
                     {
                         result.GuanWangJianCeDian1[kk1].guaZhangShuiBiaoJin[kk2] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].guaZhangShuiBiaoJin[kk2]);
                     }

                     for (int kk3 = 0; kk3 < result.GuanWangJianCeDian1[kk1].tuZhuangShuiBiaoJin.Count; kk3++)
                     {
                         result.GuanWangJianCeDian1[kk1].tuZhuangShuiBiaoJin[kk3] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].tuZhuangShuiBiaoJin[kk3]);
                     }

                     for (int kk4 = 0; kk4 < result.GuanWangJianCeDian1[kk1].liuLiMiao.Count; kk4++)
                     {
                         result.GuanWangJianCeDian1[kk1].liuLiMiao[kk4] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].liuLiMiao[kk4]);
                     }

                     for (int kk5 = 0; kk5 < result.GuanWangJianCeDian1[kk1].jiaoZhaiZi.Count; kk5++)
                     {
                         result.GuanWangJianCeDian1[kk1].jiaoZhaiZi[kk5] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].jiaoZhaiZi[kk5]);
                     }

                     for (int kk6 = 0; kk6 < result.GuanWangJianCeDian1[kk1].siZhuangDongNan.Count; kk6++)
                     {
                         result.GuanWangJianCeDian1[kk1].siZhuangDongNan[kk6] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].siZhuangDongNan[kk6]);
                     }

                     for (int kk7 = 0; kk7 < result.GuanWangJianCeDian1[kk1].mengZhuang.Count; kk7++)
                     {
                         result.GuanWangJianCeDian1[kk1].mengZhuang[kk7] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].mengZhuang[kk7]);
                     }

                     for (int kk8 = 0; kk8 < result.GuanWangJianCeDian1[kk1].fenWangDong.Count; kk8++)
                     {
                         result.GuanWangJianCeDian1[kk1].fenWangDong[kk8] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].fenWangDong[kk8]);
                     }

                     for (int kk9 = 0; kk9 < result.GuanWangJianCeDian1[kk1].xiPuTianHe.Count; kk9++)
                     {
                         result.GuanWangJianCeDian1[kk1].xiPuTianHe[kk9] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].xiPuTianHe[kk9]);
                     }

                     for (int kk10 = 0; kk10 < result.GuanWangJianCeDian1[kk1].jianCeDian18.Count; kk10++)
                     {
                         result.GuanWangJianCeDian1[kk1].jianCeDian18[kk10] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].jianCeDian18[kk10]);
                     }

                     for (int kk11 = 0; kk11 < result.GuanWangJianCeDian1[kk1].jinZhuang.Count; kk11++)
                     {
                         result.GuanWangJianCeDian1[kk1].jinZhuang[kk11] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].jinZhuang[kk11]);
                     }

                     for (int kk12 = 0; kk12 < result.GuanWangJianCeDian1[kk1].fangShiShuiYuanJin.Count; kk12++)
                     {
                         result.GuanWangJianCeDian1[kk1].fangShiShuiYuanJin[kk12] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].fangShiShuiYuanJin[kk12]);
                     }

                     for (int kk13 = 0; kk13 < result.GuanWangJianCeDian1[kk1].xianFeng.Count; kk13++)
                     {
                         result.GuanWangJianCeDian1[kk1].xianFeng[kk13] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].xianFeng[kk13]);
                     }

                     for (int kk14 = 0; kk14 < result.GuanWangJianCeDian1[kk1].liuQiaoXi.Count; kk14++)
                     {
                         result.GuanWangJianCeDian1[kk1].liuQiaoXi[kk14] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].liuQiaoXi[kk14]);
                     }

                     for (int kk15 = 0; kk15 < result.GuanWangJianCeDian1[kk1].wangXinJin.Count; kk15++)
                     {
                         result.GuanWangJianCeDian1[kk1].wangXinJin[kk15] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].wangXinJin[kk15]);
                     }

                     for (int kk16 = 0; kk16 < result.GuanWangJianCeDian1[kk1].cuiLi.Count; kk16++)
                     {
                         result.GuanWangJianCeDian1[kk1].cuiLi[kk16] = FillItem(dt2, result.GuanWangJianCeDian1[kk1].cuiLi[kk16]);
                     }
                 }


                 // Group Two follows the same pattern, with one loop per point field.
                 for (int kk80 = 0; kk80 < result.GuanWangJianCeDian2.Count; kk80++)
                 {
                     for (int kk2 = 0; kk2 < result.GuanWangJianCeDian2[kk80].chengZhaiShuiBiaoJin.Count; kk2++)
                     {
                         result.GuanWangJianCeDian2[kk80].chengZhaiShuiBiaoJin[kk2] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].chengZhaiShuiBiaoJin[kk2]);
                     }

                     for (int kk3 = 0; kk3 < result.GuanWangJianCeDian2[kk80].zhangAnXi.Count; kk3++)
                     {
                         result.GuanWangJianCeDian2[kk80].zhangAnXi[kk3] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].zhangAnXi[kk3]);
                     }

                     for (int kk5 = 0; kk5 < result.GuanWangJianCeDian2[kk80].shiZhongBanJin.Count; kk5++)
                     {
                         result.GuanWangJianCeDian2[kk80].shiZhongBanJin[kk5] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].shiZhongBanJin[kk5]);
                     }

                     for (int kk6 = 0; kk6 < result.GuanWangJianCeDian2[kk80].dongXiaoWang.Count; kk6++)
                     {
                         result.GuanWangJianCeDian2[kk80].dongXiaoWang[kk6] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].dongXiaoWang[kk6]);
                     }

                     for (int kk7 = 0; kk7 < result.GuanWangJianCeDian2[kk80].yuanYingXiaoMai.Count; kk7++)
                     {
                         result.GuanWangJianCeDian2[kk80].yuanYingXiaoMai[kk7] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].yuanYingXiaoMai[kk7]);
                     }

                     for (int kk8 = 0; kk8 < result.GuanWangJianCeDian2[kk80].qianHe.Count; kk8++)
                     {
                         result.GuanWangJianCeDian2[kk80].qianHe[kk8] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].qianHe[kk8]);
                     }

                     for (int kk9 = 0; kk9 < result.GuanWangJianCeDian2[kk80].cheZhanSheQu.Count; kk9++)
                     {
                         result.GuanWangJianCeDian2[kk80].cheZhanSheQu[kk9] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].cheZhanSheQu[kk9]);
                     }

                     for (int kk10 = 0; kk10 < result.GuanWangJianCeDian2[kk80].binHe.Count; kk10++)
                     {
                         result.GuanWangJianCeDian2[kk80].binHe[kk10] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].binHe[kk10]);
                     }

                     for (int kk11 = 0; kk11 < result.GuanWangJianCeDian2[kk80].xiaoWu.Count; kk11++)
                     {
                         result.GuanWangJianCeDian2[kk80].xiaoWu[kk11] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].xiaoWu[kk11]);
                     }

                     for (int kk12 = 0; kk12 < result.GuanWangJianCeDian2[kk80].xinDian.Count; kk12++)
                     {
                         result.GuanWangJianCeDian2[kk80].xinDian[kk12] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].xinDian[kk12]);
                     }

                     for (int kk13 = 0; kk13 < result.GuanWangJianCeDian2[kk80].yangQiaoSheQu.Count; kk13++)
                     {
                         result.GuanWangJianCeDian2[kk80].yangQiaoSheQu[kk13] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].yangQiaoSheQu[kk13]);
                     }

                     for (int kk14 = 0; kk14 < result.GuanWangJianCeDian2[kk80].qianJiaJin.Count; kk14++)
                     {
                         result.GuanWangJianCeDian2[kk80].qianJiaJin[kk14] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].qianJiaJin[kk14]);
                     }

                     for (int kk15 = 0; kk15 < result.GuanWangJianCeDian2[kk80].suiZhuangBiaoJin.Count; kk15++)
                     {
                         result.GuanWangJianCeDian2[kk80].suiZhuangBiaoJin[kk15] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].suiZhuangBiaoJin[kk15]);
                     }

                     for (int kk16 = 0; kk16 < result.GuanWangJianCeDian2[kk80].tianXin.Count; kk16++)
                     {
                         result.GuanWangJianCeDian2[kk80].tianXin[kk16] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].tianXin[kk16]);
                     }

                     for (int kk17 = 0; kk17 < result.GuanWangJianCeDian2[kk80].biZhuangShuiBiaoJin.Count; kk17++)
                     {
                         result.GuanWangJianCeDian2[kk80].biZhuangShuiBiaoJin[kk17] = FillItem(dt2, result.GuanWangJianCeDian2[kk80].biZhuangShuiBiaoJin[kk17]);
                     }
                 }

                 // Each loop pairs one list with its own fill call. A point field added to the
                 // layout therefore also needs a loop here; without one, its items are sent as
                 // configured.
                 for (int kk20 = 0; kk20 < result.GuanWangJianCeDian3.Count; kk20++)
                 {
                     for (int kk2 = 0; kk2 < result.GuanWangJianCeDian3[kk20].chenLou.Count; kk2++)
                     {
                         result.GuanWangJianCeDian3[kk20].chenLou[kk2] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].chenLou[kk2]);
                     }

                     for (int kk3 = 0; kk3 < result.GuanWangJianCeDian3[kk20].piLiShuiBiaoJin.Count; kk3++)
                     {
                         result.GuanWangJianCeDian3[kk20].piLiShuiBiaoJin[kk3] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].piLiShuiBiaoJin[kk3]);
                     }

                     for (int kk4 = 0; kk4 < result.GuanWangJianCeDian3[kk20].lunZhenYuZhuangJin.Count; kk4++)
                     {
                         result.GuanWangJianCeDian3[kk20].lunZhenYuZhuangJin[kk4] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].lunZhenYuZhuangJin[kk4]);
                     }

                     for (int kk5 = 0; kk5 < result.GuanWangJianCeDian3[kk20].wangZiFu.Count; kk5++)
                     {
                         result.GuanWangJianCeDian3[kk20].wangZiFu[kk5] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].wangZiFu[kk5]);
                     }

                     for (int kk6 = 0; kk6 < result.GuanWangJianCeDian3[kk20].liuZhuangJin.Count; kk6++)
                     {
                         result.GuanWangJianCeDian3[kk20].liuZhuangJin[kk6] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].liuZhuangJin[kk6]);
                     }

                     for (int kk7 = 0; kk7 < result.GuanWangJianCeDian3[kk20].geHuTun.Count; kk7++)
                     {
                         result.GuanWangJianCeDian3[kk20].geHuTun[kk7] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].geHuTun[kk7]);
                     }

                     for (int kk8 = 0; kk8 < result.GuanWangJianCeDian3[kk20].shiTunZhangWangJin.Count; kk8++)
                     {
                         result.GuanWangJianCeDian3[kk20].shiTunZhangWangJin[kk8] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].shiTunZhangWangJin[kk8]);
                     }

                     for (int kk9 = 0; kk9 < result.GuanWangJianCeDian3[kk20].maMiao.Count; kk9++)
                     {
                         result.GuanWangJianCeDian3[kk20].maMiao[kk9] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].maMiao[kk9]);
                     }

                     for (int kk10 = 0; kk10 < result.GuanWangJianCeDian3[kk20].shiTunBianYaQiNan.Count; kk10++)
                     {
                         result.GuanWangJianCeDian3[kk20].shiTunBianYaQiNan[kk10] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].shiTunBianYaQiNan[kk10]);
                     }

                     for (int kk11 = 0; kk11 < result.GuanWangJianCeDian3[kk20].zhangAnShuiBiaoJin.Count; kk11++)
                     {
                         result.GuanWangJianCeDian3[kk20].zhangAnShuiBiaoJin[kk11] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].zhangAnShuiBiaoJin[kk11]);
                     }

                     for (int kk12 = 0; kk12 < result.GuanWangJianCeDian3[kk20].BeiQiuShuiBiaoJin.Count; kk12++)
                     {
                         result.GuanWangJianCeDian3[kk20].BeiQiuShuiBiaoJin[kk12] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].BeiQiuShuiBiaoJin[kk12]);
                     }

                     for (int kk13 = 0; kk13 < result.GuanWangJianCeDian3[kk20].houWangJin.Count; kk13++)
                     {
                         result.GuanWangJianCeDian3[kk20].houWangJin[kk13] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].houWangJin[kk13]);
                     }

                     for (int kk14 = 0; kk14 < result.GuanWangJianCeDian3[kk20].shiTunBianYaQiBei.Count; kk14++)
                     {
                         result.GuanWangJianCeDian3[kk20].shiTunBianYaQiBei[kk14] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].shiTunBianYaQiBei[kk14]);
                     }

                     for (int kk15 = 0; kk15 < result.GuanWangJianCeDian3[kk20].siJiSheQu.Count; kk15++)
                     {
                         result.GuanWangJianCeDian3[kk20].siJiSheQu[kk15] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].siJiSheQu[kk15]);
                     }

                     for (int kk16 = 0; kk16 < result.GuanWangJianCeDian3[kk20].hongXing.Count; kk16++)
                     {
                         result.GuanWangJianCeDian3[kk20].hongXing[kk16] = FillItem(dt2, result.GuanWangJianCeDian3[kk20].hongXing[kk16]);
                     }
                 }

                 // Group Four is filled in the layout's point order, 60 lookups over its four
                 // rows.
                 for (int kk30 = 0; kk30 < result.GuanWangJianCeDian4.Count; kk30++)
                 {
                     for (int kk2 = 0; kk2 < result.GuanWangJianCeDian4[kk30].daPang.Count; kk2++)
                     {
                         result.GuanWangJianCeDian4[kk30].daPang[kk2] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].daPang[kk2]);
                     }

                     for (int kk3 = 0; kk3 < result.GuanWangJianCeDian4[kk30].wangZiFuNan.Count; kk3++)
                     {
                         result.GuanWangJianCeDian4[kk30].wangZiFuNan[kk3] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].wangZiFuNan[kk3]);
                     }

                     for (int kk4 = 0; kk4 < result.GuanWangJianCeDian4[kk30].nanSun.Count; kk4++)
                     {
                         result.GuanWangJianCeDian4[kk30].nanSun[kk4] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].nanSun[kk4]);
                     }

                     for (int kk5 = 0; kk5 < result.GuanWangJianCeDian4[kk30].juZhenTieLuXiSiZhuang.Count; kk5++)
                     {
                         result.GuanWangJianCeDian4[kk30].juZhenTieLuXiSiZhuang[kk5] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].juZhenTieLuXiSiZhuang[kk5]);
                     }

                     for (int kk6 = 0; kk6 < result.GuanWangJianCeDian4[kk30].xinZhaiSheQu.Count; kk6++)
                     {
                         result.GuanWangJianCeDian4[kk30].xinZhaiSheQu[kk6] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].xinZhaiSheQu[kk6]);
                     }

                     for (int kk7 = 0; kk7 < result.GuanWangJianCeDian4[kk30].juZhenJin.Count; kk7++)
                     {
                         result.GuanWangJianCeDian4[kk30].juZhenJin[kk7] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].juZhenJin[kk7]);
                     }

                     for (int kk8 = 0; kk8 < result.GuanWangJianCeDian4[kk30].wangZhuangJin.Count; kk8++)
                     {
                         result.GuanWangJianCeDian4[kk30].wangZhuangJin[kk8] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].wangZhuangJin[kk8]);
                     }

                     for (int kk9 = 0; kk9 < result.GuanWangJianCeDian4[kk30].jianCeDian57.Count; kk9++)
                     {
                         result.GuanWangJianCeDian4[kk30].jianCeDian57[kk9] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].jianCeDian57[kk9]);
                     }

                     for (int kk10 = 0; kk10 < result.GuanWangJianCeDian4[kk30].sanLiYang.Count; kk10++)
                     {
                         result.GuanWangJianCeDian4[kk30].sanLiYang[kk10] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].sanLiYang[kk10]);
                     }

                     for (int kk11 = 0; kk11 < result.GuanWangJianCeDian4[kk30].yaoZhuangYaLiBianSongQi.Count; kk11++)
                     {
                         result.GuanWangJianCeDian4[kk30].yaoZhuangYaLiBianSongQi[kk11] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].yaoZhuangYaLiBianSongQi[kk11]);
                     }

                     for (int kk12 = 0; kk12 < result.GuanWangJianCeDian4[kk30].xingDianShuiBiaoJin.Count; kk12++)
                     {
                         result.GuanWangJianCeDian4[kk30].xingDianShuiBiaoJin[kk12] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].xingDianShuiBiaoJin[kk12]);
                     }

                     for (int kk13 = 0; kk13 < result.GuanWangJianCeDian4[kk30].jinZhuangShuiBiaoJin.Count; kk13++)
                     {
                         result.GuanWangJianCeDian4[kk30].jinZhuangShuiBiaoJin[kk13] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].jinZhuangShuiBiaoJin[kk13]);
                     }

                     for (int kk14 = 0; kk14 < result.GuanWangJianCeDian4[kk30].xinShuangShuiBiaoJin.Count; kk14++)
                     {
                         result.GuanWangJianCeDian4[kk30].xinShuangShuiBiaoJin[kk14] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].xinShuangShuiBiaoJin[kk14]);
                     }

                     for (int kk15 = 0; kk15 < result.GuanWangJianCeDian4[kk30].zhangZhuangShuiBiaoJin.Count; kk15++)
                     {
                         result.GuanWangJianCeDian4[kk30].zhangZhuangShuiBiaoJin[kk15] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].zhangZhuangShuiBiaoJin[kk15]);
                     }

                     for (int kk16 = 0; kk16 < result.GuanWangJianCeDian4[kk30].liangYongXiXiaoZhang.Count; kk16++)
                     {
                         result.GuanWangJianCeDian4[kk30].liangYongXiXiaoZhang[kk16] = FillItem(dt2, result.GuanWangJianCeDian4[kk30].liangYongXiXiaoZhang[kk16]);
                     }
                 }

                 // Group Five is the last group. Once its loop completes without an exception,
                 // control leaves the try and success is set.
                 for (int kk40 = 0; kk40 < result.GuanWangJianCeDian5.Count; kk40++)
                 {
                     for (int kk2 = 0; kk2 < result.GuanWangJianCeDian5[kk40].liangMiao.Count; kk2++)
                     {
                         result.GuanWangJianCeDian5[kk40].liangMiao[kk2] = FillItem(dt2, result.GuanWangJianCeDian5[kk40].liangMiao[kk2]);
                     }

                     for (int kk3 = 0; kk3 < result.GuanWangJianCeDian5[kk40].qianYouFangJin.Count; kk3++)
                     {
                         result.GuanWangJianCeDian5[kk40].qianYouFangJin[kk3] = FillItem(dt2, result.GuanWangJianCeDian5[kk40].qianYouFangJin[kk3]);
                     }

                     for (int kk4 = 0; kk4 < result.GuanWangJianCeDian5[kk40].liTunJie.Count; kk4++)
                     {
                         result.GuanWangJianCeDian5[kk40].liTunJie[kk4] = FillItem(dt2, result.GuanWangJianCeDian5[kk40].liTunJie[kk4]);
                     }

                     for (int kk5 = 0; kk5 < result.GuanWangJianCeDian5[kk40].lunZhenBeiJieJin.Count; kk5++)
                     {
                         result.GuanWangJianCeDian5[kk40].lunZhenBeiJieJin[kk5] = FillItem(dt2, result.GuanWangJianCeDian5[kk40].lunZhenBeiJieJin[kk5]);
                     }

                     for (int kk6 = 0; kk6 < result.GuanWangJianCeDian5[kk40].zhangLiDian.Count; kk6++)
                     {
                         result.GuanWangJianCeDian5[kk40].zhangLiDian[kk6] = FillItem(dt2, result.GuanWangJianCeDian5[kk40].zhangLiDian[kk6]);
                     }

                     for (int kk7 = 0; kk7 < result.GuanWangJianCeDian5[kk40].qiYao.Count; kk7++)
                     {
                         result.GuanWangJianCeDian5[kk40].qiYao[kk7] = FillItem(dt2, result.GuanWangJianCeDian5[kk40].qiYao[kk7]);
                     }

                     for (int kk8 = 0; kk8 < result.GuanWangJianCeDian5[kk40].nanDianShuiBiaoJin.Count; kk8++)
                     {
                         result.GuanWangJianCeDian5[kk40].nanDianShuiBiaoJin[kk8] = FillItem(dt2, result.GuanWangJianCeDian5[kk40].nanDianShuiBiaoJin[kk8]);
                     }

                     for (int kk9 = 0; kk9 < result.GuanWangJianCeDian5[kk40].xiaoShiLiuSheQu.Count; kk9++)
                     {
                         result.GuanWangJianCeDian5[kk40].xiaoShiLiuSheQu[kk9] = FillItem(dt2, result.GuanWangJianCeDian5[kk40].xiaoShiLiuSheQu[kk9]);
                     }

                     for (int kk10 = 0; kk10 < result.GuanWangJianCeDian5[kk40].fangShiSheQuShuiBiaoJin.Count; kk10++)
                     {
                         result.GuanWangJianCeDian5[kk40].fangShiSheQuShuiBiaoJin[kk10] = FillItem(dt2, result.GuanWangJianCeDian5[kk40].fangShiSheQuShuiBiaoJin[kk10]);
                     }

                     for (int kk11 = 0; kk11 < result.GuanWangJianCeDian5[kk40].sunQiao.Count; kk11++)
                     {
                         result.GuanWangJianCeDian5[kk40].sunQiao[kk11] = FillItem(dt2, result.GuanWangJianCeDian5[kk40].sunQiao[kk11]);
                     }

                     for (int kk12 = 0; kk12 < result.GuanWangJianCeDian5[kk40].anRenJie.Count; kk12++)
                     {
                         result.GuanWangJianCeDian5[kk40].anRenJie[kk12] = FillItem(dt2, result.GuanWangJianCeDian5[kk40].anRenJie[kk12]);
                     }
                 }
            }
            catch (Exception e)
            {
                // Any failure in the fill stage returns immediately. Items already filled keep
                // their values and the rest stay as configured, so the response can be partly
                // filled.
                result.success = false;
                // The E-3 message carries only the exception text, not which group or tag failed.
                // The partly filled result shows how far the fill got.
                result.message = "E-3" + e.Message;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
            }

            // success becomes true only when all three stages have completed without an exception.
            result.success = true;
            // The normal path serializes the fully filled result. message is not set here, so it
            // keeps whatever value the result type gives it.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
    }
}
