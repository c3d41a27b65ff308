/*
 * Builds the fixed 19-row cell grid of the water-supply schedule report form without reading any
 * input or shared state, and returns it as nested lists. Each cell is a new
 * supportClasses.ScheduleReport made from thirteen strings, and its place in the grid comes only
 * from the order of the Add calls. The grid has three parts: a region header row, an 11-row
 * supply-volume block whose first cell sits in row 2 and spans rows, and a 7-row regional-flow
 * block whose first cell sits in row 13. From row 2 on, position p (counting from 1) belongs to
 * the (p / 2)-th header of row 1, using integer division; for example, position 9 gives 9 / 2 = 4,
 * the fourth header 岛北. Only the text, kind, third and fourth arguments, weight and tenth argument
 * vary between cells, and every other argument has the same value everywhere.
 */
using System.Collections.Generic;

namespace CityServer.IntegratedServer
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Builds the fixed grid for the water-supply schedule report as a list of rows from top to
        /// bottom, each row a list of cells from left to right. Nothing is read from input, and
        /// every call creates new lists, so a caller can change the result without affecting the
        /// next call. In each cell the first argument is the shown text and the second is the kind:
        /// "separator", "label" or "textinput". Labels are "bold" and inputs are mostly "normal".
        /// </summary>
        private List<List<supportClasses.ScheduleReport>> GetScheduleReportResult()
        {
            // The third and fourth arguments match column and row spans. Every row adds up to 15
            // grid columns. In row 1, one single cell plus seven region headers of width "2" gives
            // 1 + 7 × 2 = 15. Rows 2 to 19 each list 15 one-wide entries. Adding, removing or
            // reordering an entry shifts every entry after it to another position, so keep each of
            // those rows at exactly 15 entries.
            List<List<supportClasses.ScheduleReport>> reportList = new List<List<supportClasses.ScheduleReport>>();
            //行1
            List<supportClasses.ScheduleReport> list = new List<supportClasses.ScheduleReport>();
            //区域
            list.Add(new supportClasses.ScheduleReport("区域", "separator", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //定海
            list.Add(new supportClasses.ScheduleReport("定海", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临城
            list.Add(new supportClasses.ScheduleReport("临城", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //普陀
            list.Add(new supportClasses.ScheduleReport("普陀", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //岛北
            list.Add(new supportClasses.ScheduleReport("岛北", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //岑港
            list.Add(new supportClasses.ScheduleReport("岑港", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //金塘
            list.Add(new supportClasses.ScheduleReport("金塘", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //岱山
            list.Add(new supportClasses.ScheduleReport("岱山", "label", "2", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // The seven region headers each cover two columns. Under each header sit a
            // meter-location label column and a volume input column. Region 1 covers positions
            // 2–3, region 2 covers 4–5, and so on up to region 7 at 14–15. Reordering the headers
            // moves which label/input pairs each region sits above.
            reportList.Add(list);


            //行2
            List<supportClasses.ScheduleReport> listLine2 = new List<supportClasses.ScheduleReport>();
            //供水量
            listLine2.Add(new supportClasses.ScheduleReport("供水量", "label", "1", "11", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //供水流量计位置
            listLine2.Add(new supportClasses.ScheduleReport("供水流量计位置", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //本期水量
            listLine2.Add(new supportClasses.ScheduleReport("本期水量", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //供水流量计位置
            listLine2.Add(new supportClasses.ScheduleReport("供水流量计位置", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //本期水量
            listLine2.Add(new supportClasses.ScheduleReport("本期水量", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //供水流量计位置
            listLine2.Add(new supportClasses.ScheduleReport("供水流量计位置", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //本期水量
            listLine2.Add(new supportClasses.ScheduleReport("本期水量", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //供水流量计位置
            listLine2.Add(new supportClasses.ScheduleReport("供水流量计位置", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //本期水量
            listLine2.Add(new supportClasses.ScheduleReport("本期水量", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //供水流量计位置
            listLine2.Add(new supportClasses.ScheduleReport("供水流量计位置", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //本期水量
            listLine2.Add(new supportClasses.ScheduleReport("本期水量", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //供水流量计位置
            listLine2.Add(new supportClasses.ScheduleReport("供水流量计位置", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //本期水量
            listLine2.Add(new supportClasses.ScheduleReport("本期水量", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //供水流量计位置
            listLine2.Add(new supportClasses.ScheduleReport("供水流量计位置", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //本期水量
            listLine2.Add(new supportClasses.ScheduleReport("本期水量", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // The first cell has "11" in the fourth argument, which matches the eleven rows from
            // here through row 12 that form the supply-volume block. From this row on, even
            // positions 2, 4 … 14 are location columns and odd positions 3, 5 … 15 are volume
            // columns under the 本期水量 headers.
            reportList.Add(listLine2);

            //行3
            List<supportClasses.ScheduleReport> listLine3 = new List<supportClasses.ScheduleReport>();
            //空
            listLine3.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //虹桥水厂（北）
            listLine3.Add(new supportClasses.ScheduleReport("虹桥水厂（北）", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Volume inputs that follow a named meter start at "0". The highlighted labels, such
            // as the 800表 label just below, carry "F00" in the tenth argument where the others
            // carry "0x000000".
            listLine3.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //800表
            listLine3.Add(new supportClasses.ScheduleReport("800表", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column, paired with 800表 at position 4. Removing 800表 or
            // the 隧道口表1 label after it would shift this input into a location column and move
            // every later volume one column left.
            listLine3.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //隧道口表1
            listLine3.Add(new supportClasses.ScheduleReport("隧道口表1", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 7 is the 普陀 volume column, paired with 隧道口表1 at position 6. Row 4 has the
            // same pairing in these two columns with 隧道口表2.
            listLine3.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //岛北中心水厂出厂表量1
            listLine3.Add(new supportClasses.ScheduleReport("岛北中心水厂出厂表量1", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 9 is the 岛北 volume column (9 / 2 = 4, the fourth header), paired with
            // 岛北中心水厂出厂表量1 at position 8.
            listLine3.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //岛北供岑港水量
            listLine3.Add(new supportClasses.ScheduleReport("岛北供岑港水量", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 11 is the 岑港 volume column, paired with 岛北供岑港水量 at position 10. The same
            // label text appears again in row 13 at position 8, so these two inputs can only be
            // told apart by row and position.
            listLine3.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //金塘中心水厂表量
            listLine3.Add(new supportClasses.ScheduleReport("金塘中心水厂表量", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 13 is the 金塘 volume column, paired with 金塘中心水厂表量 at position 12.
            listLine3.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //岱山水厂表量1
            listLine3.Add(new supportClasses.ScheduleReport("岱山水厂表量1", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 15 is the 岱山 volume column and the last column of the grid, since 15 / 2 =
            // 7 selects the seventh header. Any entry added after this one would go past the 15
            // columns set up by row 1.
            listLine3.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 3 ends on its fifteenth entry, the volume input for 岱山水厂表量1 in the last region's
            // columns.
            reportList.Add(listLine3);

            //行4
            List<supportClasses.ScheduleReport> listLine4 = new List<supportClasses.ScheduleReport>();
            //空
            listLine4.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //厂用水
            listLine4.Add(new supportClasses.ScheduleReport("厂用水", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 3 is the 定海 volume column, paired with 厂用水 at position 2. As in row 3, the
            // row starts with an empty "textinput" with "normal" weight at position 1.
            listLine4.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //1000表
            listLine4.Add(new supportClasses.ScheduleReport("1000表", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column, paired with 1000表. That label sits directly
            // below 800表 and, like it, carries "F00" in the tenth argument.
            listLine4.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //隧道口表2
            listLine4.Add(new supportClasses.ScheduleReport("隧道口表2", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 7 is the 普陀 volume column, directly below the row 3 input that belongs to
            // 隧道口表1.
            listLine4.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //岛北中心水厂出厂表量2
            listLine4.Add(new supportClasses.ScheduleReport("岛北中心水厂出厂表量2", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 9 is the 岛北 volume column, paired with 岛北中心水厂出厂表量2. Rows 3 and 4 hold the
            // 岛北中心水厂出厂表量 labels with suffixes 1 and 2 in the same column.
            listLine4.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //小山干
            listLine4.Add(new supportClasses.ScheduleReport("小山干", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 11 is the 岑港 volume column, paired with 小山干 at position 10. 小山干 appears
            // again in row 16 at position 2, inside the 区域流量 block.
            listLine4.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //沥港水厂表量
            listLine4.Add(new supportClasses.ScheduleReport("沥港水厂表量", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 13 is the 金塘 volume column, paired with 沥港水厂表量 at position 12.
            listLine4.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //岱山水厂表量2
            listLine4.Add(new supportClasses.ScheduleReport("岱山水厂表量2", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 15 is the 岱山 volume column, paired with 岱山水厂表量2. That label is the second
            // of the two 岱山水厂表量 rows, and both carry "F00".
            listLine4.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 4 ends with the same 15-entry layout as row 3, so each meter label sits directly
            // below the one in the same column of row 3.
            reportList.Add(listLine4);

            //行5
            List<supportClasses.ScheduleReport> listLine5 = new List<supportClasses.ScheduleReport>();
            //空
            listLine5.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //城北
            listLine5.Add(new supportClasses.ScheduleReport("城北（北）", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 3 is the 定海 volume column, paired with 城北（北） at position 2. Row 6 continues
            // in the same column with 城北（南）.
            listLine5.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量1
            listLine5.Add(new supportClasses.ScheduleReport("临时水量1", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column, paired with the first of the three 临时水量1 labels
            // in this row. Those labels sit at positions 4, 10 and 12, under 临城, 岑港 and 金塘.
            listLine5.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //平东线表1
            listLine5.Add(new supportClasses.ScheduleReport("平东线表1", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 7 is the 普陀 volume column, paired with 平东线表1. 平东线表2 sits directly below it
            // in row 6.
            listLine5.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //岛北中心水厂高压泵表量1
            listLine5.Add(new supportClasses.ScheduleReport("岛北中心水厂高压泵表量1", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 9 is the 岛北 volume column, paired with 岛北中心水厂高压泵表量1 at position 8. The
            // label with suffix 2 follows at the same position in row 6.
            listLine5.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量1
            listLine5.Add(new supportClasses.ScheduleReport("临时水量1", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 11 is the 岑港 volume column, paired with the 临时水量1 at position 10. In that
            // location column it sits below 岛北供岑港水量 from row 3 and 小山干 from row 4.
            listLine5.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量1
            listLine5.Add(new supportClasses.ScheduleReport("临时水量1", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 13 is the 金塘 volume column, paired with the third 临时水量1 of this row, at
            // position 12.
            listLine5.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //小厂出厂水量
            listLine5.Add(new supportClasses.ScheduleReport("小厂出厂水量", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 15 is the 岱山 volume column, paired with 小厂出厂水量. That label carries "F00" in
            // the tenth argument, as do all three 临时水量1 labels in this row.
            listLine5.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 5 closes at 15 entries, and 小厂出厂水量 and its input take the last region's
            // positions 14 and 15.
            reportList.Add(listLine5);

            //行6
            List<supportClasses.ScheduleReport> listLine6 = new List<supportClasses.ScheduleReport>();
            //空
            listLine6.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //城北
            listLine6.Add(new supportClasses.ScheduleReport("城北（南）", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 3 is the 定海 volume column, paired with 城北（南）. Position 1 of this row is
            // again an empty "textinput".
            listLine6.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // This input sits at position 4, a location column. Where a row has no meter name in a
            // location column, an input stands in its place, which keeps 平东线表2 at position 6 below
            // 平东线表1.
            listLine6.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column. This row has no 临城 meter, so both position 4 and
            // this input start at "0", whereas row 7 uses "" for inputs that have no label.
            listLine6.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //平东线表2
            listLine6.Add(new supportClasses.ScheduleReport("平东线表2", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 7 is the 普陀 volume column, paired with 平东线表2 at position 6.
            listLine6.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //岛北中心水厂高压泵表量2
            listLine6.Add(new supportClasses.ScheduleReport("岛北中心水厂高压泵表量2", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 9 is the 岛北 volume column, paired with 岛北中心水厂高压泵表量2 at position 8.
            listLine6.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Positions 10 to 13 are inputs with no label in this row. Together with the input at
            // position 4 they keep 淡化厂出厂水量 at position 14, under the last region's header.
            listLine6.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 11 is the 岑港 volume column. The position 10 input just before it fills the
            // 岑港 location column, which has no label in this row.
            listLine6.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 12 is the 金塘 location column, which holds an input instead of a meter name
            // in this row.
            listLine6.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 13 is the 金塘 volume column and the last of the four unlabelled inputs. The
            // next entry, 淡化厂出厂水量, starts the 岱山 pair at position 14.
            listLine6.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //淡化厂出厂水量
            listLine6.Add(new supportClasses.ScheduleReport("淡化厂出厂水量", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 15 is the 岱山 volume column, paired with 淡化厂出厂水量 at position 14.
            listLine6.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 6 has 15 entries. Only positions 2, 6, 8 and 14 hold labels.
            reportList.Add(listLine6);

            //行7
            List<supportClasses.ScheduleReport> listLine7 = new List<supportClasses.ScheduleReport>();
            //空
            listLine7.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //浙大分校（东）
            listLine7.Add(new supportClasses.ScheduleReport("浙大分校（东）", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 3 is the 定海 volume column, paired with 浙大分校（东）. Row 8 continues in the same
            // column with 浙大分校（西）.
            listLine7.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Positions 4 and 5 are empty inputs. The second region has no meter in this row, but
            // the pair is kept so that 海天大道DN300流量仪 stays at position 6.
            listLine7.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 5 is the 临城 volume column. It starts at "" because position 4 holds no
            // meter name.
            listLine7.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //海天大道DN300流量仪
            listLine7.Add(new supportClasses.ScheduleReport("海天大道DN300流量仪", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 7 is the 普陀 volume column, paired with 海天大道DN300流量仪. The same label text
            // appears again in row 17 at position 4, where it falls under 临城 instead of 普陀.
            listLine7.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //南洞水厂出厂表量
            listLine7.Add(new supportClasses.ScheduleReport("南洞水厂出厂表量", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 9 is the 岛北 volume column, paired with 南洞水厂出厂表量 at position 8.
            listLine7.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Four empty inputs cover positions 10 to 13 and place 临时水量1 at position 14. The input
            // after it, at 15, is this row's last entry.
            listLine7.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 11 is the 岑港 volume column. It is blank because position 10 has no meter
            // name.
            listLine7.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 12 is the 金塘 location column and is blank in this row.
            listLine7.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 13 is the 金塘 volume column and is blank. The next entry, 临时水量1, starts the
            // 岱山 pair at position 14.
            listLine7.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量1
            listLine7.Add(new supportClasses.ScheduleReport("临时水量1", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 15 is the 岱山 volume column, paired with 临时水量1 at position 14.
            listLine7.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 7 closes at 15 entries. Empty inputs use "" while inputs beside a label use "0".
            reportList.Add(listLine7);

            //行8
            List<supportClasses.ScheduleReport> listLine8 = new List<supportClasses.ScheduleReport>();
            //空
            listLine8.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //浙大西
            listLine8.Add(new supportClasses.ScheduleReport("浙大分校（西）", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 3 is the 定海 volume column, paired with 浙大分校（西） at position 2.
            listLine8.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Positions 3 to 5 are all inputs, with no label at position 4 in this row, so 国际海运流量仪
            // lands at position 6 below 海天大道DN300流量仪 in row 7.
            listLine8.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column. It starts at "0" even though this row has no 临城
            // meter, unlike the "" in the same columns of row 7.
            listLine8.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //国际海运流量仪
            listLine8.Add(new supportClasses.ScheduleReport("国际海运流量仪", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 7 is the 普陀 volume column, paired with 国际海运流量仪. That label text appears
            // again in row 18 at position 4, so its two copies sit under different regions.
            listLine8.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //东湾
            listLine8.Add(new supportClasses.ScheduleReport("东湾", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //东湾
            listLine8.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // These six inputs fill positions 10 to 15 with no labels between them. They bring the
            // row to 15 entries after 东湾 at position 8.
            listLine8.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 11 is the 岑港 volume column, and no label sits to its left.
            listLine8.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 12 is the 金塘 location column, which holds an input instead of a meter name.
            listLine8.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 13 is the 金塘 volume column.
            listLine8.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 14 is the 岱山 location column. In this row it holds an input instead of a
            // label.
            listLine8.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 15 is the 岱山 volume column and the last entry of the row. All six inputs at
            // positions 10 to 15 start at "0".
            listLine8.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 8 has 15 entries: labels at 2, 6 and 8, and inputs everywhere else after the
            // first cell.
            reportList.Add(listLine8);

            //行9
            List<supportClasses.ScheduleReport> listLine9 = new List<supportClasses.ScheduleReport>();
            //空
            listLine9.Add(new supportClasses.ScheduleReport("", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //中海粮油
            listLine9.Add(new supportClasses.ScheduleReport("中海粮油", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Positions 3 to 5 are inputs with no label at 4, which matches the layout of row 8 so
            // that 荷花 falls at position 6.
            listLine9.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 4 is the 临城 location column, which holds an input instead of a meter name.
            // From this row through row 16, the first entry is a "label" with "bold" weight, not
            // the "textinput" used in rows 3 to 8.
            listLine9.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column. It completes the three inputs at positions 3 to
            // 5 before 荷花.
            listLine9.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //荷花
            listLine9.Add(new supportClasses.ScheduleReport("荷花", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 7 is the 普陀 volume column, paired with 荷花 at position 6.
            listLine9.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量1
            listLine9.Add(new supportClasses.ScheduleReport("临时水量1", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 9 is the 岛北 volume column, paired with the 临时水量1 at position 8.
            listLine9.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Six inputs cover positions 10 to 15, which matches the tail of row 8.
            listLine9.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 11 is the 岑港 volume column.
            listLine9.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 12 is the 金塘 location column.
            listLine9.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 13 is the 金塘 volume column.
            listLine9.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 14 is the 岱山 location column.
            listLine9.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 15 is the 岱山 volume column and the last entry of row 9.
            listLine9.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 9 has 15 entries.
            reportList.Add(listLine9);

            //行10
            List<supportClasses.ScheduleReport> listLine10 = new List<supportClasses.ScheduleReport>();
            //空
            listLine10.Add(new supportClasses.ScheduleReport("", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量1
            listLine10.Add(new supportClasses.ScheduleReport("临时水量1", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 3 is the 定海 volume column, paired with the 临时水量1 at position 2. Here that
            // label sits in the 定海 location column, while in rows 5, 7 and 9 it sits in other
            // regions' columns.
            listLine10.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Positions 4 and 5 are empty inputs, so 普陀山出厂水表 comes at position 6 in the third
            // region's columns.
            listLine10.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 5 is the 临城 volume column. It is blank, as is position 4.
            listLine10.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //普陀山出厂水表
            listLine10.Add(new supportClasses.ScheduleReport("普陀山出厂水表", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 7 is the 普陀 volume column, paired with 普陀山出厂水表 at position 6.
            listLine10.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Eight empty inputs fill positions 8 to 15. This row carries meters only in the first
            // and third regions.
            listLine10.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 9 is the 岛北 volume column. The position 8 input before it is also blank, so
            // 岛北 has no meter in this row.
            listLine10.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 10 is the 岑港 location column.
            listLine10.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 11 is the 岑港 volume column.
            listLine10.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 12 is the 金塘 location column.
            listLine10.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 13 is the 金塘 volume column.
            listLine10.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 14 is the 岱山 location column.
            listLine10.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 15 is the 岱山 volume column and the last of the eight blanks that end this
            // row.
            listLine10.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 10 has 15 entries: a first cell, two label/input pairs, one pair of empty inputs
            // and eight empty inputs.
            reportList.Add(listLine10);

            //行11
            List<supportClasses.ScheduleReport> listLine11 = new List<supportClasses.ScheduleReport>();
            //空
            listLine11.Add(new supportClasses.ScheduleReport("", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // In row 11 the first two regions are left empty. Positions 2 to 5 are blank inputs
            // and 展茅出厂水表 comes at position 6.
            listLine11.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 3 is the 定海 volume column. It is blank because position 2 has no meter name
            // in this row.
            listLine11.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 4 is the 临城 location column.
            listLine11.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 5 is the 临城 volume column and the last blank before 展茅出厂水表 starts the 普陀
            // pair.
            listLine11.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //展茅出厂水表
            listLine11.Add(new supportClasses.ScheduleReport("展茅出厂水表", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 7 is the 普陀 volume column, paired with 展茅出厂水表. From row 3 to row 12, every
            // row has a label at position 6, so 普陀 is the only region with a meter in each row of
            // the supply-volume block.
            listLine11.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Eight empty inputs again fill positions 8 to 15.
            listLine11.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 9 is the 岛北 volume column.
            listLine11.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 10 is the 岑港 location column.
            listLine11.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 11 is the 岑港 volume column.
            listLine11.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 12 is the 金塘 location column.
            listLine11.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 13 is the 金塘 volume column.
            listLine11.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 14 is the 岱山 location column.
            listLine11.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 15 is the 岱山 volume column and ends row 11.
            listLine11.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 11 has 15 entries.
            reportList.Add(listLine11);

            //行12
            List<supportClasses.ScheduleReport> listLine12 = new List<supportClasses.ScheduleReport>();
            //空
            listLine12.Add(new supportClasses.ScheduleReport("", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 12 follows the layout of row 11. Four empty inputs at positions 2 to 5 place
            // 临时水量1 at position 6.
            listLine12.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 3 is the 定海 volume column. It is blank, as it is in row 11.
            listLine12.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 4 is the 临城 location column.
            listLine12.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 5 is the 临城 volume column.
            listLine12.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量1
            listLine12.Add(new supportClasses.ScheduleReport("临时水量1", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 7 is the 普陀 volume column, paired with 临时水量1 at position 6.
            listLine12.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Positions 8 to 15 are empty inputs. This is the last row covered by the 11-row span
            // from row 2.
            listLine12.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 9 is the 岛北 volume column.
            listLine12.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 10 is the 岑港 location column.
            listLine12.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 11 is the 岑港 volume column.
            listLine12.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 12 is the 金塘 location column.
            listLine12.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 13 is the 金塘 volume column.
            listLine12.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 14 is the 岱山 location column.
            listLine12.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 15 is the 岱山 volume column and the last entry of the supply-volume block.
            listLine12.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 12 closes the supply-volume block. Row 13 starts the next block with its own
            // row-spanning first cell.
            reportList.Add(listLine12);

            //行13
            List<supportClasses.ScheduleReport> listLine13 = new List<supportClasses.ScheduleReport>();
            //区域流量
            listLine13.Add(new supportClasses.ScheduleReport("区域流量", "label", "1", "7", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //正龙食品1
            listLine13.Add(new supportClasses.ScheduleReport("正龙食品1", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 3 is the 定海 volume column, paired with 正龙食品1. The row-spanning 区域流量 takes
            // position 1 here, as 供水量 does in row 2, so the meter pairs start at position 2.
            listLine13.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //供定海惠民桥浙大南DN500流量仪1
            listLine13.Add(new supportClasses.ScheduleReport("供定海惠民桥浙大南DN500流量仪1", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column, paired with 供定海惠民桥浙大南DN500流量仪1. That label sits
            // under 临城 even though its text contains 定海, because the column comes from its
            // position, not from its text.
            listLine13.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量2
            listLine13.Add(new supportClasses.ScheduleReport("临时水量2", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 7 is the 普陀 volume column, paired with the first 临时水量2 at position 6.
            listLine13.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //岛北供岑港水量
            listLine13.Add(new supportClasses.ScheduleReport("岛北供岑港水量", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 9 is the 岛北 volume column, paired with 岛北供岑港水量. In row 3 the same label
            // sits at position 10 under 岑港, but here it falls under 岛北.
            listLine13.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //中海粮油
            listLine13.Add(new supportClasses.ScheduleReport("中海粮油", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 11 is the 岑港 volume column, paired with 中海粮油. That label also appears in
            // row 9, at position 2.
            listLine13.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量2
            listLine13.Add(new supportClasses.ScheduleReport("临时水量2", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 13 is the 金塘 volume column, paired with the second 临时水量2 of this row, at
            // position 12.
            listLine13.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量2
            listLine13.Add(new supportClasses.ScheduleReport("临时水量2", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 15 is the 岱山 volume column, paired with the third 临时水量2 at position 14. Row
            // 13 is the only row of the 区域流量 block with a label/input pair in every region.
            listLine13.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // 区域流量 has "7" in the fourth argument, which covers rows 13 to 19. 临时水量2 appears three
            // times in this row, and 临时水量1 appears in several rows above. Because label text
            // repeats, a cell is identified by its row and position, not by its text.
            reportList.Add(listLine13);

            //行14
            List<supportClasses.ScheduleReport> listLine14 = new List<supportClasses.ScheduleReport>();
            //空
            listLine14.Add(new supportClasses.ScheduleReport("", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //正龙食品2
            listLine14.Add(new supportClasses.ScheduleReport("正龙食品2", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 3 is the 定海 volume column, paired with 正龙食品2 below 正龙食品1. This row's first
            // entry is an empty "label" that lies under the seven-row span of 区域流量.
            listLine14.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //供定海惠民桥浙大南DN500流量仪2
            listLine14.Add(new supportClasses.ScheduleReport("供定海惠民桥浙大南DN500流量仪2", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column, paired with 供定海惠民桥浙大南DN500流量仪2, the second of
            // the two rows for that label.
            listLine14.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Positions 6 and 7 are empty inputs, so the first 临时水量2 in this row lands at position
            // 8, below 岛北供岑港水量 in row 13.
            listLine14.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 7 is the 普陀 volume column. It is blank, as is position 6.
            listLine14.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量2
            listLine14.Add(new supportClasses.ScheduleReport("临时水量2", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 9 is the 岛北 volume column, paired with the 临时水量2 at position 8.
            listLine14.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量2
            listLine14.Add(new supportClasses.ScheduleReport("临时水量2", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 11 is the 岑港 volume column, paired with the second 临时水量2 at position 10,
            // which sits below 中海粮油 in row 13.
            listLine14.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Four empty inputs cover positions 12 to 15. After the label/input pair at 10–11, the
            // last two regions have nothing in this row.
            listLine14.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 13 is the 金塘 volume column.
            listLine14.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 14 is the 岱山 location column.
            listLine14.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 15 is the 岱山 volume column and ends row 14.
            listLine14.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 14 has 15 entries.
            reportList.Add(listLine14);

            //行15
            List<supportClasses.ScheduleReport> listLine15 = new List<supportClasses.ScheduleReport>();
            //空
            listLine15.Add(new supportClasses.ScheduleReport("", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //东湾
            listLine15.Add(new supportClasses.ScheduleReport("东湾", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 3 is the 定海 volume column, paired with 东湾. 东湾 also appears in row 8 at
            // position 8, under 岛北.
            listLine15.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //供普陀荷花村100流量仪1
            listLine15.Add(new supportClasses.ScheduleReport("供普陀荷花村100流量仪1", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column, paired with 供普陀荷花村100流量仪1. That label sits under
            // 临城 even though its text contains 普陀.
            listLine15.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Ten empty inputs cover positions 6 to 15. From this row through row 19, only the
            // first two regions' columns hold meters.
            listLine15.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 7 is the 普陀 volume column.
            listLine15.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 8 is the 岛北 location column.
            listLine15.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 9 is the 岛北 volume column.
            listLine15.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 10 is the 岑港 location column.
            listLine15.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 11 is the 岑港 volume column.
            listLine15.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 12 is the 金塘 location column.
            listLine15.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 13 is the 金塘 volume column.
            listLine15.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 14 is the 岱山 location column.
            listLine15.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 15 is the 岱山 volume column and ends row 15.
            listLine15.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 15 has 15 entries: a first cell, two label/input pairs and ten empty inputs.
            reportList.Add(listLine15);

            //行16
            List<supportClasses.ScheduleReport> listLine16 = new List<supportClasses.ScheduleReport>();
            //空
            listLine16.Add(new supportClasses.ScheduleReport("", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //小山干
            listLine16.Add(new supportClasses.ScheduleReport("小山干", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 3 is the 定海 volume column, paired with 小山干. That label also appears in row
            // 4 at position 10, under 岑港.
            listLine16.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //供普陀荷花村100流量仪2
            listLine16.Add(new supportClasses.ScheduleReport("供普陀荷花村100流量仪2", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column, paired with 供普陀荷花村100流量仪2, the second of the two
            // rows for that label.
            listLine16.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Positions 6 to 15 are again ten empty inputs, which matches row 15.
            listLine16.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 7 is the 普陀 volume column.
            listLine16.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 8 is the 岛北 location column.
            listLine16.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 9 is the 岛北 volume column.
            listLine16.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 10 is the 岑港 location column.
            listLine16.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 11 is the 岑港 volume column.
            listLine16.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 12 is the 金塘 location column.
            listLine16.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 13 is the 金塘 volume column.
            listLine16.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 14 is the 岱山 location column.
            listLine16.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 15 is the 岱山 volume column and ends row 16.
            listLine16.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 16 has 15 entries.
            reportList.Add(listLine16);

            //行17
            List<supportClasses.ScheduleReport> listLine17 = new List<supportClasses.ScheduleReport>();
            //空
            listLine17.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量2
            listLine17.Add(new supportClasses.ScheduleReport("临时水量2", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 3 is the 定海 volume column, paired with 临时水量2. From this row through row 19,
            // the first entry is an empty "textinput" with "bold" weight, and these are the only
            // inputs in the grid not set to "normal".
            listLine17.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //海天大道DN300流量仪
            listLine17.Add(new supportClasses.ScheduleReport("海天大道DN300流量仪", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column, paired with 海天大道DN300流量仪. That label appears
            // here for the second time, after row 7.
            listLine17.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Ten empty inputs cover positions 6 to 15 after the two label/input pairs at 2 to 5.
            listLine17.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 7 is the 普陀 volume column.
            listLine17.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 8 is the 岛北 location column.
            listLine17.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 9 is the 岛北 volume column.
            listLine17.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 10 is the 岑港 location column.
            listLine17.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 11 is the 岑港 volume column.
            listLine17.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 12 is the 金塘 location column.
            listLine17.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 13 is the 金塘 volume column.
            listLine17.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 14 is the 岱山 location column.
            listLine17.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 15 is the 岱山 volume column and ends row 17.
            listLine17.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 17 has 15 entries.
            reportList.Add(listLine17);

            //行18
            List<supportClasses.ScheduleReport> listLine18 = new List<supportClasses.ScheduleReport>();
            //空
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Positions 2 and 3 are empty inputs. This keeps 国际海运流量仪 at position 4, in the second
            // region's location column.
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 3 is the 定海 volume column. It is blank because row 18 has no 定海 meter.
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //国际海运流量仪
            listLine18.Add(new supportClasses.ScheduleReport("国际海运流量仪", "label", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column, paired with 国际海运流量仪 at position 4.
            listLine18.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Ten empty inputs fill positions 6 to 15.
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 7 is the 普陀 volume column.
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 8 is the 岛北 location column.
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 9 is the 岛北 volume column.
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 10 is the 岑港 location column.
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 11 is the 岑港 volume column.
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 12 is the 金塘 location column.
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 13 is the 金塘 volume column.
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 14 is the 岱山 location column.
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 15 is the 岱山 volume column and ends row 18.
            listLine18.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 18 has 15 entries.
            reportList.Add(listLine18);

            //行19
            List<supportClasses.ScheduleReport> listLine19 = new List<supportClasses.ScheduleReport>();
            //空
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "bold", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Positions 2 and 3 are empty inputs, so 临时水量2 sits at position 4 below 国际海运流量仪 in row
            // 18.
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 3 is the 定海 volume column. It is blank, as is position 2.
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            //临时水量2
            listLine19.Add(new supportClasses.ScheduleReport("临时水量2", "label", "1", "1", "bold", "-1", "-1", "", "center", "F00", "0xffffff", "-1", "-1"));

            // Position 5 is the 临城 volume column, paired with 临时水量2 at position 4. It is the last
            // input in the grid that starts at "0", and every entry after it is "".
            listLine19.Add(new supportClasses.ScheduleReport("0", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Ten empty inputs fill positions 6 to 15. Row 19 is the last of the seven rows under
            // 区域流量.
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 7 is the 普陀 volume column.
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 8 is the 岛北 location column.
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 9 is the 岛北 volume column.
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 10 is the 岑港 location column.
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 11 is the 岑港 volume column.
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 12 is the 金塘 location column.
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 13 is the 金塘 volume column.
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 14 is the 岱山 location column.
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Position 15 is the 岱山 volume column and the final entry of the final row.
            listLine19.Add(new supportClasses.ScheduleReport("", "textinput", "1", "1", "normal", "-1", "-1", "", "center", "0x000000", "0xffffff", "-1", "-1"));
            // Row 19 has 15 entries.
            reportList.Add(listLine19);

            // The outer list holds 19 rows in display order. Row 1 has 8 entries, and rows 2 to 19
            // have 15 each.
            return reportList;
        }
    }
}
