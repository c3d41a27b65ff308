/*
 * Defines the service's return codes, each with a short text in its Description attribute, and an
 * extension that reads that text from any enum value.
 */
using System;
using System.ComponentModel;

namespace VelroMex.Code.Module
{
    /// <summary>
    /// 返回码：成功与异常与 ResultWithoutData 的 Success()/Exception() 一致
    /// </summary>
    public enum CustomErrorCode
    {
        [Description("操作成功")]
        ExecSucess = 200,
        [Description("出现异常")]
        Error = -100,
        [Description("用户未登录")]
        UserNotLogin = -1,
        [Description("参数不正确")]
        ParameterNotRight = -2,
        [Description("更新失败")]
        UpdateFail = -3,
    }

    public static class CustomErrorCodeExtensions
    {
        /// <summary>
        /// 枚举值的 Description 文字（没有时为其名称）
        /// </summary>
        public static string ToEnumDescription(this Enum value)
        {
            // A value with no named member, such as (CustomErrorCode)5, has no matching field, so
            // its number as text is returned instead.
            var field = value.GetType().GetField(value.ToString());
            var attr = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attr != null ? attr.Description : value.ToString();
        }
    }
}
