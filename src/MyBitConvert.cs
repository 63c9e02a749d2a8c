/*
 * Writes integers into byte buffers, least significant byte first.
 */
namespace OBDATEC
{
    public class MyBitConvert
    {
        /// <summary>
        /// 将int按低字节在前写入字节数组
        /// </summary>
        public static void Int32InBytes(int iValue, byte[] bytes, int offset)
        {
            // For example, 0x12345678 at offset 0 gives the bytes 78 56 34 12. The array must hold
            // index offset + 3.
            bytes[offset] = (byte)iValue;
            bytes[offset + 1] = (byte)(iValue >> 8);
            bytes[offset + 2] = (byte)(iValue >> 16);
            bytes[offset + 3] = (byte)(iValue >> 24);
        }
    }
}
