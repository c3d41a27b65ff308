/*
 * Holds an array of Dot_2D output coordinates, stored by reference and null until set.
 */
namespace DORVANIA.EnterpriseLib
{
    public class CGetProjectDots
    {
        private Dot_2D[] desDots;

        /// <summary>
        /// 转换输出坐标。
        /// </summary>
        public Dot_2D[] DesDots
        {
            get { return desDots; }
            set { desDots = value; }
        }
    }
}
