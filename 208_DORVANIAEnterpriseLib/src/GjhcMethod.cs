/*
 * Searches a public-transit network for ride plans between two named stops and renders up to five
 * of them as text or XML. GetGjhcScheme resolves both names to stop positions, then retries
 * GetHcSchemesByQsZdPos with 0, 1, 2 and more transfers until some plan is stored or the limit
 * passes. That method pairs every end point with every start point and hands their nearby stops to
 * the recursive GetHcSchemes. GetHcSchemes rides lines outward and records stops that led nowhere,
 * per end point and per transfer count; at zero transfers it joins start-side and end-side line
 * lists by line index. Legs and whole plans are kept in short lists ordered by walk distance plus
 * 300 per stop ridden, and ExplainAScheme and ConverHcLySchemeToDescScheme turn the stored plans
 * into the output string.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// Per-search state lives in the GJHC_SEARCHINFO that GetGjhcScheme creates and passes down.
    /// The class itself keeps only the data cache and the hashTime string, and every stop, line and
    /// position lookup goes through m_pGjhcData.
    /// </summary>
    internal class GjhcMethod
    {

        /// <summary>
        /// Each stop ridden counts as this many units of walking when plans are ranked. A leg with
        /// 150 walked and 4 stops scores 150 + 4 * 300 = 1350 in InsertCcOnceInfoToList, and
        /// IsSchemeExist and InsertCclyToList score whole plans the same way.
        /// </summary>
        private const int ONECZ_EQUAL_WALKMETER = 300; //站点所乘车辆数所对应的距离原来为100后经返回修改为300
        /// <summary>
        /// Caps both the per-join leg list in InsertCcOnceInfoToList and, through GetBestScheme,
        /// the stored plan list; ConverHcLySchemeToDescScheme separately renders at most 5.
        /// </summary>
        private const int MAX_SCHENE_NUM = 5; //最大方案个数
        /// <summary>
        /// IntiUnableToZdczList makes one dead-end slot per transfer count from 0 to this value,
        /// three in all, and GetHcSchemes indexes those slots by its remaining transfer count.
        /// </summary>
        private const int MAX_HC_TIMES = 2;  //最大换乘次数
        private GjhcDataCache m_pGjhcData;

        /// <summary>
        /// Returns the public hashTime field, which starts as an empty string.
        /// </summary>
        public string GetHashTime()
        {
            return hashTime;
        }
        public string hashTime = "";

        //构造方法
        public GjhcMethod(ref GjhcDataCache dataCache)
        {
            m_pGjhcData = dataCache;
        }

        //----------------------
        //--GetGjhcScheme 函数
        //---功能：根据起点与终点名称搜索公交换乘方案，方案按走路距离及途经站点数排序，
        //         结果以XML或字符串的形式输出
        //---参数：startStop--起点名称。endStop--终点名称。iTimeLimit--最大换乘次数。
        //       pSchemeDesc--输出的方案。opType--方案输出格式
        public void GetGjhcScheme(string startStop, string endStop, int iTimeLimit, out string pSchemeDesc, OutputType opType)
        {
            // Starts at 0 so direct rides are tried first; each round of the loop below raises it
            // by one.
            int pMinZhanNum = 0;//换乘次数
            pSchemeDesc = "";
            // Identical start and end names give an empty result without any lookup.
            if (startStop.Equals(endStop))
            {
                return;
            }

            NAMEPOS_INFO[] pstStopsInfo;
            NAMEPOS_INFO[] pendStopsInfo;
            GJHC_SEARCHINFO pstruGjhcSearchInfo = new GJHC_SEARCHINFO();
            pstruGjhcSearchInfo.pCcSchemeList = new ArrayList();
            GetGjzdList(startStop, out pstStopsInfo);
            // No stop matched the start name, so there is nothing to search from and the result
            // stays empty.
            if (pstStopsInfo.Length <= 0)
            {
                return;
            }

            GetGjzdList(endStop, out pendStopsInfo);
            // Likewise an unmatched end name leaves the result empty.
            if (pendStopsInfo.Length <= 0)
            {
                return;
            }

            pstruGjhcSearchInfo.pUnableToZdczList = new ArrayList();
            // The dead-end slots must exist before searching, because GetHcSchemes reads them and
            // BuildUnableHcCzList writes them, both by end-point position and transfer count.
            IntiUnableToZdczList(pstruGjhcSearchInfo.pUnableToZdczList, pendStopsInfo);
            // Rounds run with 0, 1, 2 and more transfers and stop at the first round that stores
            // any plan. With iTimeLimit 2, no direct ride but some one-transfer ride, rounds 0 and
            // 1 run and every returned plan has two legs. Dead-end lists carry over between
            // rounds. Slots exist only for 0 to MAX_HC_TIMES transfers, so iTimeLimit is expected
            // to stay within that range.
            while (pstruGjhcSearchInfo.pCcSchemeList.Count <= 0 && pMinZhanNum <= iTimeLimit)
            {
                GetHcSchemesByQsZdPos(pstruGjhcSearchInfo, pstStopsInfo, pendStopsInfo, ref pMinZhanNum);
                pMinZhanNum++;
            }

            if (pstruGjhcSearchInfo.pCcSchemeList.Count > 0)
            {
                // Rendering happens only when some plan was found; otherwise pSchemeDesc keeps its
                // empty value.
                ConverHcLySchemeToDescScheme(pstruGjhcSearchInfo, pstruGjhcSearchInfo.pCcSchemeList, out pSchemeDesc, opType);
            }

            if (pstruGjhcSearchInfo.pCcSchemeList != null)
            {
                // The lists are cleared only after pSchemeDesc has been built from them.
                pstruGjhcSearchInfo.pCcSchemeList.Clear();
            }

            if (pstruGjhcSearchInfo.pUnableToZdczList != null)
            {
                pstruGjhcSearchInfo.pUnableToZdczList.Clear();
            }
        }


        /// <summary>
        /// Joins two line lists that must be ascending by lXlIndex with one entry per line, as
        /// BuildXlczGlByDzHcList builds them. For each line in both lists, start stops that lie
        /// earlier on the line than the end entry's first stop become one-ride legs, kept in score
        /// order in pOnceLyList up to MAX_SCHENE_NUM. If any leg is found, sHasSchemeFlag is set
        /// and GetBestScheme combines the legs with those already on pQxCcly.
        /// </summary>
        public void GetHcSchemeByStEndList(GJHC_SEARCHINFO pstruGjhcSearchInfo, ArrayList pstXlCzGlList, ArrayList pendXlCzGlList, int lstCzIndex, ref int sHcTimes, ref bool sHasSchemeFlag, ArrayList pQxCcly)
        {
            int stListCnt, endListCnt;
            int i, j;
            int lstCzNo = -1, lendCzNo = -1;//初始化为当前已知站点对应的公交站号

            CCONCE_INFO pstruCconceInfo;
            GJCZHC_INFO[] pstCzInfo;
            GJCZHC_INFO[] pendCzInfo;

            //换乘方案中的一个环节，含始发站到终点站
            ArrayList pOnceLyList = new ArrayList();
            sHasSchemeFlag = false;

            int czIndex = -1;
            j = 0;
            lendCzNo = 0;
            stListCnt = pstXlCzGlList.Count;
            endListCnt = pendXlCzGlList.Count;
            // No end lines means nothing to join, and the flag stays false.
            if (endListCnt == 0)
            {
                return;
            }

            for (i = 0; i < stListCnt; i++)
            {
                while (((GJXLCZGL_INDEX)pstXlCzGlList[i]).lXlIndex > ((GJXLCZGL_INDEX)pendXlCzGlList[j]).lXlIndex)
                {
                    j++;
                    if (j > endListCnt - 1)
                    {
                        break;
                    }
                }

                if (j > endListCnt - 1)
                {
                    break;
                }

                // After the loop above the start line is at most end[j], so this test holds only
                // on equality; a smaller start line is skipped.
                if (((GJXLCZGL_INDEX)pstXlCzGlList[i]).lXlIndex >= ((GJXLCZGL_INDEX)pendXlCzGlList[j]).lXlIndex)
                {
                    if (((GJXLCZGL_INDEX)pstXlCzGlList[i]).lXlIndex == ((GJXLCZGL_INDEX)pendXlCzGlList[j]).lXlIndex)
                    {
                        pstCzInfo = new GJCZHC_INFO[((GJXLCZGL_INDEX)pstXlCzGlList[i]).plCzIndexList.Count];
                        ((GJXLCZGL_INDEX)pstXlCzGlList[i]).plCzIndexList.CopyTo(pstCzInfo);
                        pendCzInfo = new GJCZHC_INFO[((GJXLCZGL_INDEX)pendXlCzGlList[j]).plCzIndexList.Count];
                        ((GJXLCZGL_INDEX)pendXlCzGlList[j]).plCzIndexList.CopyTo(pendCzInfo);
                        if (pstCzInfo == null || pendCzInfo == null)
                        {
                            continue;
                        }

                        // Only the first stop in the end line's list is used as the alighting
                        // stop; the order of that list comes from InsertCzDistToCzDistList.
                        lendCzNo = m_pGjhcData.m_CzInfo[pendCzInfo[0].lCzIndex].lCzNo;
                        int lXlNo = ((GJXLCZGL_INDEX)pstXlCzGlList[i]).lXlIndex;//线路存储索引

                        //获取该线路上终到站点的排序号。
                        int lendSn = m_pGjhcData.GetSnOfXlMem(lXlNo, lendCzNo);
                        // Every start stop on the line is tried. Only a stop whose sequence number
                        // is below lendSn, earlier on the line than the alighting stop, yields a
                        // leg, so the alighting stop itself yields none.
                        for (int k = 0; k < pstCzInfo.Length; k++)
                        {
                            lstCzNo = m_pGjhcData.m_CzInfo[pstCzInfo[k].lCzIndex].lCzNo;
                            //获取该线路上始发站点的排序号
                            int lstSn = m_pGjhcData.GetSnOfXlMem(lXlNo, lstCzNo);
                            //车站始发连接号大于车站终到连接号视为无效数据。
                            if (lstSn < lendSn)
                            {
                                pstruCconceInfo = new CCONCE_INFO();
                                pstruCconceInfo.lQsczDistInfo = new GJCZHC_INFO();
                                pstruCconceInfo.lZdczDistInfo = new GJCZHC_INFO();
                                pstruCconceInfo.lQsczDistInfo.lCzIndex = pstCzInfo[k].lCzIndex;
                                pstruCconceInfo.lQsczDistInfo.dDistance = pstCzInfo[k].dDistance;
                                pstruCconceInfo.lZdczDistInfo.lCzIndex = pendCzInfo[0].lCzIndex;
                                pstruCconceInfo.lZdczDistInfo.dDistance = pendCzInfo[0].dDistance;
                                pstruCconceInfo.lXlIndex = ((GJXLCZGL_INDEX)pstXlCzGlList[i]).lXlIndex;
                                // Stops ridden: sequence numbers 3 and 8 give 5.
                                pstruCconceInfo.lJgCzNum = lendSn - lstSn;
                                // The list is kept sorted by leg score and capped at
                                // MAX_SCHENE_NUM; the czIndex value passed is replaced inside the
                                // callee.
                                InsertCcOnceInfoToList(pOnceLyList, pstruCconceInfo, czIndex);
                            }
                        }
                        // Advancing j after a match makes the next start line compare against the
                        // next end line.
                        j++;
                    }
                    if (j > endListCnt - 1)
                    {
                        break;
                    }
                }
            }

            if (pOnceLyList.Count > 0)
            {
                sHasSchemeFlag = true;
                GetBestScheme(pstruGjhcSearchInfo, pQxCcly, MAX_SCHENE_NUM, pOnceLyList);
            }
        }

        //----------------------
        //--GetHcSchemesByQsZdPos 函数
        //---功能：根据起终点附近的公交站点获取包含起终点站的公交线路及换乘方案
        //---参数：
        //       pstNamePosInfoList--起点站点坐标及名称信息 pendNamePosInfoList--终点站点坐标及名称信息
        //       pMinZhanNum--换乘次数
        //-----------------------
        private void GetHcSchemesByQsZdPos(GJHC_SEARCHINFO pstruGjhcSearchInfo, NAMEPOS_INFO[] pstNamePosInfoList, NAMEPOS_INFO[] pendNamePosInfoList, ref int pMinZhanNum)
        {
            int stCnt;//每一个起点站匹配的公交车个数
            int endCnt;//每一个终点站匹配的公交车个数
            int i, j, k, n;
            int bStation;
            int qsXlnum = 0;
            int zdXlnum = 0;
            bool hasSchemeFlag = false;
            GjczInfo czInfo = new GjczInfo();
            ArrayList dstLineList = new ArrayList();

            // Every end point is paired with every start point; the nearby stops and lines of an
            // end point are computed once per end point.
            stCnt = pstNamePosInfoList.Length;
            bStation = pendNamePosInfoList.Length;

            //循环查找地点线的方式来获取线的列表
            ArrayList pDotNearCzList = new ArrayList();
            //获取获取可到达终到站点1的站点列表
            for (j = 0; j < bStation; j++)
            {
                // The end point's nearby stops, each with its walk distance, go into a fresh list
                // on every pass.
                pDotNearCzList = new ArrayList();
                m_pGjhcData.GetDotNearCzListByindex(pendNamePosInfoList[j].index, ref pDotNearCzList);
                // Collects, through Filter2ArrayList, the nearby stops of the start points already
                // tried for this end point; it starts empty for each end point.
                ArrayList pARelateStation = new ArrayList();
                // Adds the line count of the first nearby stop that has any lines, and only until
                // zdXlnum becomes positive.
                if (pDotNearCzList.Count >= 0 && zdXlnum <= 0)
                {
                    n = pDotNearCzList.Count;
                    for (k = 0; k < n; k++)
                    {
                        czInfo = m_pGjhcData.m_CzInfo[((GJCZHC_INFO)pDotNearCzList[k]).lCzIndex];
                        if (czInfo.pXlIndexNoList != null && czInfo.pXlIndexNoList.Length > 0)
                        {
                            zdXlnum += czInfo.pXlIndexNoList.Length;
                            break;
                        }
                    }
                }
                if (pDotNearCzList.Count > 0)
                {
                    // Set before the builder and GetHcSchemes run, so that GetBestScheme copies
                    // this end point's position and name into each plan.
                    pstruGjhcSearchInfo.endPos = pendNamePosInfoList[j].ddPos;
                    pstruGjhcSearchInfo.cendName = pendNamePosInfoList[j].szName;
                    // dstLineList holds the lines that serve stops near this end point, ascending
                    // by line index, each with those stops. It is the end side of every
                    // zero-transfer join.
                    BuildXlczGlByDzHcList(ref pstruGjhcSearchInfo, ref pDotNearCzList, ref dstLineList);
                    endCnt = dstLineList.Count;
                    // Stack of legs ridden, shared by all start points of this end point;
                    // GetHcSchemes pushes and pops on it, so it is empty between start points.
                    ArrayList pQxCcly = new ArrayList();

                    //循环起始站点
                    for (i = 0; i < stCnt; i++)
                    {
                        // A later start point's list loses the entries that Filter2ArrayList finds
                        // already collected at the same distance; when the list ends up empty,
                        // that start point is not searched.
                        pDotNearCzList = new ArrayList();
                        //获取可到达起点站点1的站点列表1
                        m_pGjhcData.GetDotNearCzListByindex(pstNamePosInfoList[i].index, ref pDotNearCzList);
                        //出发站与终到站的站点之间的公交线路之间不存在与目的方向相反的方向
                        Filter2ArrayList(ref pARelateStation, ref pDotNearCzList);
                        //可达的站点列表1中包含公交站点的话，则继续往下搜索
                        if (pDotNearCzList.Count > 0)
                        {
                            if (pDotNearCzList.Count >= 0 && qsXlnum <= 0)
                            {
                                n = pDotNearCzList.Count;
                                for (k = 0; k < n; k++)
                                {
                                    czInfo = m_pGjhcData.m_CzInfo[((GJCZHC_INFO)pDotNearCzList[k]).lCzIndex];
                                    if (czInfo.pXlIndexNoList != null && czInfo.pXlIndexNoList.Length > 0)
                                    {
                                        qsXlnum += czInfo.pXlIndexNoList.Length;
                                        break;
                                    }
                                }
                            }
                            // The start position and name are stored here for GetBestScheme.
                            pstruGjhcSearchInfo.stPos = pstNamePosInfoList[i].ddPos;
                            pstruGjhcSearchInfo.cstName = pstNamePosInfoList[i].szName;
                            hasSchemeFlag = false;
                            // lEndPos j picks this end point's dead-end slots, and pMinZhanNum is
                            // the transfer count for this round.
                            GetHcSchemes(pstruGjhcSearchInfo, pDotNearCzList, dstLineList, j, pMinZhanNum, ref hasSchemeFlag, pQxCcly);
                        }

                    }
                    // BuildXlczGlByDzHcList adds into whatever list it is given, so the list is
                    // emptied before the next end point.
                    dstLineList.Clear();
                }
            }
        }


        //过滤数组--目的地站点与出发站点之间的公交情况
        public void Filter2ArrayList(ref ArrayList destiAL, ref ArrayList sourceAL)
        {
            int desCnt = destiAL.Count;
            int srcCnt = sourceAL.Count;
            int i = 0;
            int k;

            // An empty destination takes every source entry and leaves the source unchanged, as
            // happens for the first start point tried per end point.
            if (desCnt <= 0)
            {
                for (k = 0; k < srcCnt; k++)
                {
                    destiAL.Add((GJCZHC_INFO)sourceAL[k]);
                }
                return;
            }

            int j = 0;
            while (j < sourceAL.Count)
            {
                // destiAL is kept ordered by dDistance. A source entry that is nearer than the
                // current dest entry is inserted into dest. A source entry for the same stop at an
                // equal distance is removed from the source list itself, so the caller sees that
                // list shrink.
                while (((GJCZHC_INFO)destiAL[i]).dDistance < ((GJCZHC_INFO)sourceAL[j]).dDistance)
                {
                    i++;
                    if (i > destiAL.Count - 1)
                    {
                        break;
                    }
                }
                // Once i passes the end of the destination, the remaining source entries are
                // neither added nor removed.
                if (i > destiAL.Count - 1)
                {
                    return;
                }
                // Here dest[i] is at least as far as the source entry; an equal distance with a
                // different stop changes neither list.
                if (((GJCZHC_INFO)destiAL[i]).dDistance > ((GJCZHC_INFO)sourceAL[j]).dDistance)
                {
                    destiAL.Insert(i, (GJCZHC_INFO)sourceAL[j]);
                }
                else if (((GJCZHC_INFO)destiAL[i]).dDistance == ((GJCZHC_INFO)sourceAL[j]).dDistance && ((GJCZHC_INFO)destiAL[i]).lCzIndex == ((GJCZHC_INFO)sourceAL[j]).lCzIndex)
                {
                    // The j-- offsets the j++ below, so the entry that moved into slot j is
                    // checked next. Example: destination distances [50, 120] and source [50 for
                    // the same stop, 80]. The 50 is removed from the source, then 80 is inserted,
                    // leaving destination [50, 80, 120] and source [80].
                    sourceAL.RemoveAt(j);
                    j--;
                }
                j++;
            }
        }
        //--------------
        // 2007-07-09
        // 根据线路公交站点列表获取线路公交站点情况
        // 参数-- pStCzList 起始公交站点列表
        // pendXlCzGlList终点公交线路站点列表
        //--------------
        public void GetHcSchemes(GJHC_SEARCHINFO pstruGjhcSearchInfo, ArrayList pStCzList, ArrayList pendXlCzGlList, int lEndPos, int sHcTimes, ref bool sHasSchemeFlag, ArrayList pQxCcly)
        {

            ArrayList plCzIndexList;//中转站列表
            ArrayList plXlCzGlList;
            ArrayList pNearCzList;//可达的换乘站点列表

            int i;
            int l1, l2, XlCnt;

            //用于得到下一个换乘方案的对象
            CCONCE_INFO pstruCconceInfo;
            //用于缓存每个环节的对象
            GJCZHC_INFO pstruCzHcInfo;
            bool hasSchemeFlag = false;
            bool hasSchemeFlag1 = false;
            sHasSchemeFlag = false;
            //如果是第一次查询，则
            if (sHcTimes == 0)
            {
                // No transfers left: build the line index of the current nearby stops and join it
                // with the end side.
                plXlCzGlList = new ArrayList();
                BuildXlczGlByDzHcList(ref pstruGjhcSearchInfo, ref pStCzList, ref plXlCzGlList);
                if (plXlCzGlList.Count > 0)
                {

                    GetHcSchemeByStEndList(pstruGjhcSearchInfo, plXlCzGlList, pendXlCzGlList, -1, ref sHcTimes, ref sHasSchemeFlag, pQxCcly);

                    plXlCzGlList.Clear();

                    // Returns only after a join; an empty line index falls through and leaves
                    // sHasSchemeFlag false.
                    return;
                }
            }

            else if (sHcTimes > 0)
            {

                l1 = pStCzList.Count;

                // Each nearby stop is a boarding candidate, and pstruCconceInfo describes the leg
                // that boards there with its walk distance.
                for (i = 0; i < l1; i++)
                {
                    plCzIndexList = new ArrayList();
                    pstruCconceInfo = new CCONCE_INFO();
                    pstruCzHcInfo = new GJCZHC_INFO();
                    pstruCzHcInfo = (GJCZHC_INFO)pStCzList[i];
                    pstruCconceInfo.lQsczDistInfo = new GJCZHC_INFO();
                    //第一个换乘的距离为0，第二个换乘的距离为走路距离
                    pstruCconceInfo.lQsczDistInfo.dDistance = pstruCzHcInfo.dDistance;
                    pstruCconceInfo.lQsczDistInfo.lCzIndex = pstruCzHcInfo.lCzIndex;

                    //获取出发站点上可达的线路
                    m_pGjhcData.GetGlxlIndexListByCzIndex(pstruCzHcInfo.lCzIndex, out plCzIndexList);
                    //获取该线路上的排序号
                    l2 = m_pGjhcData.m_CzInfo[pstruCzHcInfo.lCzIndex].lCzNo;

                    //检查从出发站点可达的线路项
                    XlCnt = plCzIndexList.Count;
                    //如果线路项异常则停止查询
                    if (plCzIndexList[0].ToString() == "")
                    {
                        return;
                    }
                    int j1 = 0;
                    do
                    {
                        plXlCzGlList = new ArrayList();
                        // Only the line index changes per line; the boarding stop and its walk
                        // stay the same.
                        pstruCconceInfo.lXlIndex = System.Convert.ToInt32(plCzIndexList[j1]);//先检查换乘线路项

                        //获取该线路上可达的公交站点。为初始站点旁边的换乘站点
                        m_pGjhcData.GetGlczIndexListByXlIndex(pstruCconceInfo.lXlIndex, out plXlCzGlList);
                        int lXlNo = pstruCconceInfo.lXlIndex;
                        //获取该线路上始发站点的排序号
                        int lstSn = m_pGjhcData.GetSnOfXlMem(lXlNo, l2);
                        // A sequence number below 1 also ends the whole call.
                        if (lstSn < 1)
                        {
                            return;
                        }
                        int n1 = plXlCzGlList.Count;
                        // Every stop from list position lstSn onward is a possible alighting stop,
                        // unless the dead-end list for this end point at sHcTimes - 1 transfers
                        // already holds its ID.
                        for (int m1 = lstSn; m1 < n1; m1++)
                        {
                            //判断公交站点项是否存在于线路中，如果不在则继续搜索，如果在则退出
                            if (!m_pGjhcData.CheckItemExistInList(((UNABLETOCZ_INFO)pstruGjhcSearchInfo.pUnableToZdczList[lEndPos]).pUnabCzInfoList[sHcTimes - 1].pSearchedCzList, System.Convert.ToInt32(plXlCzGlList[m1])))
                            {
                                pstruCconceInfo.lZdczDistInfo = new GJCZHC_INFO();
                                m_pGjhcData.GetCzIndexByCzID(System.Convert.ToInt32(plXlCzGlList[m1]), out pstruCconceInfo.lZdczDistInfo.lCzIndex);
                                // Stops ridden: with lstSn 3, position 3 gives 1 and position 5
                                // gives 3.
                                pstruCconceInfo.lJgCzNum = m1 - lstSn + 1;

                                // Pushes the leg. pstruCconceInfo itself is reassigned for the
                                // next stop and line, so what is pushed is the Clone result.
                                pQxCcly.Add(pstruCconceInfo.Clone());
                                pNearCzList = new ArrayList();
                                //获取可达的换乘站点列表
                                m_pGjhcData.GetNearczIndexListByCzIndex(System.Convert.ToInt32(plXlCzGlList[m1]), out pNearCzList);

                                hasSchemeFlag = false;
                                //这里传入pstruCconceInfo主要是为了计算当前换乘站之前的换乘站情况
                                GetHcSchemes(pstruGjhcSearchInfo, pNearCzList, pendXlCzGlList, lEndPos, sHcTimes - 1, ref hasSchemeFlag, pQxCcly);

                                if (!hasSchemeFlag)
                                {
                                    // No plan came from this alighting stop, so its ID is recorded
                                    // as a dead end for this end point at sHcTimes - 1, and later
                                    // scans at this level skip it.
                                    BuildUnableHcCzList(ref pstruGjhcSearchInfo, System.Convert.ToInt32(plXlCzGlList[m1]), lEndPos, sHcTimes - 1);
                                }
                                else
                                {
                                    hasSchemeFlag1 = true;
                                }
                                // Pops the leg pushed above, so pQxCcly is back to its length on
                                // entry.
                                int i11 = pQxCcly.Count - 1;
                                pQxCcly.RemoveAt(i11);
                            }
                        }
                        j1++;
                    }
                    while (j1 < XlCnt);

                    // hasSchemeFlag1 becomes set once any nearby stop so far has led to a plan and
                    // stays set for the rest of the loop. While it is unset, the stop just tried
                    // is recorded by its stop number as a dead end at sHcTimes.
                    if (!hasSchemeFlag1)
                    {
                        BuildUnableHcCzList(ref pstruGjhcSearchInfo, m_pGjhcData.m_CzInfo[((GJCZHC_INFO)pStCzList[i]).lCzIndex].lCzNo, lEndPos, sHcTimes);
                    }
                    else
                    {
                        //如果有方案
                        sHasSchemeFlag = true;
                    }
                }
            }
        }//函数GetHcSchemes结束

        //--------------
        //--GetBestScheme 函数
        //---功能(函数流程）：从当前查询的所有方案中获取出第nSchemeNum条最佳离当前方案，将当前方案与预先存储的方案
        //                   进行比较，当方案不存在时，插入该方案，当预先存储的方案不足时，则：如果该方案小于预先存储的方案时，
        //                   则将该方案保存并将方案放到预先存储的方案列表中，该函数的作用是主要有时避免了对不存在的方案进行排
        //                   序插入到方案列表中的行为
        //---参数：pQxCcly--输入的起点到当前查询的中间的站点，pCcOnceInfoList--方案列表
        //--2007-06-21
        //|--------------
        public void GetBestScheme(GJHC_SEARCHINFO pstruGjhcSearchInfo, ArrayList pQxCcly, short nSchemeNum, ArrayList pCcOnceInfoList)
        {
            //方案数，站点数，保存方案时插入的位置
            int pCcOnceInfoList_cnt, pQxCcly_cnt, lInsertPos;
            int lAllczNum = 0;

            double lAllDist = 0;
            lInsertPos = -1;
            CCLY_INFO pstruCclyInfo;
            // Totals over the legs already ridden: the stops ridden and the walk to each boarding
            // stop.
            pQxCcly_cnt = pQxCcly.Count;
            //获取从起点到当前查询站点的站点个数及走路限制距离。
            for (int i = 0; i < pQxCcly_cnt; i++)
            {
                lAllczNum += ((CCONCE_INFO)pQxCcly[i]).lJgCzNum;
                lAllDist += ((CCONCE_INFO)pQxCcly[i]).lQsczDistInfo.dDistance;
            }

            pCcOnceInfoList_cnt = pCcOnceInfoList.Count;
            // Each candidate final leg is appended to pQxCcly so the checks below see the whole
            // plan. It is removed again afterwards, leaving pQxCcly as it came.
            for (int j = 0; j < pCcOnceInfoList_cnt; j++)
            {
                //该换乘方案中只有起点以及到当前查询站点的综合信息，
                //为获取最终方案中的站点个数将中间方案列表与起点到当前查询站点的方案列表合并
                //获合并后的方案信息获取该方案的走路距离及公交站点数之和
                pQxCcly.Add(pCcOnceInfoList[j]);
                // Example: one prefix leg of 4 stops with a 150 boarding walk, plus a candidate of
                // 6 stops with walks 80 and 200. This gives dBxDistance 430 and lJgczNum 10, a
                // score of 430 + 10 * 300 = 3430.
                pstruCclyInfo = new CCLY_INFO();
                //计算该方案的走路距离
                pstruCclyInfo.dBxDistance = lAllDist + ((CCONCE_INFO)pCcOnceInfoList[j]).lQsczDistInfo.dDistance + ((CCONCE_INFO)pCcOnceInfoList[j]).lZdczDistInfo.dDistance;
                //计算该方案的站点个数
                pstruCclyInfo.lJgczNum = lAllczNum + ((CCONCE_INFO)pCcOnceInfoList[j]).lJgCzNum;

                // Start and end positions and names come from the search info, which
                // GetHcSchemesByQsZdPos sets for the start and end point being paired.
                pstruCclyInfo.QsPos.X = pstruGjhcSearchInfo.stPos.X;
                pstruCclyInfo.QsPos.Y = pstruGjhcSearchInfo.stPos.Y;
                pstruCclyInfo.ZdPos.X = pstruGjhcSearchInfo.endPos.X;
                pstruCclyInfo.ZdPos.Y = pstruGjhcSearchInfo.endPos.Y;
                pstruCclyInfo.cQsMc = pstruGjhcSearchInfo.cstName.Clone().ToString();
                // A plan that matches a stored one is never inserted again; IsSchemeExist may
                // instead update the stored one.
                pstruCclyInfo.cZdMc = pstruGjhcSearchInfo.cendName.Clone().ToString();
                //判断该方案是否已经存在于查询到的方案列表中。
                if (!IsSchemeExist(pstruGjhcSearchInfo, pstruCclyInfo, pQxCcly))
                {
                    //插入方案
                    InsertCclyToList(pstruGjhcSearchInfo.pCcSchemeList, pstruCclyInfo, pQxCcly, nSchemeNum, lInsertPos);
                }
                //去除合并后方案的最后一个要合并的值
                pQxCcly.RemoveAt(pQxCcly.Count - 1);
            }
        }//函数GetBestSchemee结束

        //--------------
        //--IsSchemeExist 函数
        //---功能：判断将要查询到的方案是否已经存在
        //2007-06-21
        //--------------
        public bool IsSchemeExist(GJHC_SEARCHINFO pstruGjhcSearchInfo, CCLY_INFO pstruCclyInfo, ArrayList pCcOnceInfoList)
        {
            int pCcSchemeList_cnt, pCcOnceInfoList_cnt, oCcList_cnt, j, k;
            bool result = false;
            string mmIn = "";
            string mmOu = "";
            string sstIn = "";
            string endIn = "";
            string mmIn1 = "";
            string mmOu1 = "";
            double dis1 = 0;
            double dis = 0;

            pCcOnceInfoList_cnt = pCcOnceInfoList.Count;
            // An empty leg list gives no plan to compare, so the result is false.
            if (pCcOnceInfoList_cnt <= 0)
            {
                return false;
            }
            // dis is the candidate's score; walks and stop counts only decide between matching
            // plans, not whether plans match.
            dis = pstruCclyInfo.dBxDistance + (pstruCclyInfo.lJgczNum * ONECZ_EQUAL_WALKMETER);
            mmIn1 = m_pGjhcData.m_CzInfo[((CCONCE_INFO)pCcOnceInfoList[0]).lQsczDistInfo.lCzIndex].szCzName;
            // Names are compared without their last character, so two stops whose names differ
            // only there count as one. Every name must be non-empty, or Substring throws.
            sstIn = mmIn1.Substring(0, mmIn1.Length - 1);
            mmOu1 = m_pGjhcData.m_CzInfo[((CCONCE_INFO)pCcOnceInfoList[(pCcOnceInfoList_cnt - 1)]).lZdczDistInfo.lCzIndex].szCzName;
            endIn = mmOu1.Substring(0, mmOu1.Length - 1);

            pCcSchemeList_cnt = pstruGjhcSearchInfo.pCcSchemeList.Count;
            // A stored plan matches when the start name, end name and leg count agree and each leg
            // rides the same line index in the same order. The stops in between are not compared.
            for (j = 0; j < pCcSchemeList_cnt; j++)
            {
                oCcList_cnt = ((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).pHcLyList.Count;
                pCcOnceInfoList_cnt = pCcOnceInfoList.Count;
                dis1 = ((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).dBxDistance + (((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).lJgczNum * ONECZ_EQUAL_WALKMETER);
                mmIn1 = m_pGjhcData.m_CzInfo[((CCONCE_INFO)((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).pHcLyList[0]).lQsczDistInfo.lCzIndex].szCzName;
                mmIn = mmIn1.Substring(0, mmIn1.Length - 1);
                int i = ((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).pHcLyList.Count - 1;
                mmOu1 = m_pGjhcData.m_CzInfo[((CCONCE_INFO)((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).pHcLyList[i]).lZdczDistInfo.lCzIndex].szCzName;
                mmOu = mmOu1.Substring(0, mmOu1.Length - 1);

                if (sstIn.CompareTo(mmIn) == 0 && endIn.CompareTo(mmOu) == 0 && oCcList_cnt == pCcOnceInfoList_cnt)
                {
                    result = true;
                    k = 0;
                    do
                    {
                        if (((CCONCE_INFO)((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).pHcLyList[k]).lXlIndex != ((CCONCE_INFO)pCcOnceInfoList[k]).lXlIndex)
                        {
                            result = false;
                            break;
                        }

                        k++;
                    }
                    while (k < oCcList_cnt);
                    if (result)
                    {
                        // The lower-scoring version replaces the stored plan's score parts,
                        // positions and legs in place, without moving it within the list. The legs
                        // are added into the stored pHcLyList, so the caller's later RemoveAt on
                        // pQxCcly does not change it.
                        if (dis < dis1)
                        {
                            ((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).dBxDistance = pstruCclyInfo.dBxDistance;
                            ((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).lJgczNum = pstruCclyInfo.lJgczNum;
                            ((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).QsPos.X = pstruCclyInfo.QsPos.X;
                            ((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).QsPos.Y = pstruCclyInfo.QsPos.Y;
                            ((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).ZdPos.X = pstruCclyInfo.ZdPos.X;
                            ((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).ZdPos.Y = pstruCclyInfo.ZdPos.Y;
                            ((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).pHcLyList.Clear();
                            for (int g = 0; g < pCcOnceInfoList.Count; g++)
                            {
                                ((CCLY_INFO)pstruGjhcSearchInfo.pCcSchemeList[j]).pHcLyList.Add((CCONCE_INFO)pCcOnceInfoList[g]);
                            }
                        }
                        // A match returns true whether or not it replaced the stored plan, which
                        // keeps GetBestScheme from inserting it.
                        return result;
                    }
                }
            }
            // No stored plan matched.
            return result;
        }//函数IsSchemeExist结束

        //--------------
        //--InsertCclyToList 函数
        //2007-06-21
        //--------------
        public void InsertCclyToList(ArrayList pCcSchemeList, CCLY_INFO pstruCclyInfo, ArrayList pQxCcly, short nSchemeNum, int pInsertPos)
        {
            int pCcSchemeList_cnt, i, j;
            double ldDis;
            double sDis = 0;
            double eDis = 0;
            double dd = 0;
            // A plan's score is its total walk plus 300 per stop ridden, and pCcSchemeList is kept
            // ascending by it. The pInsertPos argument is overwritten, so its incoming value has
            // no effect.
            ldDis = pstruCclyInfo.dBxDistance + (pstruCclyInfo.lJgczNum) * ONECZ_EQUAL_WALKMETER;
            pInsertPos = -1;
            pCcSchemeList_cnt = pCcSchemeList.Count - 1;
            j = 0;
            if (pCcSchemeList.Count > 0)
            {
                sDis = ((CCLY_INFO)pCcSchemeList[j]).dBxDistance + ((CCLY_INFO)pCcSchemeList[j]).lJgczNum * ONECZ_EQUAL_WALKMETER;
                eDis = ((CCLY_INFO)pCcSchemeList[pCcSchemeList_cnt]).dBxDistance + ((CCLY_INFO)pCcSchemeList[pCcSchemeList_cnt]).lJgczNum * ONECZ_EQUAL_WALKMETER;
            }
            // An empty list, or a score below the first, inserts at 0; a score equal to or above
            // the last appends.
            if (pCcSchemeList.Count == 0)
            {
                pInsertPos = 0;
            }
            else if (ldDis < sDis)
            {
                pInsertPos = j;
            }
            else if (ldDis >= eDis)
            {
                pInsertPos = pCcSchemeList_cnt + 1;
            }
            else
            {
                // Binary search between j and pCcSchemeList_cnt, which serves as the upper index.
                // Example: scores [1000, 2500, 4000] and a new 3000 move j to 1 and then 2, then
                // insert at 2, giving [1000, 2500, 3000, 4000].
                while (true)
                {
                    i = (j + pCcSchemeList_cnt) / 2;
                    dd = ((CCLY_INFO)pCcSchemeList[i]).dBxDistance + (((CCLY_INFO)pCcSchemeList[i]).lJgczNum) * ONECZ_EQUAL_WALKMETER;
                    if (ldDis <= dd)
                    {
                        // An equal score inserts before the entry found.
                        if (ldDis == dd)
                        {
                            pInsertPos = i;
                            break;
                        }
                        if (j + 1 >= pCcSchemeList_cnt)
                        {
                            pInsertPos = pCcSchemeList_cnt;
                            break;
                        }
                        pCcSchemeList_cnt = i;
                    }
                    else if (j == i)
                    {
                        j++;
                    }
                    else
                    {
                        j = i;
                    }
                }
            }
            // When the new plan belongs at the end, it is added only while fewer than nSchemeNum
            // plans are stored. Its pHcLyList gets the current legs of pQxCcly, including the
            // candidate leg, and the list receives what CloneCC returns.
            if (pCcSchemeList.Count == pInsertPos && pCcSchemeList.Count < nSchemeNum)
            {
                pstruCclyInfo.pHcLyList = new ArrayList();
                int j1 = pQxCcly.Count;
                for (int i1 = 0; i1 < j1; i1++)
                {
                    pstruCclyInfo.pHcLyList.Add((CCONCE_INFO)pQxCcly[i1]);
                }

                pCcSchemeList.Add(pstruCclyInfo.CloneCC());
            }
            else if (pInsertPos < nSchemeNum)
            {
                // A position inside the cap inserts the plan; a position at or past nSchemeNum
                // drops it.
                pstruCclyInfo.pHcLyList = new ArrayList();
                int j1 = pQxCcly.Count;
                for (int i1 = 0; i1 < j1; i1++)
                {
                    pstruCclyInfo.pHcLyList.Add((CCONCE_INFO)pQxCcly[i1]);
                }
                pCcSchemeList.Insert(pInsertPos, pstruCclyInfo.CloneCC());
            }

            // At most one plan is added per call, so an overflow is one entry: the plan at index
            // nSchemeNum, which is the last, has its legs cleared and is removed.
            if (pCcSchemeList.Count > nSchemeNum)
            {
                if (((CCLY_INFO)pCcSchemeList[nSchemeNum]).pHcLyList != null)
                {
                    ((CCLY_INFO)pCcSchemeList[nSchemeNum]).pHcLyList.Clear();
                }
                int i1 = pCcSchemeList.Count - 1;
                pCcSchemeList.RemoveAt(i1);
            }
        }//函数InsterCCLYToList结束

        //--------------
        // 2007-07-09
        // 根据站点列表包含的公交站点个数升序排列线路列表
        // 参数-- pGjczhcInfoList 要换乘的公交站点列表
        //            pXlczGlIndexList 线路公交站点关联列表
        //--------------
        private void BuildXlczGlByDzHcList(ref GJHC_SEARCHINFO pstruGjhcSearchInfo, ref ArrayList pGjczhcInfoList, ref ArrayList pXlczGlIndexList)
        {
            int i, j, l1, l2;
            int pMaxInsertPos = -1;
            int lXlIndex;
            GJCZHC_INFO pstruGjczhcInfo = new GJCZHC_INFO();

            l1 = pGjczhcInfoList.Count;

            // Every line through each stop in the list is merged into pXlczGlIndexList. The result
            // has one entry per line, ascending by line index, holding the listed stops that the
            // line serves.
            for (i = 0; i < l1; i++)
            {
                pstruGjczhcInfo = (GJCZHC_INFO)pGjczhcInfoList[i];
                string[] lXlNoList = m_pGjhcData.m_CzInfo[pstruGjczhcInfo.lCzIndex].pXlIndexNoList;
                l2 = lXlNoList.Length;

                // An empty first line entry ends the build at once, keeping the lines from earlier
                // stops and skipping the cleanup below.
                if (lXlNoList[0] == "")
                {
                    return;
                }
                j = 0;
                do
                {
                    lXlIndex = System.Convert.ToInt32(lXlNoList[j]);
                    // The callee overwrites pMaxInsertPos before using it.
                    InsertXlToXlCzGlList(ref pXlczGlIndexList, pstruGjczhcInfo, lXlIndex, ref pMaxInsertPos);
                    j++;
                }
                while (j < l2);
            }

            l2 = pXlczGlIndexList.Count;
            j = l2 - 1;

            // Walks backwards so RemoveAt does not shift entries still to be checked; entries
            // without a stop list are removed.
            for (; j >= 0; j--)
            {
                if (((GJXLCZGL_INDEX)pXlczGlIndexList[j]).plCzIndexList == null)
                {
                    pXlczGlIndexList.RemoveAt(j);
                }
            }
        }

        //--------------
        // 2007-07-09
        // 将线转入线路公交站点关联列表
        // 参数-- pXlczGlIndexList 要保存线路公交站点关联的列表
        //         lXlIndex插入的公交线路下标
        //--------------
        private void InsertXlToXlCzGlList(ref ArrayList pXlczGlIndexList, GJCZHC_INFO czInfo, int lXlIndex, ref int index)
        {
            int i, j, k;
            int pMaxInsertPos = -1;
            // index returns the position where the line's entry was found or placed.
            index = -1;
            GJXLCZGL_INDEX pstXlCzGlIndexTmp;
            j = pXlczGlIndexList.Count - 1;
            i = 0;

            // An empty list inserts at 0, a line index below the first inserts at 0, and one above
            // the last appends; otherwise a binary search runs.
            if (pXlczGlIndexList.Count == 0)
            {
                index = 0;
            }
            else if (lXlIndex < ((GJXLCZGL_INDEX)pXlczGlIndexList[i]).lXlIndex)
            {
                index = i;
            }
            else if (lXlIndex > ((GJXLCZGL_INDEX)pXlczGlIndexList[j]).lXlIndex)
            {
                index = j + 1;
            }

            else
            {
                while (true)
                {
                    k = (i + j) / 2;
                    if (lXlIndex <= ((GJXLCZGL_INDEX)pXlczGlIndexList[k]).lXlIndex)
                    {
                        // An existing line gets the stop added to its own list through
                        // InsertCzDistToCzDistList and nothing new is inserted, so each line
                        // appears only once.
                        if (lXlIndex == ((GJXLCZGL_INDEX)pXlczGlIndexList[k]).lXlIndex)
                        {
                            index = k;
                            if (((GJXLCZGL_INDEX)pXlczGlIndexList[index]).plCzIndexList == null)
                            {
                                ((GJXLCZGL_INDEX)pXlczGlIndexList[index]).plCzIndexList = new ArrayList();
                            }
                            m_pGjhcData.InsertCzDistToCzDistList(((GJXLCZGL_INDEX)pXlczGlIndexList[index]).plCzIndexList, czInfo, lXlIndex, ref pMaxInsertPos);
                            return;
                        }
                        if (i + 1 >= j)
                        {
                            index = j;
                            break;
                        }
                        j = k;
                    }
                    else if (i == k)
                    {
                        i++;
                    }
                    else
                    {
                        i = k;
                    }
                }

            }
            //外循环，没有找到，则插入到i的位置前面

            pstXlCzGlIndexTmp = new GJXLCZGL_INDEX();
            // Otherwise a new entry holding this one stop is built and placed at index.
            pstXlCzGlIndexTmp.lXlIndex = lXlIndex;

            if (pstXlCzGlIndexTmp.plCzIndexList == null)
            {
                pstXlCzGlIndexTmp.plCzIndexList = new ArrayList();
            }

            m_pGjhcData.InsertCzDistToCzDistList(pstXlCzGlIndexTmp.plCzIndexList, czInfo, lXlIndex, ref pMaxInsertPos);

            if (pXlczGlIndexList.Count == index)
            {
                pXlczGlIndexList.Add(pstXlCzGlIndexTmp);
                return;
            }

            pXlczGlIndexList.Insert(index, pstXlCzGlIndexTmp);
        }

        //对数据结构进行转换
        public void ConverHcLySchemeToDescScheme(GJHC_SEARCHINFO pstruGjhcSearchInfo, ArrayList pCcSchemeList, out string pSchemeDesc, OutputType opType)
        {
            int i, pCcSchemeList_cnt;
            string pSchemeDscTmp = "";
            pSchemeDesc = "";
            CCLY_INFO pLyProject;

            // XML output is one BusRoot element with a Scheme child per plan, while the text form
            // joins plans with '$'. Both are built in the same loop, and opType picks one at the
            // end.
            String str = "<?xml version='1.0' encoding='gb2312'?><BusRoot>";
            pCcSchemeList_cnt = pCcSchemeList.Count;
            // Only the first five plans are rendered; InsertCclyToList keeps the list ascending by
            // score.
            if (pCcSchemeList_cnt > 5)
            {
                pCcSchemeList_cnt = 5;
            }

            for (i = 0; i < pCcSchemeList_cnt; i++)
            {
                pLyProject = new CCLY_INFO();
                pLyProject = (CCLY_INFO)pCcSchemeList[i];
                // pSchemeDscTmp is reused across plans, and ExplainAScheme reassigns it only for
                // plans that have legs.
                ExplainAScheme(pstruGjhcSearchInfo, pLyProject, ref pSchemeDscTmp, opType);
                if (pSchemeDscTmp != "")
                {
                    if (opType == OutputType.str)
                    {
                        // Text form: a first segment with an empty line name is a walk. When its
                        // first stop name equals the first stop name of the next segment, the walk
                        // is dropped. This relies on a second segment following the walk.
                        string[] fistTmp = pSchemeDscTmp.Split('#');
                        string fistFirstPath = fistTmp[0].Split('|')[0];
                        if (fistFirstPath == "")
                        {
                            string starts = fistTmp[0].Split('|')[1].Split(',')[0];
                            string ends = fistTmp[1].Split('|')[1].Split(',')[0];
                            if (starts.Equals(ends))
                            {
                                int idxStart = pSchemeDscTmp.IndexOf("#", 0);
                                pSchemeDscTmp = pSchemeDscTmp.Substring(idxStart + 1);//把第一段去除
                            }
                        }
                    }
                    else
                    {
                        // XML form: the same test, with the empty name detected as
                        // '<OnceXlInfo><XlName>' standing directly before '</XlName>'.
                        int idxName = pSchemeDscTmp.IndexOf("</XlName>");
                        string firstHead = pSchemeDscTmp.Substring(0, idxName);
                        if (firstHead == "<OnceXlInfo><XlName>")
                        {
                            int idxStopStart = pSchemeDscTmp.IndexOf("<XlStopInfo>");
                            int idxStopEnd = pSchemeDscTmp.IndexOf("</XlStopInfo>");
                            // 12 is the length of '<XlStopInfo>', so the substring is the
                            // element's text; its first comma-separated field is the first stop
                            // name.
                            string stopInfo = pSchemeDscTmp.Substring(idxStopStart + 12, idxStopEnd - idxStopStart - 12);
                            string starts = stopInfo.Split(',')[0];
                            // 13 is the length of '</OnceXlInfo>', so restText starts at the
                            // second segment.
                            string restText = pSchemeDscTmp.Substring(pSchemeDscTmp.IndexOf("</OnceXlInfo>") + 13);
                            idxStopStart = restText.IndexOf("<XlStopInfo>");
                            idxStopEnd = restText.IndexOf("</XlStopInfo>");
                            stopInfo = restText.Substring(idxStopStart + 12, idxStopEnd - idxStopStart - 12);
                            string ends = stopInfo.Split(',')[0];
                            if (starts.Equals(ends))
                            {
                                pSchemeDscTmp = pSchemeDscTmp.Substring(pSchemeDscTmp.IndexOf("</OnceXlInfo>") + 13);//把第一段去除
                            }
                        }
                    }
                }
                // Each plan ends with '$' in the text form and is wrapped in a Scheme element in
                // the XML form.
                pSchemeDesc = pSchemeDesc + pSchemeDscTmp + "$";
                str = str + "<Scheme>" + pSchemeDscTmp + "</Scheme>";
            }

            if (opType == OutputType.xml)
            {
                pSchemeDesc = str + "</BusRoot>";
            }
            else
            {
                // Removes the final '$'; the caller passes at least one plan, so there is always
                // one to remove.
                pSchemeDesc = pSchemeDesc.Substring(0, pSchemeDesc.Length - 1);
            }

        }

        //将方案转换为字符串
        public void ExplainAScheme(GJHC_SEARCHINFO pstruGjhcSearchInfo, CCLY_INFO pLyScheme, ref string szScheme, OutputType opType)
        {
            // A plan without legs leaves szScheme as it was passed in. Otherwise each leg yields
            // up to three segments: a walk to the boarding stop, the ride, and a walk from the
            // alighting stop to the destination. Each is written as 'name|stops@coords#' and as an
            // OnceXlInfo element.
            if (pLyScheme.pHcLyList != null)
            {
                szScheme = "";
                int pMh = pLyScheme.pHcLyList.Count;
                string szXmlOuterText = "";
                for (int i = 0; i < pMh; i++)
                {
                    string szXlName = "";//线路名称
                    string szStationsInfo = "";//站点信息
                    string szXYPoint = "";//经纬度列表
                    string stringTmp = "";//临时存储busCode

                    // A positive boarding walk adds a segment with an empty name;
                    // ConverHcLySchemeToDescScheme recognizes walk segments by that empty name.
                    if (((CCONCE_INFO)pLyScheme.pHcLyList[i]).lQsczDistInfo.dDistance > 0)
                    {
                        if (i == 0)
                        {
                            // First leg: the walk runs from the plan's start point, whose name
                            // loses its last character like the stop names, to the boarding stop.
                            stringTmp = pLyScheme.cQsMc;
                            stringTmp = stringTmp.Substring(0, stringTmp.Length - 1);
                            szStationsInfo = szStationsInfo + stringTmp + "," + pLyScheme.QsPos.X + "," + pLyScheme.QsPos.Y + ",";
                            stringTmp = "";
                            szXYPoint = szXYPoint + pLyScheme.QsPos.X + "," + pLyScheme.QsPos.Y + ",";
                            int iindex = ((CCONCE_INFO)pLyScheme.pHcLyList[i]).lQsczDistInfo.lCzIndex;
                            stringTmp = m_pGjhcData.m_CzInfo[iindex].szCzName;
                            stringTmp = stringTmp.Substring(0, stringTmp.Length - 1);
                            szStationsInfo = szStationsInfo + stringTmp + "," + m_pGjhcData.m_CzInfo[iindex].ddPos.X + "," + m_pGjhcData.m_CzInfo[iindex].ddPos.Y;
                            stringTmp = "";
                            szXYPoint = szXYPoint + m_pGjhcData.m_CzInfo[iindex].ddPos.X + "," + m_pGjhcData.m_CzInfo[iindex].ddPos.Y;
                        }
                        else
                        {
                            // Later legs: the walk runs from the previous leg's alighting stop to
                            // this leg's boarding stop.
                            int iindex = ((CCONCE_INFO)pLyScheme.pHcLyList[i - 1]).lZdczDistInfo.lCzIndex;
                            stringTmp = m_pGjhcData.m_CzInfo[iindex].szCzName;
                            stringTmp = stringTmp.Substring(0, stringTmp.Length - 1);
                            szStationsInfo = szStationsInfo + stringTmp + "," + m_pGjhcData.m_CzInfo[iindex].ddPos.X + "," + m_pGjhcData.m_CzInfo[iindex].ddPos.Y + ",";
                            stringTmp = "";
                            szXYPoint = szXYPoint + m_pGjhcData.m_CzInfo[iindex].ddPos.X + "," + m_pGjhcData.m_CzInfo[iindex].ddPos.Y + ",";

                            int jindex = ((CCONCE_INFO)pLyScheme.pHcLyList[i]).lQsczDistInfo.lCzIndex;
                            stringTmp = m_pGjhcData.m_CzInfo[jindex].szCzName;
                            stringTmp = stringTmp.Substring(0, stringTmp.Length - 1);
                            szStationsInfo = szStationsInfo + stringTmp + "," + m_pGjhcData.m_CzInfo[jindex].ddPos.X + "," + m_pGjhcData.m_CzInfo[jindex].ddPos.Y;
                            stringTmp = "";
                            szXYPoint = szXYPoint + m_pGjhcData.m_CzInfo[jindex].ddPos.X + "," + m_pGjhcData.m_CzInfo[jindex].ddPos.Y;
                        }
                        szScheme = szScheme + szXlName + "|" + szStationsInfo + "@" + szXYPoint + "#";
                        szXmlOuterText = szXmlOuterText + "<OnceXlInfo><XlName>" + szXlName + "</XlName><XlStopInfo>" + szStationsInfo + "</XlStopInfo><XlCoordinateXY>" + szXYPoint + "</XlCoordinateXY></OnceXlInfo>";
                        szStationsInfo = "";
                        szXlName = "";
                        szXYPoint = "";

                    }
                    // The ride segment is named after the line, passed through RemoveABinXlName.
                    m_pGjhcData.GetXlNameByXlIndex(((CCONCE_INFO)pLyScheme.pHcLyList[i]).lXlIndex, out szXlName);
                    szXlName = RemoveABinXlName(szXlName);
                    ArrayList aa = new ArrayList();
                    // aa gets the line's stop and shape records, and czid is the boarding stop's
                    // position in them, or 0 when the stop is absent.
                    GetCzjInfoByXlID(((CCONCE_INFO)pLyScheme.pHcLyList[i]).lXlIndex, ref aa);
                    int startstations = ((CCONCE_INFO)pLyScheme.pHcLyList[i]).lQsczDistInfo.lCzIndex;
                    int czid = 0;
                    GetIndexByCzID(m_pGjhcData.m_CzInfo[startstations].lCzNo, ref aa, ref czid);
                    int academy = ((CCONCE_INFO)pLyScheme.pHcLyList[i]).lJgCzNum;
                    int w = 0;
                    // Lists lJgCzNum + 1 stops starting at the boarding stop. Boarding at position
                    // 4 for 3 stops visits positions 4 to 7 and adds each stop's name and
                    // position.
                    for (w = czid; w <= czid + academy; w++)
                    {
                        GjczInfo pstruGjczInfoTmp = new GjczInfo();
                        int czidTemp;
                        m_pGjhcData.GetCzInfoPosByCzID(out pstruGjczInfoTmp, ((CZJXY_INFO)aa[w]).czID, out czidTemp);
                        stringTmp = pstruGjczInfoTmp.szCzName;
                        stringTmp = stringTmp.Substring(0, stringTmp.Length - 1);
                        szStationsInfo = szStationsInfo + stringTmp + "," + pstruGjczInfoTmp.ddPos.X + "," + pstruGjczInfoTmp.ddPos.Y + ",";
                        szXYPoint = szXYPoint + pstruGjczInfoTmp.ddPos.X + "," + pstruGjczInfoTmp.ddPos.Y + ",";
                        // Shape points stored with a stop are split on '|' and follow that stop in
                        // the coordinate list, except for the last stop, so the path ends at the
                        // alighting stop.
                        if (((CZJXY_INFO)aa[w]).stringX != "" && w != (czid + academy))
                        {
                            string[] tmpXs = ((CZJXY_INFO)aa[w]).stringX.Split('|');
                            string[] tmpYs = ((CZJXY_INFO)aa[w]).stringY.Split('|');
                            for (int q = 0; q < tmpXs.Length; q++)
                            {
                                szXYPoint = szXYPoint + tmpXs[q] + "," + tmpYs[q] + ",";
                            }
                        }
                    }
                    // Drops the trailing comma left by the loop.
                    szStationsInfo = szStationsInfo.Substring(0, szStationsInfo.Length - 1);
                    if (szXYPoint.Length > 0)
                    {
                        szXYPoint = szXYPoint.Substring(0, szXYPoint.Length - 1);
                    }
                    szScheme = szScheme + szXlName + "|" + szStationsInfo + "@" + szXYPoint + "#";
                    szXmlOuterText = szXmlOuterText + "<OnceXlInfo><XlName>" + szXlName + "</XlName><XlStopInfo>" + szStationsInfo + "</XlStopInfo><XlCoordinateXY>" + szXYPoint + "</XlCoordinateXY></OnceXlInfo>";
                    szStationsInfo = "";
                    szXlName = "";
                    szXYPoint = "";
                    // A positive alighting walk adds a segment to the plan's end point. szXlName
                    // was cleared above, so this segment also has an empty name.
                    if (((CCONCE_INFO)pLyScheme.pHcLyList[i]).lZdczDistInfo.dDistance > 0)
                    {
                        int iindex = ((CCONCE_INFO)pLyScheme.pHcLyList[i]).lZdczDistInfo.lCzIndex;
                        stringTmp = m_pGjhcData.m_CzInfo[iindex].szCzName;
                        stringTmp = stringTmp.Substring(0, stringTmp.Length - 1);
                        szStationsInfo = szStationsInfo + stringTmp + "," + m_pGjhcData.m_CzInfo[iindex].ddPos.X + "," + m_pGjhcData.m_CzInfo[iindex].ddPos.Y + ",";
                        stringTmp = "";
                        szXYPoint = szXYPoint + m_pGjhcData.m_CzInfo[iindex].ddPos.X + "," + m_pGjhcData.m_CzInfo[iindex].ddPos.Y + ",";
                        stringTmp = pLyScheme.cZdMc;
                        stringTmp = stringTmp.Substring(0, stringTmp.Length - 1);
                        szStationsInfo = szStationsInfo + stringTmp + "," + pLyScheme.ZdPos.X + "," + pLyScheme.ZdPos.Y;
                        stringTmp = "";
                        szXYPoint = szXYPoint + pLyScheme.ZdPos.X + "," + pLyScheme.ZdPos.Y;
                        szScheme = szScheme + szXlName + "|" + szStationsInfo + "@" + szXYPoint + "#";
                        szXmlOuterText = szXmlOuterText + "<OnceXlInfo><XlName>" + szXlName + "</XlName><XlStopInfo>" + szStationsInfo + "</XlStopInfo><XlCoordinateXY>" + szXYPoint + "</XlCoordinateXY></OnceXlInfo>";
                        szStationsInfo = "";
                        szXlName = "";
                        szXYPoint = "";


                    }

                }
                // For XML output the text result is replaced by the OnceXlInfo elements.
                if (opType == OutputType.xml)
                {
                    szScheme = szXmlOuterText;
                }
            }

        }
        /// <summary>
        /// 获取公交线路上的线划信息。
        /// </summary>
        public void GetCzjInfoByXlID(int xlID, ref ArrayList pCzjInfoList)
        {
            int lastL, first;
            int i, m;
            first = 0;
            lastL = m_pGjhcData.m_XlCzjXYList.Length - 1;
            // Binary search over m_XlCzjXYList, which must be ascending by lxlID. An empty array,
            // or an id outside the first and last ids, leaves pCzjInfoList unchanged.
            if (m_pGjhcData.m_XlCzjXYList.Length > 0 && xlID >= m_pGjhcData.m_XlCzjXYList[0].lxlID && xlID <= m_pGjhcData.m_XlCzjXYList[lastL].lxlID)
            {
                // lastL always points at an entry not below xlID, and first only moves past
                // entries below it, so the range never empties. When first meets lastL, the entry
                // there either matches, and its stop and shape records are appended, or the loop
                // ends with no match.
                while (true)
                {
                    i = (first + lastL) / 2;
                    m = m_pGjhcData.m_XlCzjXYList[i].lxlID;
                    if (xlID <= m)
                    {
                        if (xlID == m)
                        {
                            for (int j = 0; j < m_pGjhcData.m_XlCzjXYList[i].pCzjXY.Count; j++)
                                pCzjInfoList.Add((CZJXY_INFO)m_pGjhcData.m_XlCzjXYList[i].pCzjXY[j]);
                            break;
                        }
                        if (lastL == i)
                        {
                            break;
                        }
                        lastL = i;
                    }
                    else
                    {
                        first = i + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan that keeps the last position whose czID matches; with no match, index stays
        /// 0. For czIDs [7, 3, 9, 3] and czID 3 the result is 3.
        /// </summary>
        public void GetIndexByCzID(int czID, ref ArrayList pCzjInfoList, ref int index)
        {
            int count = pCzjInfoList.Count;
            index = 0;
            for (int m = 0; m < count; m++)
            {
                if (czID == ((CZJXY_INFO)pCzjInfoList[m]).czID)
                    index = m;
            }
        }
        /// <summary>
        /// 删除末尾为A和B的线路名称
        /// </summary>
        public string RemoveABinXlName(string xlName)
        {
            string newXlName = "";
            // Only the text before the first ')' is used. Each '-' part that ends in A to Z loses
            // that letter, and the other parts are kept as they are, so "12A-12B)" becomes
            // "12-12)". Every part must be non-empty, or Substring throws.
            string[] xlNameTmp = xlName.Split(')')[0].Split('-');
            for (int m = 0; m < xlNameTmp.Length; m++)
            {
                if (!(xlNameTmp[m].Substring(xlNameTmp[m].Length - 1).CompareTo("A") < 0 || xlNameTmp[m].Substring(xlNameTmp[m].Length - 1).CompareTo("Z") > 0))
                {
                    xlNameTmp[m] = xlNameTmp[m].Substring(0, xlNameTmp[m].Length - 1);
                }
                newXlName = newXlName + xlNameTmp[m] + "-";
            }
            // A closing ')' is always appended, even when the input had none: '5A' becomes '5)'.
            newXlName = newXlName.Substring(0, newXlName.Length - 1);
            newXlName = newXlName + ")";
            return newXlName;
        }

        /// <summary>
        /// Turns an ordered list of GJHC_INFO points into segments of the form 'line|name,x,y,...'
        /// closed by '@', the xystr text and '%#'. A point whose lXlIndex is -1 or 0 is treated as
        /// having no line. A point followed by one with the same stop index is skipped. An empty
        /// list gives an empty pHcOnceInfo.
        /// </summary>
        public void GetCcOnceDescInfo(ArrayList pHcOnceInfoList, ref string pHcOnceInfo)
        {
            int i = 0;
            int j = 0;
            int k, lSrcCzID, lDestCzID, n;

            GJHC_INFO pstruGjhcInfoSrc;
            GJHC_INFO pstruGjhcInfoDest;
            ArrayList pstGsCorList = new ArrayList();//一个线路中转的站点坐标的位置列表
            PointF curPoint, prePoint;
            string xlDesc = "";
            string xystr = "";
            int lXlIndexPre = -1;
            bool sFlag = true;
            string procString = "";
            string stString = "";
            string curString = "";
            string preString = "";
            j = pHcOnceInfoList.Count;
            pHcOnceInfo = "";
            if (j <= 0)
            {
                return;
            }

            i = 0;
            while (i < j - 1)
            {
                pstruGjhcInfoSrc = (GJHC_INFO)pHcOnceInfoList[i];
                pstruGjhcInfoDest = (GJHC_INFO)pHcOnceInfoList[i + 1];
                if (pstruGjhcInfoSrc.lCzIndex != pstruGjhcInfoDest.lCzIndex)
                {
                    curPoint = pstruGjhcInfoSrc.ddPos;
                    curString = pstruGjhcInfoSrc.szName;
                    // Points flagged with iGjczFlag 1 lose their last character, the same trimming
                    // applied to stop names elsewhere in this class.
                    if (pstruGjhcInfoSrc.iGjczFlag == 1)
                    {
                        curString = curString.Substring(0, curString.Length - 1);
                    }
                    prePoint = pstruGjhcInfoDest.ddPos;

                    // procString gets the line name, with service hours appended as
                    // '(szKbsj-szSbsj)' only when both are non-empty. For a point without a line,
                    // it keeps the previous point's value.
                    if (pstruGjhcInfoSrc.lXlIndex != -1 && pstruGjhcInfoSrc.lXlIndex != 0)
                    {
                        GJXLCZ_INFO pstXlInfo = new GJXLCZ_INFO();
                        m_pGjhcData.GetXlInfoPosByXlID(pstruGjhcInfoSrc.lXlIndex, out k, out pstXlInfo);
                        procString = pstXlInfo.szXlName;
                        if (pstXlInfo.szKbsj.Length > 0 && pstXlInfo.szSbsj.Length > 0)
                        {
                            procString = procString + "(" + pstXlInfo.szKbsj + "-" + pstXlInfo.szSbsj + ")";
                        }
                    }
                    lXlIndexPre = pstruGjhcInfoSrc.lXlIndex;
                    stString = "";
                    if (lXlIndexPre != -1 && lXlIndexPre != 0)
                    {
                        m_pGjhcData.GetXlNameByXlIndex(pstruGjhcInfoSrc.lXlIndex, out stString);
                    }

                    // The first point opens the first segment with its line text and its own name
                    // and position.
                    if (i == 0)
                    {
                        xlDesc = procString + "|" + curString + "," + curPoint.X + "," + curPoint.Y;
                    }
                    else if (i > 0 && i < j)
                    {
                        // The line changed since the previous point. A point with lXlIndex -1
                        // closes the current segment inside xlDesc and continues with one that has
                        // no line name. Any other line closes the segment with this point as its
                        // last stop, flushes it to pHcOnceInfo and opens a new one at this same
                        // point, so a transfer stop appears in both segments.
                        if (lXlIndexPre != ((GJHC_INFO)pHcOnceInfoList[i - 1]).lXlIndex)
                        {
                            if (lXlIndexPre == -1)
                            {
                                xlDesc = xlDesc + "@" + xystr + "%#";
                                xystr = "";
                                xlDesc = xlDesc + "|" + curString + "," + curPoint.X + "," + curPoint.Y;
                            }
                            else
                            {

                                preString = "," + curString + "," + curPoint.X + "," + curPoint.Y;
                                xlDesc = xlDesc + preString + "@" + xystr + "%#";
                                pHcOnceInfo = pHcOnceInfo + xlDesc;
                                xlDesc = "";
                                xystr = "";
                                sFlag = true;
                                xlDesc = procString + "|" + curString + "," + curPoint.X + "," + curPoint.Y;
                            }
                        }
                        else if (((GJHC_INFO)pHcOnceInfoList[i + 1]).lXlIndex != -1 && ((GJHC_INFO)pHcOnceInfoList[i + 1]).lXlIndex != 0)
                        {
                            // Same line as the previous point: the two remaining branches together
                            // cover every value of the next point's line, and both append this
                            // point as a stop and clear sFlag.
                            preString = "," + curString + "," + curPoint.X + "," + curPoint.Y;
                            xlDesc = xlDesc + preString;
                            sFlag = false;
                        }
                        else if (((GJHC_INFO)pHcOnceInfoList[i + 1]).lXlIndex <= 0 && i < j - 1)
                        {
                            preString = "," + curString + "," + curPoint.X + "," + curPoint.Y;
                            xlDesc = xlDesc + preString;
                            sFlag = false;
                        }
                    }
                    // pstGsCorList holds the coordinates of the current hop. A hop touching a
                    // point with line -1 restarts it at the current point. Otherwise GetCorOfCzId
                    // is asked first, and when it returns false, the positions of both stops,
                    // looked up by stop number, are added.
                    if (pstruGjhcInfoSrc.lXlIndex == -1 || ((GJHC_INFO)pHcOnceInfoList[i + 1]).lXlIndex == -1)
                    {
                        pstGsCorList.Clear();
                        pstGsCorList.Add(curPoint);
                    }
                    else
                    {
                        lSrcCzID = m_pGjhcData.m_CzInfo[pstruGjhcInfoSrc.lCzIndex].lCzNo;
                        lDestCzID = m_pGjhcData.m_CzInfo[pstruGjhcInfoDest.lCzIndex].lCzNo;
                        bool flag = GetCorOfCzId(lSrcCzID, lDestCzID, pstGsCorList);
                        if (!flag)
                        {
                            m_pGjhcData.GetCzPosByIDMem(lSrcCzID, out prePoint);
                            pstGsCorList.Add(prePoint);
                            m_pGjhcData.GetCzPosByIDMem(lDestCzID, out prePoint);
                            pstGsCorList.Add(prePoint);
                        }
                    }
                    // After a same-line append, the first stored coordinate is dropped.
                    if (!sFlag)
                    {
                        if (pstGsCorList.Count > 0)
                        {
                            pstGsCorList.RemoveAt(0);
                        }

                    }
                    n = pstGsCorList.Count;
                }
                i++;
            }
            // The last point closes the output. With fewer than two points, or with a last point
            // that has a line, it is appended as the final stop and the segment is flushed.
            pstruGjhcInfoDest = (GJHC_INFO)pHcOnceInfoList[j - 1];
            stString = pstruGjhcInfoDest.szName;
            if (pstruGjhcInfoDest.iGjczFlag == 1)
            {
                stString = stString.Substring(0, stString.Length - 1);
            }
            if (j < 2 || pstruGjhcInfoDest.lXlIndex != -1)
            {
                preString = "," + stString + "," + pstruGjhcInfoDest.ddPos.X + "," + pstruGjhcInfoDest.ddPos.Y;
                xlDesc = xlDesc + preString + "@" + xystr + "%#";
                pHcOnceInfo = pHcOnceInfo + xlDesc;
            }
            else if (pstruGjhcInfoDest.lXlIndex <= 0)
            {
                // The last point has line -1. The open segment is flushed, and a separate unnamed
                // segment is written from the second-to-last point to the last, with the
                // second-to-last name always losing its last character.
                xlDesc = xlDesc + "@" + xystr + "%#";
                pHcOnceInfo = pHcOnceInfo + xlDesc;
                xlDesc = "";
                xystr = "";
                pstruGjhcInfoSrc = (GJHC_INFO)pHcOnceInfoList[j - 2];
                curString = pstruGjhcInfoSrc.szName;
                curString = curString.Substring(0, curString.Length - 1);
                xlDesc = "|" + curString + "," + pstruGjhcInfoSrc.ddPos.X + "," + pstruGjhcInfoSrc.ddPos.Y;
                preString = "," + stString + "," + pstruGjhcInfoDest.ddPos.X + "," + pstruGjhcInfoDest.ddPos.Y;
                xlDesc = xlDesc + preString + "@";
                pstGsCorList.Clear();
                pstGsCorList.Add(pstruGjhcInfoSrc.ddPos);
                pstGsCorList.Add(pstruGjhcInfoDest.ddPos);
                n = pstGsCorList.Count;
                xlDesc = xlDesc + xystr + "%#";
                pHcOnceInfo = pHcOnceInfo + xlDesc;

            }
        }


        /// <summary>
        /// Forwards the line id to the cache's GetGjxlGlCzList; nothing is returned here.
        /// </summary>
        public void GetGjxlInfo(int XlId)
        {
            m_pGjhcData.GetGjxlGlCzList(XlId);
        }

        //--------------
        //--GetCzListByXlIndex 函数
        //---功能：获取指定线路indexXl对应的公交站点，这些公交站点的编号大于lstCzIndex，且小于lendCzIndex
        //2006-07-04.
        //--------------
        public void GetCzListByXlIndex(int lXlIndex, int lstCzIndex, int lendCzIndex, ref ArrayList plHcInfoList)
        {
            int pcCzNo, pcczCnt, lstSn, lendSn, d1, cnt;
            int lCzIndex = -1;
            GJXLCZ_INFO pstXlInfo;
            //找到起点该路线上对应的起点站交站点编号
            m_pGjhcData.GetXlInfoPosByXlID(lXlIndex, out cnt, out pstXlInfo);

            // Both ends are given as positions in m_CzInfo, converted to stop numbers and then to
            // sequence numbers on the line.
            pcCzNo = m_pGjhcData.m_CzInfo[lstCzIndex].lCzNo;
            int lendCzNo = m_pGjhcData.m_CzInfo[lendCzIndex].lCzNo;

            if (pstXlInfo.pCzIndexNoList != null)
            {
                //获取该线路上头尾两个站点的下标
                lstSn = m_pGjhcData.GetSnOfXlMem(pstXlInfo.lXlNo, pcCzNo);
                lendSn = m_pGjhcData.GetSnOfXlMem(pstXlInfo.lXlNo, lendCzNo);
                //对线路上站点的编号列表进行循环。
                pcczCnt = pstXlInfo.pCzIndexNoList.Length;
                // Positions lstSn - 1 through lendSn - 1 of the line's stop list are appended, so
                // sequence numbers 2 and 5 give four entries, positions 1 to 4. lstSn must be at
                // least 1.
                for (d1 = lstSn - 1; d1 < lendSn; d1++)
                {
                    GjczInfo czInfo;
                    //获取公交站码
                    lCzIndex = System.Convert.ToInt32(pstXlInfo.pCzIndexNoList[d1]);
                    //获取公交站点的编号

                    m_pGjhcData.GetCzInfoPosByCzID(out czInfo, lCzIndex, out cnt);
                    GJHC_INFO pstHcInfo = new GJHC_INFO();
                    // Each entry is marked iGjczFlag 1, which makes GetCcOnceDescInfo trim its
                    // name, and takes the third output of GetCzInfoPosByCzID as its lCzIndex.
                    pstHcInfo.iGjczFlag = 1;
                    pstHcInfo.ddPos.X = czInfo.ddPos.X;
                    pstHcInfo.ddPos.Y = czInfo.ddPos.Y;
                    pstHcInfo.lCzIndex = cnt;
                    pstHcInfo.lXlIndex = lXlIndex;
                    pstHcInfo.szName = czInfo.szCzName;
                    plHcInfoList.Add(pstHcInfo);
                }
            }
        }

        /// <summary>
        /// Looks up every stop matching stopName through GetGgczGlCzList and keeps its position,
        /// name and index; GetDotNearCzListByindex later takes that index. No match gives an empty
        /// array, which ends GetGjhcScheme early.
        /// </summary>
        private void GetGjzdList(string stopName, out NAMEPOS_INFO[] stopsInfo)
        {
            GjczInfo[] czInfos = m_pGjhcData.GetGgczGlCzList(stopName);
            stopsInfo = new NAMEPOS_INFO[czInfos.Length];
            for (int m = 0; m < czInfos.Length; m++)
            {
                stopsInfo[m] = new NAMEPOS_INFO();
                stopsInfo[m].ddPos = czInfos[m].ddPos;
                stopsInfo[m].szName = czInfos[m].szCzName;
                stopsInfo[m].index = czInfos[m].index;
            }
        }





        //--------------
        //--InsertCcOnceInfoToList 函数
        //---功能：插入到方案列表中
        //2007-06-21
        //--------------

        public void InsertCcOnceInfoToList(ArrayList pCcOnceInfoList, CCONCE_INFO pstruCconce, int pInsertPos)
        {
            int pCcOnceInfoList_cnt, pCcOnceInfoList_cntMax, i;
            double lDis, lDisTmp;
            double lDiFir = 0;
            double lDiThd = 0;
            // A leg's score is the walk to board, plus the walk after alighting, plus 300 per
            // stop; walks of 100 and 50 over 4 stops give 1350. The list is kept ascending by this
            // score, and the incoming pInsertPos is overwritten.
            lDis = pstruCconce.lQsczDistInfo.dDistance + pstruCconce.lZdczDistInfo.dDistance + (pstruCconce.lJgCzNum) * ONECZ_EQUAL_WALKMETER;
            pInsertPos = -1;
            pCcOnceInfoList_cntMax = pCcOnceInfoList.Count - 1;
            i = 0;
            if (pCcOnceInfoList.Count > 0)
            {
                lDiFir = ((CCONCE_INFO)pCcOnceInfoList[i]).lQsczDistInfo.dDistance + ((CCONCE_INFO)pCcOnceInfoList[i]).lZdczDistInfo.dDistance + ((CCONCE_INFO)pCcOnceInfoList[i]).lJgCzNum * ONECZ_EQUAL_WALKMETER;
                lDiThd = ((CCONCE_INFO)pCcOnceInfoList[pCcOnceInfoList_cntMax]).lQsczDistInfo.dDistance + ((CCONCE_INFO)pCcOnceInfoList[pCcOnceInfoList_cntMax]).lZdczDistInfo.dDistance + ((CCONCE_INFO)pCcOnceInfoList[pCcOnceInfoList_cntMax]).lJgCzNum * ONECZ_EQUAL_WALKMETER;
            }

            // An empty list, or a score below the first, inserts at 0. A score strictly above the
            // last appends, and a score equal to the last goes through the search below.
            if (pCcOnceInfoList.Count == 0)
            {
                pInsertPos = 0;
            }
            else if (lDis < lDiFir)
            {
                pInsertPos = i;
            }
            else if (lDis > lDiThd)
            {
                pInsertPos = pCcOnceInfoList_cntMax + 1;
            }
            else
            {
                // Binary search between i and pCcOnceInfoList_cntMax. With scores [900, 1350,
                // 2000], a new 1350 lands on the middle entry at once. A new 1500 moves i to 1 and
                // then 2 and inserts at 2, before 2000.
                while (true)
                {
                    pCcOnceInfoList_cnt = (i + pCcOnceInfoList_cntMax) / 2;
                    double b = ((CCONCE_INFO)pCcOnceInfoList[pCcOnceInfoList_cnt]).lQsczDistInfo.dDistance + ((CCONCE_INFO)pCcOnceInfoList[pCcOnceInfoList_cnt]).lZdczDistInfo.dDistance + ((CCONCE_INFO)pCcOnceInfoList[pCcOnceInfoList_cnt]).lJgCzNum * ONECZ_EQUAL_WALKMETER;
                    lDisTmp = b;
                    if (lDis <= lDisTmp)
                    {
                        if (lDis == lDisTmp)
                        {
                            // On an equal score, a leg with the same boarding stop, alighting stop
                            // and line as the entry found is dropped without inserting.
                            pInsertPos = pCcOnceInfoList_cnt;
                            if (((CCONCE_INFO)pCcOnceInfoList[pCcOnceInfoList_cnt]).lQsczDistInfo.lCzIndex == pstruCconce.lQsczDistInfo.lCzIndex &&
                            ((CCONCE_INFO)pCcOnceInfoList[pCcOnceInfoList_cnt]).lZdczDistInfo.lCzIndex == pstruCconce.lZdczDistInfo.lCzIndex &&
                            ((CCONCE_INFO)pCcOnceInfoList[pCcOnceInfoList_cnt]).lXlIndex == pstruCconce.lXlIndex)
                            {
                                return;
                            }
                            break;
                        }
                        if (i + 1 >= pCcOnceInfoList_cntMax)
                        {
                            pInsertPos = pCcOnceInfoList_cntMax;
                            break;
                        }
                        pCcOnceInfoList_cntMax = pCcOnceInfoList_cnt;
                    }
                    else if (i == pCcOnceInfoList_cnt)
                    {
                        i++;
                    }
                    else
                    {
                        i = pCcOnceInfoList_cnt;
                    }
                }
            }
            // Appends only when there is room; otherwise inserts when the position is inside the
            // cap. If the list then grew past MAX_SCHENE_NUM, the last entry is dropped, so a full
            // list of five takes a better leg and loses its worst.
            if (pCcOnceInfoList.Count == pInsertPos && pCcOnceInfoList.Count < MAX_SCHENE_NUM)
            {
                pCcOnceInfoList.Add(pstruCconce);
            }
            else if (pInsertPos < MAX_SCHENE_NUM)
            {
                pCcOnceInfoList.Insert(pInsertPos, pstruCconce);
            }

            if (pCcOnceInfoList.Count > MAX_SCHENE_NUM)
            {
                pInsertPos = pCcOnceInfoList.Count - 1;
                pCcOnceInfoList.RemoveAt(pInsertPos);
            }
        }//函数InsertCcOnceInfoToList结束



        //-----------------------------------------
        //--函数IntiUnableToZdczList
        //---功能：存储不可达的终到站点的信息
        //2007-06-21
        //------------------------------------------
        private void IntiUnableToZdczList(ArrayList pUnableToZdczList, NAMEPOS_INFO[] pEndNamePosInfoList)
        {
            UNABLETOCZ_INFO pTUnableToCzInfo;
            SEARCHEDCZ_INFO pTsearchedCz;
            int j, pEndNamePosInfoCnt;

            // One UNABLETOCZ_INFO is made per end point, in the same order as pEndNamePosInfoList,
            // so the j used as lEndPos in GetHcSchemesByQsZdPos finds its own slots.
            pEndNamePosInfoCnt = pEndNamePosInfoList.Length;

            for (j = 0; j < pEndNamePosInfoCnt; j++)
            {
                pTUnableToCzInfo = new UNABLETOCZ_INFO();
                pTUnableToCzInfo.lEndPos = j;
                pTUnableToCzInfo.pUnabCzInfoList = new SEARCHEDCZ_INFO[3];
                int i;
                // Fills all three slots, one per transfer count from 0 to MAX_HC_TIMES, each with
                // an empty stop list.
                for (i = 0; i <= MAX_HC_TIMES; i++)
                {
                    pTsearchedCz = new SEARCHEDCZ_INFO();
                    pTsearchedCz.sHcTimes = i;
                    pTsearchedCz.pSearchedCzList = new ArrayList();
                    pTUnableToCzInfo.pUnabCzInfoList[i] = pTsearchedCz;
                }
                pUnableToZdczList.Add(pTUnableToCzInfo);
            }
        }//函数IntiUnableToZdczList结束


        //--------------
        //--函数BuildUnableHcCzList
        //---功能：创建不可换乘的站点的信息
        //2007-06-21
        //--------------
        public void BuildUnableHcCzList(ref GJHC_SEARCHINFO pstruGjhcSearchInfo, int lstCzIndex, int lEndPos, int sHcTimes)
        {
            int lPosIndex = -1;
            // Negative values are ignored. Otherwise the stop number goes into the list for this
            // end point and transfer count through InsertItemToList, and GetHcSchemes checks that
            // list with CheckItemExistInList before riding to a stop.
            if (lstCzIndex < 0)
            {
                return;
            }

            m_pGjhcData.InsertItemToList(ref ((UNABLETOCZ_INFO)pstruGjhcSearchInfo.pUnableToZdczList[lEndPos]).pUnabCzInfoList[sHcTimes].pSearchedCzList, lstCzIndex, lPosIndex);
        }//函数BuildUnableHcCzList结束






        //--------------
        //--函数GetCorOfCzId
        //2006-07-04.
        //--------------
        private bool GetCorOfCzId(int lStCzNo, int lEndCzNo, ArrayList pddCorList)
        {
            // Returns false without touching pddCorList, so GetCcOnceDescInfo adds both stops'
            // positions itself.
            return false;
        }//函数GetCorOfCzId结束


        private void IsValidTimeGjxl()
        {
        }

    }

}
