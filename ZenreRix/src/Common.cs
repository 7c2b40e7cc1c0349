/*
 * Static helpers for the device protocol: converting between hex text, byte arrays, characters and
 * dates, reading bits and byte-swapped integers, and building a check byte and escaped bytes. The
 * parser uses HexStringToBytes, CombineBytes, BytesIndexOf, ByteToASCII, ByteToHexStr and
 * SwapUInt16 to split incoming data and read frame fields. xor folds a byte list into one check
 * byte, and escape replaces 0x7E and 0x7D inside a byte list. Every method is static and no state
 * is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ZenreRix
{
    /// <summary>
    /// 常用工具类
    /// </summary>
    public class Common
    {
        /// <summary>
        /// 16进制字符串转换16进制字节数组
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] HexStringToBytes(string hexString)
        {
            // A space is inserted after every two characters before splitting, so "7D02" becomes
            // "7D 02 " and then bytes 0x7D, 0x02; an odd trailing character forms its own token,
            // so "ABC" yields 0xAB, 0x0C.
            hexString = System.Text.RegularExpressions.Regex.Replace(hexString, ".{2}", "$0 ");
            var tempBytes = hexString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            byte[] bytes = new byte[tempBytes.Length];
            for (int i = 0; i < tempBytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(tempBytes[i], 16);
            }
            return bytes;
        }

        /// <summary>
        /// 合并字节
        /// </summary>
        /// <param name="bytes1"></param>
        /// <param name="bytes2"></param>
        /// <returns></returns>
        public static byte[] CombineBytes(byte[] bytes1, byte[] bytes2)
        {
            // The result is bytes1 followed by bytes2, and the parser relies on this order to put
            // leftover bytes ahead of newly received ones.
            var len = bytes1.Length + bytes2.Length;
            List<byte> bytes = new List<byte>(len);
            bytes.AddRange(bytes1);
            bytes.AddRange(bytes2);
            return bytes.ToArray();

        }

        /// <summary>
        /// 根据字节查字节索引
        /// </summary>
        /// <param name="srcBytes"></param>
        /// <param name="searchBytes"></param>
        /// <returns></returns>
        public static int BytesIndexOf(byte[] srcBytes, byte searchBytes)
        {
            // Returns the index of the first matching byte, and -1 for a null or empty array or
            // when no byte matches.
            if (srcBytes == null)
            {
                return -1;
            }
            if (srcBytes.Length == 0)
            {
                return -1;
            }
            for (int i = 0; i < srcBytes.Length; i++)
            {
                if (srcBytes[i] == searchBytes)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 16进制字符串转换成字符串
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static string HexStrToAsciiString(string Data, bool istrans)
        {

            if (istrans)
            {
                // While the text is all hex digits, the lookbehind matches only after a whole
                // number of pairs from the start and the lookahead skips the end, so a space goes
                // between each pair: "3D112A" becomes "3D 11 2A". The spacing keeps the
                // replacements below aligned to byte boundaries.
                Data = System.Text.RegularExpressions.Regex.Replace(Data, @"(?is)(?<=^([0-9a-f]{2})+)(?!$)", " ");
                // Each listed two-byte sequence starting with 3D collapses to one byte (3D 00 to
                // 3D, 3D 11 to 2C, 3D 14 to 28, 3D 15 to 29), then the spaces are dropped, so
                // "3D11" ends up as "2C" and is read below as ','.
                Data = Data.Replace("3D 00", "3D ").Replace("3D 11", "2C ").Replace("3D 14", "28 ").Replace("3D 15", "29 ").Replace(" ", "");
            }

            // Each pair becomes the char with that code, 0 to 255; an odd final digit is ignored
            // because the length rounds down.
            int length = Data.Length / 2;
            string result = "";
            char[] buffer = new char[length];
            for (int i = 0; i < length; i++)
            {
                var temp = Data.Substring(i * 2, 2);
                byte btemp = Convert.ToByte(Convert.ToInt32(temp, 16));
                buffer[i] = Convert.ToChar(btemp);
                result += buffer[i].ToString();
            }
            return result;

        }

        /// <summary>
        /// byte数组转成字符
        /// </summary>
        /// <param name="bt"></param>
        /// <returns></returns>
        public static string ByteToASCII(byte[] bt)
        {
            string temp = "";
            for (int i = 0; i < bt.Length; i++)
            {
                // Builds a space-separated list of decimal byte values; an empty array yields no
                // entry and an empty string.
                temp = temp + bt[i] + " ";
            }
            string[] array = temp.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            char[] buffer = new char[array.Length];
            for (int i = 0; i < buffer.Length; i++)
            {
                // Each decimal value becomes the char with the same code, so the byte 0x28 gives
                // '('; an empty array gives an empty string.
                int intTemp = Convert.ToInt32(array[i]);
                buffer[i] = Convert.ToChar(intTemp);
            }
            return new string(buffer);
        }

        /// <summary>
        /// 获得日期
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static DateTime GetDataTime(byte[] bytes)
        {
            // Each byte's two hex digits are read as two decimal digits of yyMMddHHmmss, so bytes
            // 0x23 0x59 contribute "2359"; a byte with a digit above 9, such as 0x5A, or any
            // length other than six bytes makes ParseExact throw a FormatException.
            DateTime gpsTime = DateTime.ParseExact(ByteToHexStr(bytes), "yyMMddHHmmss", CultureInfo.InvariantCulture);
            return gpsTime;
        }

        public static DateTime GetDataTime(string strdate)
        {
            // The text must be exactly twelve digits in yyMMddHHmmss order, otherwise ParseExact
            // throws a FormatException.
            DateTime gpsTime = DateTime.ParseExact(strdate, "yyMMddHHmmss", CultureInfo.InvariantCulture);
            return gpsTime;
        }

        /// <summary>
        /// 获得某位
        /// </summary>
        /// <param name="number"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static int getBitValue(long number, int index)
        {
            // The 1 is a long, so every bit of the long can be tested.
            return ((number & (1L << index)) > 0) ? 1 : 0;
        }

        /// <summary>
        /// 字节数组转16进制字符串
        /// </summary>
        /// <param name="byteDatas"></param>
        /// <returns></returns>
        public static string ByteToHexStr(byte[] byteDatas)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < byteDatas.Length; i++)
            {
                // Two uppercase hex digits per byte with no separator, so {0x7E, 0x0A} gives
                // "7E0A"; an empty array gives an empty string.
                sb.Append(string.Format("{0:X2}", byteDatas[i]));
            }
            return sb.ToString().Trim();
        }


        //字节序交换
        public static ushort SwapUInt16(ushort v)
        {
            // Swaps the two bytes, 0x1234 to 0x3412; the parser applies it to BitConverter
            // results, which on a little-endian machine turns them into big-endian field values.
            return (ushort)(((v & 0x00ff) << 8) | ((v & 0xff00) >> 8));
        }

        public static uint SwapUInt32(uint v)
        {
            // Bytes are swapped inside each half and then the halves trade places: 0x12345678
            // gives lo 0x7856, hi 0x3412 and the result 0x78563412.
            uint lo = SwapUInt16((ushort)v);
            uint hi = SwapUInt16((ushort)(v >> 16));
            return ((lo & 0xFFFF) << 16) | (hi & 0xFFFF);
        }

        /// <summary>
        /// 将short 转为高字节在前的byte数组
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static byte[] ShortToBytes(short number)
        {
            // The bytes are stored low then high and then reversed, so the result is high byte
            // first: -2 gives 0xFF, 0xFE.
            var highBit = (byte)(number >> 8);
            var lowBit = (byte)(number & 0xff);
            byte[] byteNum = new byte[2];
            byteNum[0] = lowBit;
            byteNum[1] = highBit;
            return byteNum.Reverse().ToArray();
        }

        /// <summary>
        /// 获取指定范围的随机数
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static short RandomNumber(int min, int max)
        {
            Random random = new Random();
            // min is inclusive and max exclusive; Random.Next throws ArgumentOutOfRangeException
            // when min exceeds max, and the cast keeps only the low 16 bits of the result.
            return (short)random.Next(min, max);
        }

        /// <summary>
        /// 异或值 xor
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static byte xor(List<byte> bytes)
        {
            // XOR of every byte in the list; an empty list gives 0, and {0x01, 0x03} gives 0x02.
            var total = 0;
            foreach (var b in bytes)
            {
                total = total ^ b;
            }
            return (byte)(total & 0xff);
        }


        /// <summary>
        /// 转义
        /// </summary>
        /// <param name="inBytes"></param>
        /// <returns></returns>
        public static byte[] escape(List<byte> inBytes)
        {
            List<byte> outBytes = new List<byte>();
            foreach (var b in inBytes)
            {
                // 0x7E becomes 7D 02 and 0x7D becomes 7D 01, so no 0x7E is left in the output:
                // {0x30, 0x7E} gives 30 7D 02.
                if (b == 0x7E)
                {
                    outBytes.AddRange(Common.HexStringToBytes("7D02"));
                }
                else if (b == 0x7D)
                {
                    outBytes.AddRange(Common.HexStringToBytes("7D01"));
                }
                else
                {
                    outBytes.Add(b);
                }
            }
            return outBytes.ToArray();
        }
    }


}
