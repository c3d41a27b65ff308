/*
 * Turns text into Code 128 symbol values and draws them as a black-and-white bitmap. Symbols maps
 * each character (or, in set C, each pair of digits) to a value, puts the start symbol first and
 * appends the weighted check value. GetCodeImage adds the stop symbol, sizes the bitmap from the
 * width digits in Patterns and paints the bars. Text must not be null, and a character outside the
 * chosen set fails before anything is drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Robot
{
    /// <summary>
    /// Code 128 bar codes as pictures (OfficeTemplate's BARCODE fields).
    /// </summary>
    public static class Code128
    {
        /// <summary>
        /// The member order matters: Symbols adds 103 to the member's value to get the start
        /// symbol, so A, B and C start with 103, 104 and 105.
        /// </summary>
        public enum Encode
        {
            Code128A,
            Code128B,
            Code128C
        }

        /// <summary>
        /// Bar and space widths, in modules, of the symbols 0 to 105 and of the stop (106).
        /// </summary>
        private static readonly string[] Patterns =
        {
            "212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213",
            "221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132",
            "221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211",
            "212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313",
            "231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331",
            "231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
            "314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214",
            "112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111",
            "111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141",
            "214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141",
            "114131", "311141", "411131", "211412", "211214", "211232", "2331112"
        };

        /// <summary>
        /// Pixels per module, so every width digit in Patterns is drawn this many pixels wide.
        /// </summary>
        private const int ModuleWidth = 2;
        /// <summary>
        /// Blank modules left on each side of the bars; with ModuleWidth 2 the first bar starts at
        /// pixel 20.
        /// </summary>
        private const int QuietModules = 10;

        /// <summary>
        /// The symbol values of the text in the given code set, with the start symbol first and
        /// the check symbol last; a character that the set does not hold is refused.
        /// </summary>
        public static List<int> Symbols(string text, Encode encode)
        {
            var values = new List<int> { 103 + (int)encode };
            if (encode == Encode.Code128C)
            {
                // Set C packs two digits into one symbol, so an odd count cannot be encoded; empty
                // text passes and yields only the start and check symbols (105 % 103 = 2).
                if (text.Length % 2 != 0)
                {
                    throw new ArgumentException("Code128C 需要偶数个数字");
                }
                for (int i = 0; i < text.Length; i += 2)
                {
                    if (!char.IsDigit(text[i]) || !char.IsDigit(text[i + 1]))
                    {
                        throw new ArgumentException("Code128C 只能编码数字");
                    }
                    values.Add(int.Parse(text.Substring(i, 2)));
                }
            }
            else
            {
                foreach (char c in text)
                {
                    // In set A the printable characters 32 to 95 map to 0 to 63 and the control
                    // characters below 32 map to 64 to 95; set B maps 32 to 127 onto 0 to 95.
                    if (encode == Encode.Code128A && c >= 32 && c <= 95)
                        values.Add(c - 32);
                    else if (encode == Encode.Code128A && c < 32)
                        values.Add(c + 64);
                    else if (encode == Encode.Code128B && c >= 32 && c <= 127)
                        values.Add(c - 32);
                    else
                        throw new ArgumentException("字符 '" + c + "' 不能用 " + encode + " 编码");
                }
            }
            // The check starts from the start value and adds each data value times its position
            // from 1, modulo 103. Example: "12" in set C gives 105 + 1 × 12 = 117, and 117 % 103 =
            // 14, so the symbols are 105, 12, 14.
            int check = values[0];
            for (int i = 1; i < values.Count; i++)
            {
                check += i * values[i];
            }
            values.Add(check % 103);
            return values;
        }

        /// <summary>
        /// The bar code of the text, height pixels high, on white with quiet zones.
        /// </summary>
        public static Bitmap GetCodeImage(string text, int height, Encode encode)
        {
            var symbols = Symbols(text, encode);
            symbols.Add(106);
            // The width is the sum of every digit of every pattern, stop included, plus both quiet
            // zones, so the bitmap is exactly as wide as the bars need.
            int modules = 2 * QuietModules;
            foreach (int s in symbols)
            {
                foreach (char w in Patterns[s]) modules += w - '0';
            }
            var bmp = new Bitmap(modules * ModuleWidth, height);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                int x = QuietModules * ModuleWidth;
                foreach (int s in symbols)
                {
                    string pattern = Patterns[s];
                    for (int i = 0; i < pattern.Length; i++)
                    {
                        int w = (pattern[i] - '0') * ModuleWidth;
                        // Digits alternate bar, space, bar: even positions are filled black, and
                        // odd ones only move x over the white left by Clear.
                        if (i % 2 == 0)
                        {
                            g.FillRectangle(Brushes.Black, x, 0, w, height);
                        }
                        x += w;
                    }
                }
            }
            // The caller owns the returned Bitmap and must dispose it; the Graphics has already
            // been released.
            return bmp;
        }
    }
}
