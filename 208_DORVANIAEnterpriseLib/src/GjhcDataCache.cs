/*
 * Loads stops, lines and per-line coordinate strings from SQL Server once and answers lookups from
 * memory. Init must run before any lookup. The stop array, sorted by IDS, is built first, because
 * the name table and the neighbour lists both iterate over it; the line array, sorted by IDL,
 * follows. Lookups by stop ID or line ID are binary searches that depend on those ORDER BY
 * clauses, and positions in these arrays are what the other records call an index. Sorted
 * ArrayLists are kept in order by binary-search insertion, which skips a value already present.
 */
using System;
using System.Collections.Generic;
using MapgisWS.DorvaNiaDllMethod;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Drawing;


namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 根据"内存只一次加载库数据并缓存"的原则，保存运行时的公交数据
    /// </summary>
    internal class GjhcDataCache//运行时操作内存中的公交数据也就是是缓存
    {
        /// <summary>
        /// Stops in ascending lCzNo order; each record's index field equals its position here.
        /// </summary>
        public GjczInfo[] m_CzInfo;                   //20070622移植逻辑判断所需
        /// <summary>
        /// Lines in ascending lXlNo order; each record's lXlIndex equals its position here.
        /// </summary>
        public GJXLCZ_INFO[] m_XlczInfoList;//放线路信息的集合
        /// <summary>
        /// Maps a stop name minus its final character to a comma-joined string of m_CzInfo
        /// positions.
        /// </summary>
        public Hashtable m_GgczMcInfoList;//放公共车站名称信息的集合
        /// <summary>
        /// One entry per distinct Line_ID in LineStops, in ascending ID order.
        /// </summary>
        public XLCZJ_INFO[] m_XlCzjXYList; //放线路车站间XY数据点的集合

        /// <summary>
        /// 构造函数
        /// </summary>
        public GjhcDataCache()
        {
            //Do nothing
        }
        /// <summary>
        /// 加载本地数据并构建信息
        /// </summary>
        /// <param name="strConnection">数据库连接字符串</param>
        public void Init(string strConnection)
        {
            // Must come first: BuildGgczmcGlczList and BuildAllCzNearCzList both iterate m_CzInfo.
            BuildGjCzInfoList(strConnection);//创建公交车站信息集合
            BuildGjXlInfoList(strConnection);//创建公交线路信息集合
            BuildGgczmcGlczList();//创建公共车站名称信息集合
            BuildAllCzNearCzList();//创建车站周边邻近车站信息
            // Reads LineStops on its own connection and does not depend on the arrays built above.
            BuildCzjInfoList(strConnection);//创建车站间XY数据点集合
        }
        /// <summary>
        /// 辅助初始化工作。通过人工方式确定车站，使用Sql语句从数据库中选取
        /// 必须的数据，主要是经站名车站类型。
        /// </summary>
        /// <param name="strConnection">数据库连接字符串</param>
        public void BuildGjCzInfoList(string strConnection)
        {
            string myConnString = strConnection;
            string mySql = "SELECT count(*) FROM Stop";
            SqlConnection myConn = new SqlConnection(myConnString);
            SqlCommand myComm = new SqlCommand(mySql, myConn);
            try
            {
                myConn.Open();
                // The count sizes the array before any rows are read; each row then fills the next
                // slot in turn.
                int iCount = Convert.ToInt32(myComm.ExecuteScalar());
                m_CzInfo = new GjczInfo[iCount];
                int i = 0;
                // ORDER BY IDS is what lets GetCzIndexByCzID and GetCzInfoPosByCzID binary-search
                // on lCzNo.
                myComm.CommandText = "SELECT IDS,StopName,X,Y,PassLines FROM Stop order by IDS";
                SqlDataReader myReader = myComm.ExecuteReader();
                while (myReader.Read())
                {
                    m_CzInfo[i] = new GjczInfo();
                    m_CzInfo[i].index = i;
                    // The ID passes through ToString and then Convert.ToInt32, so a NULL or
                    // non-numeric ID throws FormatException, which the SqlException handler below
                    // does not catch.
                    m_CzInfo[i].lCzNo = Convert.ToInt32(myReader.GetValue(0).ToString());
                    m_CzInfo[i].szCzName = myReader.GetValue(1).ToString();
                    // A NULL coordinate becomes 0, which places that stop at the origin for the
                    // neighbour distance checks.
                    float x = myReader.GetValue(2) != DBNull.Value ? float.Parse(myReader.GetValue(2).ToString()) : 0;
                    float y = myReader.GetValue(3) != DBNull.Value ? float.Parse(myReader.GetValue(3).ToString()) : 0;
                    m_CzInfo[i].ddPos = new PointF(x, y);

                    if (myReader.GetValue(4) != null)
                        m_CzInfo[i].pXlIndexNoList = myReader.GetValue(4).ToString().Split(new char[] { ',' });
                    // Created empty here and filled later by BuildAllCzNearCzList.
                    m_CzInfo[i].pNearCzInfoList = new ArrayList();
                    i++;
                }
                myReader.Close();
            }
            catch (SqlException e1)
            {
                // Only the message survives, so callers see System.Exception rather than
                // SqlException.
                throw new System.Exception(e1.Message);
            }
            finally
            {
                myConn.Dispose();
                myComm.Dispose();
            }

        }

        /// <summary>
        /// Loads Line rows the same way stops are loaded, ordered by IDL so that GetXlInfoPosByXlID
        /// can binary-search. StartTime and EndTime are kept as text.
        /// </summary>
        public void BuildGjXlInfoList(string strConnection)
        {
            string myConnString = strConnection;
            string mySql = "SELECT count(*) FROM Line";
            SqlConnection myConn = new SqlConnection(myConnString);
            SqlCommand myComm = new SqlCommand(mySql, myConn);
            try
            {
                myConn.Open();
                int iCount = Convert.ToInt32(myComm.ExecuteScalar());
                m_XlczInfoList = new GJXLCZ_INFO[iCount];
                int i = 0;
                myComm.CommandText = "SELECT IDL, LineName,StartTime,EndTime,StopIndex FROM Line order by IDL";
                SqlDataReader myReader = myComm.ExecuteReader();
                while (myReader.Read())
                {
                    int iCzNum = m_CzInfo.Length;

                    m_XlczInfoList[i] = new GJXLCZ_INFO();
                    m_XlczInfoList[i].lXlNo = Convert.ToInt32(myReader.GetValue(0).ToString());
                    // Records the array position, which is what other code here means by a line
                    // index.
                    m_XlczInfoList[i].lXlIndex = i;
                    m_XlczInfoList[i].szXlName = myReader.GetValue(1).ToString();
                    m_XlczInfoList[i].szKbsj = myReader.GetValue(2).ToString();
                    m_XlczInfoList[i].szSbsj = myReader.GetValue(3).ToString();
                    // A NULL StopIndex becomes an empty string, which splits into one empty entry.
                    // GetSnOfXlMem skips that entry rather than converting it, so the lookup
                    // returns 0.
                    m_XlczInfoList[i].pCzIndexNoList = myReader.GetValue(4).ToString().Split(new char[] { ',' });
                    i++;
                }
                myReader.Close();
            }
            catch (SqlException e1)
            {
                throw new System.Exception(e1.Message);
            }
            finally
            {
                myConn.Dispose();
                myComm.Dispose();
            }
        }

        /// <summary>
        /// 给XlczInfoList[]的每一成员的pCzIndexNoList属性赋值
        /// </summary>
        /// <param name="strConnection">数据库连接字符串</param>
        public void BuildGjxlCzGl(string strConnection)
        {
        }

        /// <summary>
        /// 将公共站点名称装入Hash表
        /// </summary>
        public void BuildGgczmcGlczList()
        {
            // Builds the key-to-positions table from m_CzInfo, so it relies on BuildGjCzInfoList
            // having run first.
            int iCzNum = m_CzInfo.Length;
            m_GgczMcInfoList = new Hashtable();
            for (int i = 0; i < iCzNum; i++)
            {
                // Drops the last character of every name, so names that differ only there share
                // one key. An empty name makes Remove throw ArgumentOutOfRangeException.
                string czKey = m_CzInfo[i].szCzName.Remove(m_CzInfo[i].szCzName.Length - 1, 1);//去除站别
                if
                (!m_GgczMcInfoList.ContainsKey(czKey))
                {
                    m_GgczMcInfoList.Add(czKey, i.ToString());
                }
                else
                {
                    // Positions are appended in ascending order. Example: stops at positions 3 and
                    // 7 whose names differ only in the last character end up under one key with
                    // the value "3,7".
                    m_GgczMcInfoList[czKey] = m_GgczMcInfoList[czKey] + "," + i.ToString();
                }
            }
        }

        /// <summary>
        /// 建造车站临近车站信息
        /// </summary>
        public void BuildAllCzNearCzList()
        {
            // Every stop is measured against every stop, itself included, so the work grows with
            // the square of the stop count.
            for (int i = 0; i < m_CzInfo.Length; i++)
            {
                GetDotNearCzhcList(m_CzInfo[i].ddPos, ref m_CzInfo[i].pNearCzInfoList);
            }
        }

        /// <summary>
        /// 将站点类型的站插入公共车站名称单个车站列表中。首先按照名称的升序排序
        /// 再按照类别排序
        /// </summary>
        /// <param name="pGgczMcInfoList">输入时是公共车站名称的单个车站列表,输出时是插入单个车站后的
        /// 列表，对于指针型变量，传递的是地址，可以用参数返回多值</param>
        /// <param name="sGgczMc">车站名称</param>
        /// <param name="pInsertPos">车站需要插入的位置</param>
        public void InsertGgCzMcInfoToGgCzList(ref GGCZMCGLCZ_INFO[] pGgczMcInfoList, string sGgczMc, int pInsertPos)
        {
        }
        /// <summary>
        /// 得到线路车站间节点。自确定换乘后
        /// </summary>
        /// <param name="pCzDistInfoList">需要插入的车站列表</param>
        /// <param name="pCzDistInfo">需要插入的车站</param>
        /// <param name="lXlIndex">上预备处理</param>
        /// <param name="pInsertPos">插入的位置</param>
        public void InsertCzDistToCzDistList(ArrayList pCzDistInfoList, GJCZHC_INFO pCzDistInfo, int lXlIndex, ref int pInsertPos)
        {
            // 综合起点与换乘点，按照SN号的先后排序
            int iStartPtr, iEndPtr, iMidPtr, iMidValue, iEndValue, iStartValue;
            int iEndSnoNo = -1, iStartSnoNo = -1, iTestSnoNo;
            int lTestCzNo, lStaCzNo;
            pInsertPos = -1;
            // lCzIndex is a position in m_CzInfo, so the stop ID is read from it before the
            // sequence lookup.
            lTestCzNo = m_CzInfo[pCzDistInfo.lCzIndex].lCzNo;
            // The value is used as a line ID, because GetSnOfXlMem resolves it with
            // GetXlInfoPosByXlID.
            lStaCzNo = lXlIndex;//公交线路ID

            // Sequence numbers are 1-based positions on the line, and 0 means the stop is not on
            // it. In that case the method returns with pInsertPos -1 and the list unchanged.
            iTestSnoNo = GetSnOfXlMem(lStaCzNo, lTestCzNo);
            if (iTestSnoNo == 0)
                return;

            iEndPtr = pCzDistInfoList.Count - 1;
            iStartPtr = 0;
            if (pCzDistInfoList.Count > 0)
            {
                // The list is kept ascending by sequence on this line, so its first and last
                // entries bound the new value.
                int iS = ((GJCZHC_INFO)(pCzDistInfoList[iStartPtr])).lCzIndex;
                int iE = ((GJCZHC_INFO)(pCzDistInfoList[iEndPtr])).lCzIndex;
                iEndValue = m_CzInfo[iE].lCzNo;
                iStartValue = m_CzInfo[iS].lCzNo;

                iEndSnoNo = GetSnOfXlMem(lStaCzNo, iEndValue);
                iStartSnoNo = GetSnOfXlMem(lStaCzNo, iStartValue);
            }

            if (pCzDistInfoList.Count == 0)
            {
                pInsertPos = iStartPtr;
                //不做处理，在后面统一插入	
            }
            else if (iTestSnoNo < iStartSnoNo)
            {
                pInsertPos = iStartPtr;
            }
            else if (iTestSnoNo > iEndSnoNo)
            {
                pInsertPos = iEndPtr + 1;
            }
            else
            {
                // Example: with held sequences 2, 5, 9 and a test value of 7, start moves 0→1→2,
                // mid lands on 9, and the start+1>=end test sets pInsertPos to 2, giving 2, 5, 7,
                // 9.
                while (true)
                {
                    iMidPtr = (iStartPtr + iEndPtr) / 2;
                    int iM = ((GJCZHC_INFO)(pCzDistInfoList[iMidPtr])).lCzIndex;
                    iMidValue = m_CzInfo[iM].lCzNo;
                    int iCurrentCzValue = GetSnOfXlMem(lStaCzNo, iMidValue);
                    // A held entry that is not on the line aborts with pInsertPos still -1, so
                    // nothing is inserted.
                    if (iCurrentCzValue == 0)
                        return;

                    // 如果插入数值小于等于中间数值，在低端子集搜索，否则在高端子集搜索
                    if (iTestSnoNo <= iCurrentCzValue)
                    {
                        if (iTestSnoNo == iCurrentCzValue)
                        {
                            // An equal sequence reports the existing position and returns before
                            // the insert, so duplicates are not added.
                            pInsertPos = iMidPtr;
                            return;
                        }
                        if ((iStartPtr + 1) >= iEndPtr)
                        {
                            pInsertPos = iEndPtr;
                            break;
                        }
                        else
                        {
                            iEndPtr = iMidPtr;//低端

                        }
                    }
                    else
                    {
                        if (iStartPtr == iMidPtr)
                        {
                            iStartPtr = iStartPtr + 1;
                        }
                        else
                        {
                            iStartPtr = iMidPtr;

                        }
                    }
                }
            }

            // A count equal to pInsertPos means the new entry is appended at the end.
            if (pCzDistInfoList.Count == pInsertPos)
                pCzDistInfoList.Add(pCzDistInfo);
            else if (pInsertPos >= 0)
                pCzDistInfoList.Insert(pInsertPos, pCzDistInfo);

        }

        /// <summary>
        /// Scans the line's StopIndex entries in order and returns the 1-based position of the
        /// first one equal to lCzNo, or 0 if none matches. Example: entries 12,40,7 with lCzNo 40
        /// give 2.
        /// </summary>
        public int GetSnOfXlMem(int lXlNo, int lCzNo)
        {
            int i;//
            int lCzCollectNum;
            int lXlPos = -1;
            int iSnNo = 0;
            GJXLCZ_INFO lXlInfo = null;
            GetXlInfoPosByXlID(lXlNo, out lXlPos, out lXlInfo);
            // An unknown line ID leaves lXlInfo null, so this access throws
            // NullReferenceException.
            lCzCollectNum = lXlInfo.pCzIndexNoList.Length;
            for (i = 0; i < lCzCollectNum; i++)
            {
                // The length test also skips the empty entry that a trailing comma produces, which
                // Convert.ToInt32 would reject.
                if (lXlInfo.pCzIndexNoList[i].Length > 0 && lCzNo == Convert.ToInt32(lXlInfo.pCzIndexNoList[i]))
                {
                    iSnNo = i + 1;
                    break;
                }
            }
            return iSnNo;
        }

        /// <summary>
        /// 根据车站的ID查车站的索引
        /// </summary>
        /// <param name="lCzNo">车站的ID</param>
        /// <param name="index">车站的索引</param>
        public void GetCzIndexByCzID(int lCzNo, out int index)
        {
            GjczInfo czInfo = new GjczInfo();
            // -1 is the not-found result for an empty array, an ID outside the first-to-last
            // range, or an ID that falls in a gap between stored IDs.
            index = -1;
            int iStartPtr, iEndPtr, iMidPtr;
            int iMidValue, iEndValue, iStartValue;
            iEndPtr = m_CzInfo.Length - 1;
            iStartPtr = 0;
            if (m_CzInfo.Length == 0)
            {
                return;
            }
            iStartValue = m_CzInfo[iStartPtr].lCzNo;
            iEndValue = m_CzInfo[iEndPtr].lCzNo;
            if (lCzNo < iStartValue)
            {
                return;
            }
            if (lCzNo > iEndValue)
            {
                return;
            }

            while (true)
            {
                // Example: with IDs 10, 20, 30 and a target of 25, mid hits 20 so start becomes 2;
                // mid then hits 30 with end equal to mid, so the search returns -1.
                iMidPtr = (iStartPtr + iEndPtr) / 2;
                iMidValue = m_CzInfo[iMidPtr].lCzNo;
                // 如果插入数值小于等于中间数值，在低端子集搜索，否则在高端子集搜索
                if (lCzNo <= iMidValue)
                {
                    if (lCzNo == iMidValue)
                    {
                        czInfo = m_CzInfo[iMidPtr];
                        index = iMidPtr;
                        return;
                    }
                    else
                    {
                        if (iEndPtr == iMidPtr)
                        {
                            return;
                        }
                        else
                        {
                            iEndPtr = iMidPtr;//低端

                        }
                    }
                }
                else
                {
                    // Moving start past mid ensures progress, because mid rounds down.
                    iStartPtr = iMidPtr + 1;
                }
            }
        }

        /// <summary>
        /// Expects the key as stored, i.e. the stop name already missing its last character. An
        /// unknown key yields an empty array rather than null.
        /// </summary>
        public GjczInfo[] GetGgczGlCzList(string stopName)
        {
            if (m_GgczMcInfoList[stopName] != null)
            {
                string list = (string)m_GgczMcInfoList[stopName];
                string[] tempList = list.Split(new char[] { ',' });
                GjczInfo[] czList = new GjczInfo[tempList.Length];
                for (int i = 0; i < tempList.Length; i++)
                {
                    czList[i] = m_CzInfo[Convert.ToInt32(tempList[i])];
                }
                return czList;
            }
            else
                return new GjczInfo[0];
        }

        /// <summary>
        /// 通过车的ID得到车的位置
        /// </summary>
        /// <param name="lCzNo">车站ID</param>
        /// <param name="pos">车站位置</param>
        public void GetCzPosByIDMem(int lCzNo, out PointF pos)
        {
            int xlPos;
            GjczInfo czInfo = new GjczInfo();
            // An ID not found in m_CzInfo sets czInfo to null, so reading ddPos on the next line
            // throws NullReferenceException.
            GetCzInfoPosByCzID(out czInfo, lCzNo, out xlPos);
            pos = czInfo.ddPos;
        }
        /// <summary>
        /// 通过线路ID得到线路的名字，信息都在内存中
        /// </summary>
        /// <param name="xlId">线路ID</param>
        /// <param name="xlName">线路名称</param>
        public void GetXlNameByXlIndex(int xlId, out string xlName)
        {
            int xlPos;
            GJXLCZ_INFO xlInfo = new GJXLCZ_INFO();
            // xlId is resolved as a line ID, not an array position. An unknown ID makes reading
            // szXlName throw NullReferenceException.
            GetXlInfoPosByXlID(xlId, out xlPos, out xlInfo);
            xlName = xlInfo.szXlName;
        }


        /// <summary>
        /// 通过车站ID在数组中查找该车站的位置
        /// </summary>
        /// <param name="czInfo">车的信息</param>
        /// <param name="id">车站的id</param>
        /// <param name="xlPos">线路的位置</param>
        public void GetCzInfoPosByCzID(out GjczInfo czInfo, int id, out int xlPos)
        {
            // Uses the same binary search as GetCzIndexByCzID, but returns the record itself and
            // reports its array position through xlPos. When nothing is found, czInfo is null and
            // xlPos is 0.
            czInfo = new GjczInfo();
            int iStartPtr, iEndPtr, iMidPtr, iMidValue, iEndValue, iStartValue;
            iEndPtr = m_CzInfo.Length - 1;
            iStartPtr = 0;
            xlPos = 0;
            if (m_CzInfo.Length == 0)
            {
                czInfo = null;//电子地图没有地址
                return;
            }
            iStartValue = m_CzInfo[iStartPtr].lCzNo;
            iEndValue = m_CzInfo[iEndPtr].lCzNo;
            if (id < iStartValue)
            {
                czInfo = null;//电子地图没有地址
                return;
            }
            if (id > iEndValue)
            {
                czInfo = null;//电子地图没有地址
                return;
            }

            while (true)
            {
                iMidPtr = (iStartPtr + iEndPtr) / 2;
                iMidValue = m_CzInfo[iMidPtr].lCzNo;
                // 如果插入数值小于等于中间数值，在低端子集搜索，否则在高端子集搜索
                if (id <= iMidValue)
                {
                    if (id == iMidValue)
                    {
                        czInfo = m_CzInfo[iMidPtr];
                        xlPos = iMidPtr;
                        return;
                    }
                    else
                    {
                        if (iEndPtr == iMidPtr)
                        {
                            czInfo = null;//电子地图没有地址
                            return;
                        }
                        else
                        {
                            iEndPtr = iMidPtr;//低端
                        }
                    }
                }
                else
                {
                    // Moving start past mid ensures progress, because mid rounds down.
                    iStartPtr = iMidPtr + 1;
                }
            }
        }
        public void GetGjxlGlCzList(int XlId)
        {
        }

        /// <summary>
        /// 求某点周边最近的若干车站（按距离升序）
        /// </summary>
        /// <param name="pos">点位置</param>
        /// <param name="list">临近车站列表</param>
        public void GetDotNearCzhcList(PointF pos, ref ArrayList list)
        {
            int len;
            double tempLen;
            // The search radius starts at 300 coordinate units and shrinks to the fifth-nearest
            // distance once five entries are held.
            double maxLen = 300;//设定需要计算的靠近上车站的距离(暂定300m为半径的圈) 
            // The cap on kept neighbours; the trimming step below holds the list to this many.
            int limitNum = 5;
            GJCZHC_INFO tempinfo;
            // 依次取各车站
            for (int i = 0; i < m_CzInfo.Length; i++)
            {
                tempinfo = new GJCZHC_INFO();
                tempinfo.lCzIndex = i;
                // 计算当前点与车站间的距离
                tempLen = GetLengthOfTwoPnt(pos, m_CzInfo[i].ddPos);
                tempinfo.dDistance = tempLen;

                // The radius test is strict, so a stop at exactly maxLen is not considered.
                if (maxLen > tempLen)
                {
                    len = list.Count;
                    if (len == 0)
                    {
                        list.Add(tempinfo);
                    }
                    else if (len == 1)
                    {
                        if (tempLen < ((GJCZHC_INFO)list[0]).dDistance)
                        {
                            list.Insert(0, tempinfo);
                        }
                        else if (tempLen > ((GJCZHC_INFO)list[0]).dDistance)
                        {
                            list.Add(tempinfo);
                        }
                        else
                        {
                            // A distance exactly equal to the single held entry is dropped.
                            continue;
                        }
                    }
                    else
                    {
                        // Looks for the gap between two held entries, or for either end. A
                        // distance exactly equal to one already held matches no branch and is
                        // dropped. Example: distances arriving as 120, 40, 250 end as 40, 120,
                        // 250.
                        for (int j = 1; j < len; j++)
                        {
                            if (tempLen > ((GJCZHC_INFO)list[j - 1]).dDistance && tempLen < ((GJCZHC_INFO)list[j]).dDistance)
                            {
                                list.Insert(j, tempinfo);
                                break;
                            }
                            else if (tempLen > ((GJCZHC_INFO)list[len - 1]).dDistance)
                            {
                                list.Add(tempinfo);
                                break;
                            }
                            else if (tempLen < ((GJCZHC_INFO)list[0]).dDistance)
                            {
                                list.Insert(0, tempinfo);
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        // A sixth entry is always the farthest, so removing index 5 keeps the five
                        // nearest. maxLen becomes the new fifth distance, so later stops must be
                        // strictly closer.
                        if (list.Count > limitNum)
                        {
                            list.RemoveAt(limitNum);
                            maxLen = ((GJCZHC_INFO)list[limitNum - 1]).dDistance;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据站点名称和位置得到该站点的临近车站
        /// </summary>
        /// <param name="stopName">站点名称</param>
        /// <param name="pos">站点位置</param>
        /// <param name="list">临近车站列表</param>
        public void GetDotNearCzListByNamePos(string stopName, PointF pos, ref ArrayList list)
        {
            // Trims the last character to form the key BuildGgczmcGlczList stored. A name not in
            // the table leaves czIndexList null, and Split then throws NullReferenceException.
            stopName = stopName.Remove(stopName.Length - 1, 1);
            string czIndexList = (string)m_GgczMcInfoList[stopName];
            string[] czKeyList = czIndexList.Split(new char[] { ',' });
            for (int i = 0; i < czKeyList.Length; i++)
            {
                PointF czPos = m_CzInfo[Convert.ToInt32(czKeyList[i])].ddPos;
                // Matches on exact PointF equality, so pos must equal the stored coordinates
                // exactly. Only the first matching stop is used.
                if (czPos.Equals(pos))
                {
                    int len = m_CzInfo[Convert.ToInt32(czKeyList[i])].pNearCzInfoList.Count;
                    for (int j = 0; j < len; j++)
                    {
                        // Appends the stop's own GJCZHC_INFO objects, not copies, and list is not
                        // cleared first.
                        list.Add(m_CzInfo[Convert.ToInt32(czKeyList[i])].pNearCzInfoList[j]);
                    }
                    break;
                }
            }
        }
        public void GetDotNearCzListByindex(int index, ref ArrayList list)
        {
            // index is an array position; the entries are appended to whatever list already holds.
            for (int i = 0; i < m_CzInfo[index].pNearCzInfoList.Count; i++)
            {
                list.Add((GJCZHC_INFO)m_CzInfo[index].pNearCzInfoList[i]);
            }
        }

        /// <summary>
        /// 计算两点间得距离
        /// </summary>
        /// <param name="pos1">点1</param>
        /// <param name="pos2">点2</param>
        /// <returns>得到两点间得距离</returns>
        double GetLengthOfTwoPnt(PointF pos1, PointF pos2)
        {
            // Plain Euclidean distance, e.g. (0,0) and (3,4) give 5. The squares and their sum are
            // computed in float before Math.Sqrt.
            return Math.Sqrt((pos1.X - pos2.X) * (pos1.X - pos2.X) + (pos1.Y - pos2.Y) * (pos1.Y - pos2.Y));


        }

        /// <summary>  
        /// 由车站的索引获得该车的公交线路的索引集
        /// </summary>
        /// <param name="czIndex">车站的索引</param>
        /// <param name="pGjxlIndexList">公交线路索引的集合</param>          
        public void GetGlxlIndexListByCzIndex(int czIndex, out ArrayList pGjxlIndexList)
        {
            GjczInfo czInfo = new GjczInfo();
            pGjxlIndexList = new ArrayList();
            // czIndex is an array position, so an out-of-range value throws
            // IndexOutOfRangeException.
            czInfo = m_CzInfo[czIndex];
            if (czInfo.pXlIndexNoList != null)
            {
                for (int i = 0; i < czInfo.pXlIndexNoList.Length; i++)
                {
                    // The entries are the PassLines strings, not ints; CheckItemExistInList
                    // converts them when searching.
                    pGjxlIndexList.Add(czInfo.pXlIndexNoList[i]);
                }
            }
        }


        /// <summary>
        /// Treats xlId as a line ID and copies that line's StopIndex strings in line order. An
        /// unknown ID leaves xlInfo null, and the check below throws NullReferenceException.
        /// </summary>
        public void GetGlczIndexListByXlIndex(int xlId, out ArrayList pGjCzIdList)
        {
            int xlPos;
            GJXLCZ_INFO xlInfo = new GJXLCZ_INFO();
            pGjCzIdList = new ArrayList();
            GetXlInfoPosByXlID(xlId, out xlPos, out xlInfo);
            if (xlInfo.pCzIndexNoList != null)
            {
                for (int i = 0; i < xlInfo.pCzIndexNoList.Length; i++)
                {
                    pGjCzIdList.Add(xlInfo.pCzIndexNoList[i]);
                }
            }
        }
        /// <summary>
        /// 判断某个数值是否出现在列表中
        /// </summary>
        /// <param name="pList">列表</param>
        /// <param name="lItem">数值</param>
        /// <returns>false-不存在，true-存在</returns>
        public bool CheckItemExistInList(ArrayList pList, int lItem)
        {
            // The list must be in ascending numeric order. Its elements may be ints or numeric
            // strings, since each goes through Convert.ToInt32.
            if (pList == null)
                return false;
            int iStartPtr, iEndPtr, iMidPtr, iMidValue, iEndValue, iStartValue;
            iEndPtr = pList.Count - 1;
            iStartPtr = 0;
            if (pList.Count == 0)
            {
                return false;
            }
            iStartValue = Convert.ToInt32(pList[iStartPtr]);
            iEndValue = Convert.ToInt32(pList[iEndPtr]);
            if (lItem < iStartValue)
            {
                return false;
            }
            if (lItem > iEndValue)
            {
                return false;
            }

            while (true)
            {
                // Example: for 3, 8, 15 and a target of 10, start moves 0→1→2, mid hits 15, and
                // the start+1>=end test returns false.
                iMidPtr = (iStartPtr + iEndPtr) / 2;
                iMidValue = Convert.ToInt32(pList[iMidPtr]);
                // 如果插入数值小于等于中间数值，在低端子集搜索，否则在高端子集搜索
                if (lItem <= iMidValue)
                {
                    if (lItem == iMidValue)
                    {
                        return true;
                    }
                    else
                    {
                        if ((iStartPtr + 1) >= iEndPtr)
                        {
                            return false;
                        }
                        else
                        {
                            iEndPtr = iMidPtr;//低端

                        }
                    }
                }
                else
                {
                    // When start already equals mid, it steps by one so the loop cannot stall on
                    // the same midpoint.
                    if (iStartPtr == iMidPtr)
                    {
                        iStartPtr = iStartPtr + 1;
                    }
                    else
                    {
                        iStartPtr = iMidPtr;

                    }
                }
            }

        }

        /// <summary>
        /// 构建在某个删除了一个站的线路中的邻居车站
        /// </summary>
        /// <param name="czId">车站</param>
        /// <param name="pNearCzList">临近车站列表</param>
        public void GetNearczIndexListByCzIndex(int czId, out ArrayList pNearCzList)
        {
            // czId is a stop ID resolved by binary search. An unknown ID gives czInfo null, and
            // the next check throws NullReferenceException.
            int xlPos = -1;
            GjczInfo czInfo = new GjczInfo();
            pNearCzList = new ArrayList();
            GetCzInfoPosByCzID(out czInfo, czId, out xlPos);
            if (czInfo.pNearCzInfoList != null)
            {
                for (int i = 0; i < czInfo.pNearCzInfoList.Count; i++)
                {
                    // The copied entries are the same GJCZHC_INFO objects the stop holds.
                    pNearCzList.Add(czInfo.pNearCzInfoList[i]);
                }
            }
        }
        /// <summary>
        /// 将数值插入整型数组
        /// </summary>
        /// <param name="pList">整型数组</param>
        /// <param name="lItem">需要插入的数值</param>
        /// <param name="pInsertPos">插入的位置</param>
        public void InsertItemToList(ref ArrayList pList, int lItem, int pInsertPos)
        {
            int iStartPtr, iEndPtr, iMidPtr, iMidValue, iEndValue, iStartValue;
            // pInsertPos is a by-value parameter, so the position found here does not reach the
            // caller.
            pInsertPos = -1;
            iEndPtr = pList.Count - 1;
            iStartPtr = 0;
            if (pList.Count == 0)
            {
                pInsertPos = iStartPtr;
            }
            else
            {
                iStartValue = Convert.ToInt32(pList[iStartPtr]);
                iEndValue = Convert.ToInt32(pList[iEndPtr]);
                // Values below the first or above the last element are inserted at that end
                // without searching.
                if (lItem < iStartValue)
                {
                    pInsertPos = iStartPtr;
                    pList.Insert(pInsertPos, lItem);
                    return;
                }
                else if (lItem > iEndValue)
                {
                    pInsertPos = iEndPtr + 1;
                    pList.Insert(pInsertPos, lItem);
                    return;
                }
                else
                {
                    while (true)
                    {
                        // Example: inserting 7 into 2, 6, 9 moves start 0→1→2, mid hits 9, and the
                        // start+1>=end test sets position 2, giving 2, 6, 7, 9.
                        iMidPtr = (iStartPtr + iEndPtr) / 2;
                        iMidValue = Convert.ToInt32(pList[iMidPtr]);
                        // 如果插入数值小于等于中间数值，在低端子集搜索，否则在高端子集搜索
                        if (lItem <= iMidValue)
                        {
                            if (lItem == iMidValue)
                            {
                                // A value already present returns here without being inserted, so
                                // the list stays free of duplicates.
                                pInsertPos = iMidPtr;
                                return;
                            }
                            else
                            {
                                if ((iStartPtr + 1) >= iEndPtr)
                                {
                                    pInsertPos = iEndPtr;
                                    break;
                                }
                                else
                                {
                                    iEndPtr = iMidPtr;//低端

                                }
                            }
                        }
                        else
                        {
                            if (iStartPtr == iMidPtr)
                            {
                                iStartPtr = iStartPtr + 1;
                            }
                            else
                            {
                                iStartPtr = iMidPtr;

                            }
                        }
                    }
                }
            }

            // A position equal to Count means the item is appended at the end.
            if (pList.Count == pInsertPos)
                pList.Add(lItem);
            else
                pList.Insert(pInsertPos, lItem);

        }
        /// <summary>
        /// 根据公交线路的ID查公交线路的索引（是数组中的位置），并返回。
        /// </summary>
        /// <param name="lXlNo">公交线路的ID</param>
        /// <param name="xlPos">公交线路的索引（是数组中的位置）</param>
        /// <param name="xlczInfo">公交线路的结构</param>
        public void GetXlInfoPosByXlID(int lXlNo, out int xlPos, out GJXLCZ_INFO xlczInfo)
        {
            // When nothing is found (empty array, an ID out of range, or a gap between IDs),
            // xlczInfo is null and xlPos is 0.
            xlczInfo = new GJXLCZ_INFO();
            xlPos = 0;
            int iStartPtr, iEndPtr, iMidPtr, iMidValue, iEndValue, iStartValue;
            iEndPtr = m_XlczInfoList.Length - 1;
            iStartPtr = 0;
            if (m_XlczInfoList.Length == 0)
            {
                xlczInfo = null;
                return;
            }
            else
            {
                iStartValue = m_XlczInfoList[iStartPtr].lXlNo;
                iEndValue = m_XlczInfoList[iEndPtr].lXlNo;
                if (lXlNo < iStartValue)
                {
                    xlczInfo = null;
                    return;
                }
                if (lXlNo > iEndValue)
                {
                    xlczInfo = null;
                    return;
                }
                // This binary search depends on m_XlczInfoList being in ascending lXlNo order,
                // which the IDL ORDER BY provides.
                while (true)
                {
                    iMidPtr = (iStartPtr + iEndPtr) / 2;
                    iMidValue = m_XlczInfoList[iMidPtr].lXlNo;
                    if (lXlNo <= iMidValue)
                    {
                        if (lXlNo == iMidValue)
                        {
                            xlczInfo = m_XlczInfoList[iMidPtr];
                            xlPos = iMidPtr;
                            return;
                        }
                        else
                        {
                            if (iEndPtr == iMidPtr)
                            {
                                xlczInfo = null;
                                return;
                            }
                            else
                            {
                                iEndPtr = iMidPtr;//低端
                            }
                        }
                    }
                    else
                    {
                        // Moving start past mid ensures progress, because mid rounds down.
                        iStartPtr = iMidPtr + 1;
                    }
                }
            }
        }

        //从数据库中读入线路车站间XY数据点
        public void BuildCzjInfoList(string strConnection)
        {
            string myConnString = strConnection;
            // All line IDs are collected first, and their reader closed, because the same
            // connection then runs one query per line.
            string mySql = "SELECT DISTINCT Line_ID FROM LineStops ORDER BY Line_ID";
            ArrayList lineIdList = new ArrayList();
            SqlConnection myConn = new SqlConnection(myConnString);
            SqlCommand myComm = new SqlCommand(mySql, myConn);
            try
            {
                myConn.Open();
                SqlDataReader myReader = myComm.ExecuteReader();
                while (myReader.Read())
                {
                    lineIdList.Add(Convert.ToInt32(myReader.GetValue(0).ToString()));
                }
                // A SqlConnection allows only one open reader unless MARS is enabled, so each
                // reader is closed before the next ExecuteReader.
                myReader.Close();
                // Sized by the number of distinct lines, in ascending Line_ID order.
                m_XlCzjXYList = new XLCZJ_INFO[lineIdList.Count];
                for (int i = 0; i < lineIdList.Count; i++)
                {
                    m_XlCzjXYList[i] = new XLCZJ_INFO();
                    m_XlCzjXYList[i].lxlID = Convert.ToInt32(lineIdList[i].ToString());
                    m_XlCzjXYList[i].pCzjXY = new ArrayList();
                    // ORDER BY Seq keeps each line's points in travel order.
                    myComm.CommandText = "SELECT Stop_ID, Seq, StringX, StringY FROM LineStops WHERE Line_ID = @LineID ORDER BY Seq";
                    // The command object is reused, so the previous @LineID must be cleared before
                    // the next one is added.
                    myComm.Parameters.Clear();
                    myComm.Parameters.AddWithValue("@LineID", m_XlCzjXYList[i].lxlID);
                    myReader = myComm.ExecuteReader();
                    while (myReader.Read())
                    {
                        CZJXY_INFO czjInfo = new CZJXY_INFO();
                        czjInfo.czID = Convert.ToInt32(myReader.GetValue(0).ToString());
                        czjInfo.czSeq = Convert.ToInt32(myReader.GetValue(1).ToString());
                        // The coordinate strings are stored exactly as read; nothing here parses
                        // them.
                        czjInfo.stringX = myReader.GetValue(2).ToString();
                        czjInfo.stringY = myReader.GetValue(3).ToString();
                        m_XlCzjXYList[i].pCzjXY.Add(czjInfo.Clone());
                    }
                    myReader.Close();
                }
            }
            catch (SqlException e1)
            {
                throw new System.Exception(e1.Message);
            }
            finally
            {
                myConn.Dispose();
                myComm.Dispose();
            }
        }
    }
    #region 结构体

    /// <summary>
    /// 从数据库中读取线路信息结构体（各个线路包函的车站节点集合）
    /// </summary>
    internal class XLCZJ_INFO//
    {
        public int lxlID;      //线路ID
        /// <summary>
        /// Holds CZJXY_INFO records in ascending Seq order.
        /// </summary>
        public ArrayList pCzjXY;//车站间相连点的数据集 CZJXY_INFO （stop）
    }
    internal class CZJXY_INFO//相连点结构体
    {
        public int czID;  //车站ID
        public int czSeq; //车站Seq
        public string stringX;//点x集
        public string stringY;//点y集
        /// <summary>
        /// Field-by-field copy; the two strings are shared references, and .NET strings are
        /// immutable.
        /// </summary>
        public CZJXY_INFO Clone()
        {
            CZJXY_INFO czinfo = new CZJXY_INFO();
            czinfo.czID = this.czID;
            czinfo.czSeq = this.czSeq;
            czinfo.stringX = this.stringX;
            czinfo.stringY = this.stringY;
            return czinfo;
        }
    }
    #endregion
}
