/*
 * Numbered check outcome codes, SUCESS through INFO, fixed as integers 0 to 6.
 */
namespace TelnoDex
{
    /// <summary>
    /// 检测类型
    /// </summary>
    public enum CheckType
    {
        SUCESS = 0,
        TRUE = 1,
        FALSE = 2,
        CONTINUE = 3,
        GUEST = 4,
        ADMIN = 5,
        INFO = 6,
    }
}
