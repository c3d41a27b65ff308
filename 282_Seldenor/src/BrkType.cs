/*
 * Each code fits in one byte because the enum's underlying type is byte. Values run without gaps
 * from Empty (0) to FILETIME, so any byte above FILETIME matches no member.
 */
namespace Seldenor.Serialization
{
	/// <summary>
	/// 变体值（BrkValue）的类型码，即它写在数据前的类型字节
	/// </summary>
    public enum BrkType : byte
    {
        Empty = 0x0,
        Bit = 0x1,
        I1 = 0x2,
        UI1 = 0x3,
        I2 = 0x4,
        UI2 = 0x5,
        I4 = 0x6,
        UI4 = 0x7,
        I8 = 0x8,
        UI8 = 0x9,
        R4 = 0xa,
        R8 = 0xb,
        STR = 0xc,
        WSTR = 0xd,
        TIMESTAMP = 0xe,
        BLOB = 0xf,
        DECIMAL = 0x10,
        FILETIME = 0x11,
    }
}
