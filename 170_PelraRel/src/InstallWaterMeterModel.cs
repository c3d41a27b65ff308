using Newtonsoft.Json;
using System;
namespace PelraRel
{
    /// <summary>
    /// 装表单-jaz_instanllwm
    /// </summary>
    public class InstallWaterMeterModel
    {

        /// <summary>
        /// Nullable, so a form that is not yet saved can carry no ID. Callers must check HasValue
        /// before using it as a key.
        /// </summary>
        public Int32? ID
        {
            get; set;
        }
        /// <summary>
        /// 档案编号
        /// </summary>
        public string 档案编号
        {
            get; set;
        }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string 用户名称
        {
            get; set;
        }
        /// <summary>
        /// Contact mobile number of the user, held as free text.
        /// </summary>
        public string 用户移动电话
        {
            get; set;
        }
        /// <summary>
        /// Water-use category, held as text.
        /// </summary>
        public string 用水性质
        {
            get; set;
        }
        /// <summary>
        /// Installation address of the user.
        /// </summary>
        public string 用户地址
        {
            get; set;
        }
        /// <summary>
        /// 水表口径
        /// </summary>
        public string 水表口径
        {
            get; set;
        }
        /// <summary>
        /// 横坐标
        /// </summary>
        public string 横坐标
        {
            get; set;
        }
        /// <summary>
        /// 纵坐标
        /// </summary>
        public string 纵坐标
        {
            get; set;
        }
        /// <summary>
        /// Meter body serial number.
        /// </summary>
        public string 表身号
        {
            get; set;
        }
        /// <summary>
        /// 新水表行度
        /// </summary>
        public string 新水表行度
        {
            get; set;
        }

        /// <summary>
        /// 水表产地
        /// </summary>
        public string 水表产地
        {
            get; set;
        }
        /// <summary>
        /// 抄表类型
        /// </summary>
        public string 抄表类型
        {
            get; set;
        }

        /// <summary>
        /// 水表类型
        /// </summary>
        public string 水表类型
        {
            get; set;
        }

        /// <summary>
        /// 装表人
        /// </summary>
        public string 装表人
        {
            get; set;
        }
        /// <summary>
        /// 装表日期
        /// </summary>
        public string 装表日期
        {
            get; set;
        }

        /// <summary>
        /// Time the meter was collected, held as a string like the other dates on this form.
        /// </summary>
        public string 领表时间
        {
            get; set;
        }
        /// <summary>
        /// Free-form remarks.
        /// </summary>
        public string 备注
        {
            get; set;
        }

        /// <summary>
        /// Whether water supply starts immediately, held as a text flag.
        /// </summary>
        public string 是否立即供水
        {
            get; set;
        }

        /// <summary>
        /// 用户确认
        /// <para>用户确认后不可更改</para>
        /// <para>在汇报完成后点击完成按钮，状态变为用户确认字段变为是</para>
        /// </summary>
        public string 用户确认
        {
            // Once this is set to confirmed, the record is meant to stay unchanged. Nothing in
            // this class blocks later writes, so the caller must check it first.
            get; set;
        }

        /// <summary>
        /// 管道施工装表情况综合监管
        /// <para>0表示未装表 1表示已装表</para>
        /// <para>装表后不可修改</para>
        /// </summary>
        public string 装表状态
        {
            // Text flag, "0" for not installed and "1" for installed. Compare it as a string, not
            // as a number.
            get; set;
        }
        /// <summary>
        /// 受理编号
        /// </summary>
        public string 受理编号 { get; set; }
        /// <summary>
        /// 申报业务类型
        /// </summary>
        public string 申报业务类型 { get; set; }
        /// <summary>
        /// 用来标识是否做过部分审核发起
        /// </summary>
        public string 部分审核发起状态 { get; set; }
        /// <summary>
        /// 用来标识流程是否处于施工返工状态
        /// </summary>
        public string 施工返工状态 { get; set; }

    }
}
