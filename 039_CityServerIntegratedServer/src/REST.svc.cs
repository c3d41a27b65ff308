/*
 * Builds the daily production report for the water plants as a grid of ScheduleReport cells, then
 * fills its blank cells from the database for one date. DayReportQuery first adds fixed header,
 * plant, water-quality, transfer and remark rows in a set order. The fill step later finds each
 * row only by its position in the outer list. It then runs four queries in one batch through
 * GetData and reads the four result tables in statement order. Label text doubles as the lookup
 * key: it is matched against 部门 values or used as a column name, and the value found is copied
 * into the label of a nearby input cell before the grid is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;
using Newtonsoft.Json;
using CityWorkFlow;
using CityWorkFlow.Entity;
using TelnoDex;
using NPOI.HSSF.UserModel;
using CityServer.DataTypes;
using CityServer.IntegratedServer.supportClasses;
using CityServer.IntegratedServer;

namespace CityServer.IntegratedServer
{
    public partial class REST : IREST
    {
        /// <summary>
        /// 水厂生产日报表
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns></returns>
        public List<List<ScheduleReport>> DayReportQuery(string date)
        {
            // Outer list holds rows in display order; each inner list holds that row's cells from
            // left to right. The loop below finds rows only by index: 0 and 1 are headers, 2 to 14
            // are plants, 15 and 16 are the second header, 17 to 24 are water quality, and 25 to
            // 27 are remarks and transfers. Adding, removing or reordering any Table.Add call
            // shifts every later index and breaks that mapping.
            List<List<ScheduleReport>> Table = new List<List<ScheduleReport>>();
            // Row 0, the first header. Every cell in the method uses the same 13-argument
            // constructor. Across cells, only the text, the kind (separator, label, textinput,
            // textarea, none), the third and fourth arguments, the weight and the last argument
            // differ.
            List<ScheduleReport> title = new List<ScheduleReport>();
            // The only separator cell in the grid; its text holds two captions split by a
            // semicolon. It is never written to, because the loop starts at row 2.
            title.Add(new ScheduleReport("部门;指标", "separator", "1", "2", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // The six single-measure captions (production, supply, electricity, alum, chlorine and
            // oxygen use) are all built with "1","2" as the third and fourth arguments.
            title.Add(new ScheduleReport("制水量(t)", "label", "1", "2", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title.Add(new ScheduleReport("供水量(t)", "label", "1", "2", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title.Add(new ScheduleReport("电耗(kwh/kt)", "label", "1", "2", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title.Add(new ScheduleReport("矾耗(kg/kt)", "label", "1", "2", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title.Add(new ScheduleReport("氯耗(kg/kt)", "label", "1", "2", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title.Add(new ScheduleReport("氧耗(kg/kt)", "label", "1", "2", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // The three grouped captions use "3","1", "2","1" and "2","1". Row 1 below holds
            // exactly 3+2+2 sub-captions, so in this header those two arguments line up with
            // column width and row height.
            title.Add(new ScheduleReport("出厂水浊度(NTU) 合格率%", "label", "3", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title.Add(new ScheduleReport("出厂水pH", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title.Add(new ScheduleReport("出厂水余氯", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 0 is added first, so it is index 0; the loop never reads or writes it.
            Table.Add(title);
            // Row 1 holds only the seven sub-captions under the grouped headers, so it is shorter
            // than row 0.
            List<ScheduleReport> title1 = new List<ScheduleReport>();
            // These seven captions sit over cells 7 to 13 of every plant row, in the same order
            // that the fill step writes the turbidity, pH and chlorine values.
            title1.Add(new ScheduleReport("竞赛标准", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title1.Add(new ScheduleReport("基本标准", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title1.Add(new ScheduleReport("均值", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // 均值 and 合格率 repeat because the same mean and pass-rate pair appears under both pH and
            // residual chlorine.
            title1.Add(new ScheduleReport("均值", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title1.Add(new ScheduleReport("合格率", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title1.Add(new ScheduleReport("均值", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title1.Add(new ScheduleReport("合格率", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // After this call, the next row added is index 2, the first index the loop fills.
            Table.Add(title1);
            #region 制水情况，用来插入制水情况的数组
            // Row 2. Each plant row is one bold label followed by 13 empty textinput cells. These
            // take the 13 values copied into indexes 1 to 13 below. The label text is also the 部门
            // value looked up in the 水厂 table, so it must match the stored department name
            // exactly.
            List<ScheduleReport> pro1 = new List<ScheduleReport>();
            // Label cells are bold and hold fixed text. Textinput and textarea cells start empty,
            // and only they receive data.
            pro1.Add(new ScheduleReport("虹桥", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Inputs start with an empty label; if the query finds no row for this plant, they
            // stay empty in the returned grid.
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro1);

            // Row 3; its label 城北 is the 部门 key for this row.
            List<ScheduleReport> pro2 = new List<ScheduleReport>();
            pro2.Add(new ScheduleReport("城北", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro2.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro2);

            // Row 4 is the first of two rows for 平阳浦. Its label is built with "1","2", the same
            // pair as the header cells that cover both header rows. The next row has no label cell
            // of its own.
            List<ScheduleReport> pro4 = new List<ScheduleReport>();
            // This label is looked up as 部门='平阳浦' like any other plant row; the second 平阳浦 row
            // uses a different key.
            pro4.Add(new ScheduleReport("平阳浦", "label", "1", "2", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro4.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro4);

            // Row 5 has 13 textinputs and no label. Its first cell text is empty, so the loop
            // cannot use it as a key. Instead it substitutes the fixed department 平阳浦1 and writes
            // the 13 values to indexes 0 to 12 rather than 1 to 13.
            List<ScheduleReport> pro8 = new List<ScheduleReport>();
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro8);

            // Row 6, 朱家尖.
            List<ScheduleReport> pro6 = new List<ScheduleReport>();
            pro6.Add(new ScheduleReport("朱家尖", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro6);

            // Row 7. 临城 also names water-quality row 19; that row is looked up in 水质 rather than
            // 水厂, so the two get independent values.
            List<ScheduleReport> pro9 = new List<ScheduleReport>();
            pro9.Add(new ScheduleReport("临城", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro9);

            // Row 8. 普陀山 is also the label of water row 23, with the same split between the 水厂 and
            // 水质 tables.
            List<ScheduleReport> pro10 = new List<ScheduleReport>();
            pro10.Add(new ScheduleReport("普陀山", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro10);

            // Row 9. The parentheses in 金塘(中心) and 金塘(沥港) are part of the key, so the two sites
            // are looked up as separate 部门 values.
            List<ScheduleReport> pro11 = new List<ScheduleReport>();
            pro11.Add(new ScheduleReport("金塘(中心)", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro11);

            // Row 10, 金塘(沥港).
            List<ScheduleReport> pro12 = new List<ScheduleReport>();
            pro12.Add(new ScheduleReport("金塘(沥港)", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro12);
            // Row 11. 岛北 also appears as water row 20, looked up in a different table.
            List<ScheduleReport> pro13 = new List<ScheduleReport>();
            pro13.Add(new ScheduleReport("岛北", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro13.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro13);

            // Row 12; the parentheses in 干榄(南洞) belong to the 部门 key.
            List<ScheduleReport> pro14 = new List<ScheduleReport>();
            pro14.Add(new ScheduleReport("干榄(南洞)", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro14.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro14);

            // Row 13, 展茅.
            List<ScheduleReport> pro17 = new List<ScheduleReport>();
            pro17.Add(new ScheduleReport("展茅", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro17.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro17);

            // Row 14 is the last index handled by the i <= 14 branch. A plant row added after it
            // would fall outside that branch and stay empty unless the bound is raised and every
            // later index is moved.
            List<ScheduleReport> pro18 = new List<ScheduleReport>();
            pro18.Add(new ScheduleReport("岱山", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            pro18.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(pro18);
            #endregion
            // Row 15 is the header above the water-quality block. Its last two cells are the
            // caption 总制水量 and an input. When 汇总及说明 has a row, the loop uses the caption text as a
            // column name and writes that column's value into the input.
            List<ScheduleReport> title2 = new List<ScheduleReport>();
            // A blank cell of kind none with no text. It sits above the department labels of rows
            // 17 to 24, and no branch of the loop writes to it.
            title2.Add(new ScheduleReport("", "none", "1", "2", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title2.Add(new ScheduleReport("浊度", "label", "3", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title2.Add(new ScheduleReport("余氯", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title2.Add(new ScheduleReport("压力", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title2.Add(new ScheduleReport("总制水量", "label", "3", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Receives the 总制水量 summary value. It must remain the last cell of the row, because
            // the loop finds it by Count - 1.
            title2.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(title2);
            // Row 16 repeats the pattern with 总供水量. The caption must stay second to last and the
            // input last, because the loop finds both by Count - 2 and Count - 1, not by fixed
            // index.
            List<ScheduleReport> title3 = new List<ScheduleReport>();
            title3.Add(new ScheduleReport("均值", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // ≤1NTU is built with "2","1". That is the same pair used for the second input of each
            // water row, which is the cell that receives 浊度≤1NTU.
            title3.Add(new ScheduleReport("≤1NTU", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title3.Add(new ScheduleReport("浮动+0.4", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title3.Add(new ScheduleReport("均值", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title3.Add(new ScheduleReport("合格率", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title3.Add(new ScheduleReport("均值", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title3.Add(new ScheduleReport("合格率", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            title3.Add(new ScheduleReport("总供水量", "label", "3", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Receives 总供水量 through the Count - 1 lookup.
            title3.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // With row 16 added, the water-quality rows start at index 17.
            Table.Add(title3);
            #region 水质情况，用来插入水质情况数组
            // Row 17, the first water-quality row. Cells 0 to 7 are the department label and seven
            // inputs for turbidity, chlorine and pressure figures from the 水质 table. Only this row
            // has an extra 区域调水 label at index 8. That pushes its transfer caption to index 9 and
            // its transfer input to index 10, which is why the loop handles i == 17 separately.
            List<ScheduleReport> water1 = new List<ScheduleReport>();
            water1.Add(new ScheduleReport("定海", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Built with "2","1" like the ≤1NTU caption above it; this is the cell that receives
            // 浊度≤1NTU.
            water1.Add(new ScheduleReport("", "textinput", "2", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water1.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Built with "10" as its fourth argument, the position that is "2" for captions
            // covering both header rows. No later water row repeats this cell, which is why every
            // later row's transfer cells sit one index lower.
            water1.Add(new ScheduleReport("区域调水", "label", "1", "10", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Transfer caption. Its text is the 部门 key looked up in the 区域调水 table, and the next
            // cell receives that row's 调水量.
            water1.Add(new ScheduleReport("定沈", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 17's transfer input is at index 10, one later than in rows 18 to 24.
            water1.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(water1);

            // Row 18. Rows 18 to 24 share one shape: a label, seven inputs, a transfer caption at
            // index 8 and its input at index 9.
            List<ScheduleReport> water3 = new List<ScheduleReport>();
            water3.Add(new ScheduleReport("普陀", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water3.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water3.Add(new ScheduleReport("", "textinput", "2", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water3.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water3.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water3.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water3.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water3.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // 临沈(海运), 临沈(荷花) and 临沈(海氏) in rows 18 to 20 are separate 部门 keys in 区域调水; the text in
            // parentheses is part of each key.
            water3.Add(new ScheduleReport("临沈(海运)", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water3.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(water3);

            // Row 19; this 临城 is looked up in the 水质 table, not in 水厂.
            List<ScheduleReport> water6 = new List<ScheduleReport>();
            water6.Add(new ScheduleReport("临城", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water6.Add(new ScheduleReport("", "textinput", "2", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water6.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water6.Add(new ScheduleReport("临沈(荷花)", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water6.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(water6);

            // Row 20, 岛北.
            List<ScheduleReport> water8 = new List<ScheduleReport>();
            water8.Add(new ScheduleReport("岛北", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // This second input has "2","1", like its counterparts in the other water rows.
            // The fill step writes to column 2 as in the other rows.
            water8.Add(new ScheduleReport("", "textinput", "2", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water8.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water8.Add(new ScheduleReport("临沈(海氏)", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water8.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(water8);

            // Row 21; the transfer caption 临定 is the 区域调水 key.
            List<ScheduleReport> water9 = new List<ScheduleReport>();
            water9.Add(new ScheduleReport("金塘", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water9.Add(new ScheduleReport("", "textinput", "2", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water9.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water9.Add(new ScheduleReport("临定", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water9.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(water9);

            // Row 22, 岑港, whose transfer caption 定岑 is a separate 区域调水 key.
            List<ScheduleReport> water10 = new List<ScheduleReport>();
            water10.Add(new ScheduleReport("岑港", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water10.Add(new ScheduleReport("", "textinput", "2", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water10.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water10.Add(new ScheduleReport("定岑", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water10.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(water10);

            // Row 23. 普陀山 here reads from 水质, while plant row 8 with the same text reads from 水厂.
            List<ScheduleReport> water11 = new List<ScheduleReport>();
            water11.Add(new ScheduleReport("普陀山", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water11.Add(new ScheduleReport("", "textinput", "2", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water11.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water11.Add(new ScheduleReport("定白", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water11.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(water11);

            // Row 24 is the last index in the i > 16 && i < 25 branch; its transfer caption is 岛岑.
            List<ScheduleReport> water12 = new List<ScheduleReport>();
            water12.Add(new ScheduleReport("岱山", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water12.Add(new ScheduleReport("", "textinput", "2", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water12.Add(new ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water12.Add(new ScheduleReport("岛岑", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            water12.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            Table.Add(water12);

            // Row 25. Cell 0's text 水厂生产及供水情况 is used as a column name in 汇总及说明, and the textarea
            // at index 1 receives that column's value. Cell 2, 调普陀山, is a 区域调水 key whose 调水量 goes
            // into cell 3. After the loop, cell 0 also gets the 编制人 value in its height property.
            List<ScheduleReport> water15 = new List<ScheduleReport>();
            // These last three rows pass "60" or an empty string as the final argument, where
            // earlier rows pass "-1". What that argument controls is decided inside
            // ScheduleReport.
            water15.Add(new ScheduleReport("水厂生产及供水情况", "label", "2", "2", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1",""));
            // The textarea holds the 水厂生产及供水情况 column of the first summary row as free text.
            water15.Add(new ScheduleReport("", "textarea", "6", "2", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1","60"));
            water15.Add(new ScheduleReport("调普陀山", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1","60"));
            water15.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1","60"));
            Table.Add(water15);

            // Row 26 has the same layout. 备注 names the remark column for the textarea, 调朱家尖 names
            // the transfer row, and cell 0 later receives 校核人 in its height property.
            List<ScheduleReport> water16 = new List<ScheduleReport>();
            water16.Add(new ScheduleReport("备注", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1",""));
            // The textarea receives the 备注 column of the first summary row.
            water16.Add(new ScheduleReport("", "textarea", "6", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1","60"));
            water16.Add(new ScheduleReport("调朱家尖", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1","60"));
            water16.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1","60"));
            Table.Add(water16);
            // Row 27, the last row: only a transfer caption and its input, filled by the i == 27
            // branch.
            List<ScheduleReport> water17 = new List<ScheduleReport>();
            // 岛沈 is the only text in this row and serves as the 区域调水 key.
            water17.Add(new ScheduleReport("岛沈", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1","60"));
            water17.Add(new ScheduleReport("", "textinput", "3", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1","60"));
            Table.Add(water17);
            #endregion
            #region 读取数据库的数据，加载至table数组
            // Four SELECT statements in one batch, all filtered by the same date. A null date
            // becomes an empty string, and every single quote is doubled so the value stays inside
            // each quoted literal. A date with no stored rows leaves every input in the grid
            // empty.
            string sql = string.Format("select * from 水厂 where 日期 ='{0}';select * from 水质 where 日期='{0}';select * from 区域调水 where 日期='{0}';select * from 汇总及说明 where 日期='{0}'", (date ?? "").Replace("'", "''"));
            // The code expects GetData to return one result table per statement, in statement
            // order. The four assignments below rely on that order, and on all four tables
            // existing even when a statement finds no rows.
            DataSet ds = GetData(sql);
            // Index 0: per-plant production rows from 水厂, read by grid rows 2 to 14.
            DataTable proTable = ds.Tables[0];
            // Index 1: per-department quality rows from 水质, read by grid rows 17 to 24.
            DataTable waterTable = ds.Tables[1];
            // Index 2: transfer volumes from 区域调水, keyed by the transfer captions in rows 17 to
            // 27.
            DataTable ScheduleTable = ds.Tables[2];
            // Index 3: summary and remarks from 汇总及说明. Only its first row is used, for grid rows
            // 15, 16, 25 and 26 and for the two names written after the loop.
            DataTable remarkTable = ds.Tables[3];
            // Reused by every branch to hold a DataTable.Select result. Select returns an empty
            // array when nothing matches, so each branch checks Length before reading dr[0].
            DataRow[] dr=null;
            // Starts at 2 to skip both header rows and runs to Table.Count - 1, which is 27. Each
            // index matches at most one branch below, chosen only by its fixed position.
            for (int i = 2; i < Table.Count; i++)
            {
                // Plant rows 2 to 14: the label is the 部门 filter on the 水厂 table. The filter is
                // built by joining strings, and every label here is constant text with no quote
                // characters.
                if (i <= 14)
                {

                    dr = proTable.Select(" 部门='" + Table[i][0].label + "'");
                    // Row 5 has an empty first cell, so the Select above searched for 部门=''. The
                    // fixed key then replaces that result. For example, a 水厂 row with 部门 平阳浦1 and
                    // 制水量 12000 sets Table[5][0].label to "12000".
                    if (i == 5)
                    {
                        // Overwrites the previous result, so for row 5 only the 平阳浦1 record
                        // counts.
                        dr = proTable.Select(" 部门='平阳浦1'");
                        
                    }
                    // If several rows share a department for the date, only the first one Select
                    // returns is used. If none match, the row keeps its empty inputs.
                    if (dr.Length != 0)
                    {
                        // Row 5 has no label cell, so its 13 values sit one place further left
                        // than in other plant rows: 制水量 lands in index 0 here and in index 1
                        // elsewhere.
                        if(i==5)
                        {
                            // ToString on a DBNull field gives an empty string, so NULL columns
                            // show as blank cells. A column name missing from the result table
                            // makes the DataRow indexer throw instead.
                            Table[i][0].label = dr[0]["制水量"].ToString();
                            Table[i][1].label = dr[0]["供水量"].ToString();
                            Table[i][2].label = dr[0]["电耗"].ToString();
                            Table[i][3].label = dr[0]["矾耗"].ToString();
                            Table[i][4].label = dr[0]["氯耗"].ToString();
                            Table[i][5].label = dr[0]["氧耗"].ToString();
                            // The three turbidity values fill the cells under 竞赛标准, 基本标准 and 均值 in
                            // header row 1.
                            Table[i][6].label = dr[0]["浊度竞赛标准"].ToString();
                            Table[i][7].label = dr[0]["浊度基本标准"].ToString();
                            Table[i][8].label = dr[0]["浊度均值"].ToString();
                            // pH and chlorine each take a mean followed by a pass rate, in the
                            // same order as the sub-captions.
                            Table[i][9].label = dr[0]["pH均值"].ToString();
                            Table[i][10].label = dr[0]["pH合格率"].ToString();
                            Table[i][11].label = dr[0]["余氯均值"].ToString();
                            Table[i][12].label = dr[0]["余氯合格率"].ToString();
                        }else
                        {
                            // Regular plant row: index 0 keeps the department name, and the values
                            // go to indexes 1 to 13 in header column order.
                            Table[i][1].label = dr[0]["制水量"].ToString();
                            Table[i][2].label = dr[0]["供水量"].ToString();
                            Table[i][3].label = dr[0]["电耗"].ToString();
                            Table[i][4].label = dr[0]["矾耗"].ToString();
                            Table[i][5].label = dr[0]["氯耗"].ToString();
                            Table[i][6].label = dr[0]["氧耗"].ToString();
                            Table[i][7].label = dr[0]["浊度竞赛标准"].ToString();
                            Table[i][8].label = dr[0]["浊度基本标准"].ToString();
                            Table[i][9].label = dr[0]["浊度均值"].ToString();
                            Table[i][10].label = dr[0]["pH均值"].ToString();
                            Table[i][11].label = dr[0]["pH合格率"].ToString();
                            Table[i][12].label = dr[0]["余氯均值"].ToString();
                            // Index 13 is the last cell of a 14-cell plant row. Adding a value
                            // column means adding a textinput to every plant row, including row 5.
                            Table[i][13].label = dr[0]["余氯合格率"].ToString();
                        }

                    }
                }
                else if (remarkTable.Rows.Count > 0 && (i==15||i==16))
                {
                    // Rows 15 and 16, only when 汇总及说明 returned a row. The second-to-last cell's
                    // text (总制水量 or 总供水量) is the column name, and its value goes into the last
                    // cell. Only Rows[0] is read, so further summary rows for the same date are
                    // ignored. Without a summary row, these two indices match no branch and stay
                    // empty.
                    Table[i][Table[i].Count - 1].label = remarkTable.Rows[0][Table[i][Table[i].Count-2].label].ToString();
                }
                else if (i > 16 && i < 25)
                {
                    // Water rows 17 to 24: the department label is the 部门 filter on the 水质 table,
                    // and the seven values go to indexes 1 to 7.
                    dr = waterTable.Select(" 部门='" + Table[i][0].label + "'");
                    if (dr.Length != 0)
                    {
                        Table[i][1].label = dr[0]["浊度均值"].ToString();
                        // Column names here contain ≤ and +, so they must match the stored names
                        // character for character.
                        Table[i][2].label = dr[0]["浊度≤1NTU"].ToString();
                        Table[i][3].label = dr[0]["浊度浮动+0.4"].ToString();
                        Table[i][4].label = dr[0]["余氯均值"].ToString();
                        Table[i][5].label = dr[0]["余氯合格率"].ToString();
                        Table[i][6].label = dr[0]["压力均值"].ToString();
                        Table[i][7].label = dr[0]["压力合格率"].ToString();
                    }
                    // The transfer lookup below runs whether or not a 水质 row was found. It reuses
                    // dr for the 区域调水 table.
                    if (i == 17)
                    {
                        // Row 17 has the extra 区域调水 label at index 8, so its caption is at 9 and
                        // the value goes to 10. For example, if caption 定沈 matches a 区域调水 row with
                        // 调水量 3500, Table[17][10].label becomes "3500".
                        dr = ScheduleTable.Select(" 部门='" + Table[i][9].label + "'");
                        // Only 调水量 is read from the transfer table; if the caption finds no match,
                        // the input stays empty.
                        if (dr.Length != 0) Table[i][10].label = dr[0]["调水量"].ToString();
                    }
                    else 
                    {
                        // All other water rows keep the caption at index 8 and the input at index
                        // 9.
                        dr = ScheduleTable.Select(" 部门='" + Table[i][8].label + "'");
                        if (dr.Length != 0) Table[i][9].label = dr[0]["调水量"].ToString();
                    }

                }
               else if (i == 25 || i == 26)
                {
                    // Rows 25 and 26: cell 0's text (水厂生产及供水情况 or 备注) is used as a column name in
                    // the first summary row and copied into the textarea at index 1. This is
                    // skipped when there is no summary row.
                    if (remarkTable.Rows.Count>0)
                        Table[i][1].label = remarkTable.Rows[0][Table[i][0].label].ToString();
                    // The transfer part runs even without a summary row: caption at index 2, value
                    // into index 3.
                    dr = ScheduleTable.Select(" 部门='" + Table[i][2].label + "'");
                    if (dr.Length != 0) Table[i][3].label = dr[0]["调水量"].ToString();
                }
                else if (i==27)
                {
                    // Row 27 has only two cells, so its caption is at index 0 and its value at
                    // index 1.
                    dr = ScheduleTable.Select(" 部门='" + Table[i][0].label + "'");
                    if (dr.Length != 0) Table[i][1].label = dr[0]["调水量"].ToString();

                }
            }
            // Runs once after the loop. It writes to the height property of the first cell of rows
            // 25 and 26, not to their label, so it does not disturb the captions used as keys
            // above.
            if (remarkTable.Rows.Count > 0)
            {
                // 编制人 goes on row 25's caption cell and 校核人 on row 26's. Callers that need these
                // two names must read height on exactly these cells.
                Table[25][0].height = remarkTable.Rows[0]["编制人"].ToString();
                Table[26][0].height = remarkTable.Rows[0]["校核人"].ToString();

            }
            #endregion
            // Always returns the same 28 rows. Only input and textarea contents and the two height
            // values depend on the date and on what the queries found.
            return Table;
        }
    }   
}
