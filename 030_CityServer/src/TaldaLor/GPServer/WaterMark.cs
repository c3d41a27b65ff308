/*
 * Declares the watermark options: text is the only kind, placed at one of four corners.
 */
namespace CityServer.GPServer
{
    /// <summary>
    /// 水印类型
    /// </summary>
    public enum WaterMarkType
    {
        TextMark
    }
    /// <summary>
    /// 水印位置
    /// </summary>
    public enum WaterMarkPosition
    {
        /// <summary>
        /// Members have no explicit values, so they number 0 to 3 in declaration order.
        /// </summary>
        WMP_Left_Top,
        WMP_Left_Bottom, 
        WMP_Right_Top,
        WMP_Right_Bottom,
    }

}
