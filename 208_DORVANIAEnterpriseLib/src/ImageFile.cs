/*
 * Holds an image's bytes, copied from the first length bytes of a caller's buffer. A payload of
 * exactly one byte equal to 0x40 is replaced by the built-in blank GIF image. The buffer must hold
 * at least length bytes.
 */
using System;

namespace DORVANIA.EnterpriseLib
{
    class ImageFile
    {
        private Byte[] imageBinaryStream;
        /// <summary>
        /// GIF89a格式的空白影像
        /// </summary>
        private Byte[] _blankImg = new Byte[] { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 0x01, 0x00, 0x01, 0x00, 0x91, 0x00, 0x00,
                                               0x00, 0x00, 0x00, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0x00, 0x00, 0x00, 0x21,
                                               0xf9, 0x04, 0x01, 0x00, 0x00, 0x02, 0x00, 0x2c, 0x00, 0x00, 0x00, 0x00, 0x01,
                                               0x00, 0x01, 0x00, 0x00, 0x02, 0x02, 0x4c, 0x01, 0x00, 0x3b };

        public ImageFile(Byte[] binaryStream, Int32 length)
        {
            // Copying keeps later changes to the caller's buffer out of this instance; a length of
            // 0 gives an empty array.
            imageBinaryStream = new Byte[length];
            for (int ii = 0; ii < length; ii++)
            {
                imageBinaryStream[ii] = binaryStream[ii];
            }
            // The single byte 0x40 acts as a marker, so the one-byte copy is dropped and _blankImg
            // is used instead.
            if (length == 1 && binaryStream[0] == 0x40)
            {
                imageBinaryStream = _blankImg;
            }
        }

        /// <summary>
        /// 返回影像数据流
        /// </summary>
        public Byte[] ImageBinaryStream
        {
            // The internal array itself is returned, so changes made by a caller show up in this
            // instance.
            get { return imageBinaryStream; }
        }
    }
}
