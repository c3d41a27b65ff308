/*
 * Lists the outcomes of a credential check. Numbering starts at 1, so the default value 0 matches
 * no named result. Valid and InvalidOrNoPassword are aliases.
 */
using ZalraVia.UAMServices;

namespace ZalraVia.UAMServices.Data
{
	/// <summary>
	/// 用户的验证结果
	/// </summary>
    public enum ValidateUserResult
    {
    	/// <summary>
    	/// 验证成功
    	/// </summary>
        Success = 1,
        /// <summary>
        /// 无效的名称
        /// </summary>
        InvalidName,
        /// <summary>
        /// 无效的密码
        /// </summary>
        InvalidPassword,
        /// <summary>
        /// 被锁定账户
        /// </summary>
        RejectedByLock,
        /// <summary>
        /// 被未审批的账户
        /// </summary>
        RejectedByUnApproved,
        /// <summary>
        /// 提供程序的错误
        /// </summary>
        ProviderError,
        // The names the membership provider uses for the same results.
        Valid = Success,
        /// <summary>
        /// Since aliases share values with Success and InvalidPassword, turning 1 or 3 back into a
        /// name may yield either name.
        /// </summary>
        InvalidOrNoPassword = InvalidPassword
    }
    
}
