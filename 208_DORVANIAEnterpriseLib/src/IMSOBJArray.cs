using System;
using System.Collections;
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// C/C++ 动态变体 ( VARIANT ) 数组的动态模仿
    /// 因为 C/C++ 的 VARIANT 类型功能强大且完善，数据管理功能很好，基于之前建的
    /// 数据结构都基于此类型，但此类型在 C# 中没有，因此仿照，以 String[] pvarArray[]
    /// 等形式传递字符串数组；为减弱数据转换中的工作量只实现 String[] pvarArray[]
    /// 等形式即可。
    /// 
    /// 主要功能如下：
    /// Summary:针对字符串数据建立数组，以String类型为代表，动态管理字符串数据
    /// </summary>
    public class IMSOBJArray
    {
        #region 成员变量

        //针对字符串数据建立数组，为了动态管理建立ArrayList变体；
        private ArrayList m_pObj;

        #endregion

        #region 成员函数


        /// <summary> 构造函数
        /// Parameter: 
        /// Return:
        /// Remark: 初始化动态管理字符串数据，将内部管理空间清空；
        /// </summary>
        public IMSOBJArray()
        {
            // The list is empty right after construction, so the Clear call here has no effect.
            m_pObj = new ArrayList();
            m_pObj.Clear();
        }

        /// <summary> 
        /// 在String队列末尾添加String数据
        /// </summary>
        /// <param name="obj">指针字符串类型的数据地址</param>
        /// <returns>ArrayList类型添加Object类型数据的标志</returns>
        /// <remarks>
        /// 添加String类型数据；
        /// </remarks>
        public int Append(object obj)
        {
            // Null items are refused. Other callers can therefore treat every stored item as
            // non-null.
            if (m_pObj == null || obj == null)
            {
                return -1;
            }
            // On success this returns the position of the new item, which is 0 or more. Failure
            // returns -1.
            return m_pObj.Add(obj);
        }

        /// <summary>
        /// 得到字符串数据的数量
        /// </summary>
        /// <returns>返回C#.NET提供的ArrayList类，对内部String数量计算的结果</returns>
        public int Count
        {
            get
            {
                if (m_pObj == null)
                {
                    return 0;
                }
                return m_pObj.Count;
            }
        }


        /// <summary> 
        /// 按照index指定的顺序，得到字符串类型的数据
        /// </summary>
        /// <param name="index">字符串数据数组的下标顺序值，指定的index去得到内部字符串数据，
        /// index不能超过字符串数据的size</param>
        /// <param name="pObj">返回的数据</param>
        /// <returns>1：得到了真实的数据。
        /// -1：输入参数出错，未得到有效的数据；
        /// </returns>
        public short GetItem(int index, out object pObj)
        {
            pObj = null;
            //基本条件判断
            if (m_pObj == null || index >= m_pObj.Count || index < 0)
            {
                return -1;
            }
            //正常得到数据
            pObj = m_pObj[index];

            return 1;
        }

        /// <summary> 
        /// 删除Object队列中所有数据
        /// </summary>
        public void RemoveAll()
        {

            if (m_pObj == null)
            {
                return;
            }
            m_pObj.Clear();
        }

        public void RemoveAt(int index)
        {
            if (m_pObj == null)
            {
                return;
            }
            // An out-of-range index is ignored without any notice.
            if (index >= m_pObj.Count || index < 0)
            {
                return;
            }
            m_pObj.RemoveAt(index);
        }

        #endregion
    }
}
