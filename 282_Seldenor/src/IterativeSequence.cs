using System;

namespace Seldenor
{
	/// <summary>
	/// 迭代序列
	/// </summary>
    public abstract class IterativeSequence
    {        
		/// <summary>
		/// 迭代序列开始标记
		/// </summary>
        public const Byte TOKEN_ISEQ_START = 0x53;

		/// <summary>
		/// 迭代序列元素标记
		/// </summary>
        public const Byte TOKEN_ISEQ_ELEMENT = 0x45;

		/// <summary>
		/// 迭代序列结束标记
		/// </summary>
        public const Byte TOKEN_ISEQ_FINISH = 0x46;

		/// <summary>
		/// 允许迭代序列序列最大层数
		/// </summary>
        public const int MAX_ISEQ_LEVEL = 2;
    }
}
