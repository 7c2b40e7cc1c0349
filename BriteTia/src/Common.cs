/*
 * Byte-level helpers for the parsers and reply builders. They convert between hex text, raw bytes
 * and characters, read big-endian values by swapping bytes, and parse BCD time. They also test
 * single bits and produce the XOR check code and 7E/7D escaping used to frame binary replies.
 * Every method is static and keeps no state between calls.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;

namespace BriteTia
{
    public class Common
    {
        /// <summary>
        /// Cuts the text into two-character tokens and parses each one as base-16, so "7D02" gives
        /// { 0x7D, 0x02 }. An odd trailing digit becomes its own byte ("ABC" gives 0xAB, 0x0C), and
        /// a non-hex token makes Convert.ToByte throw.
        /// </summary>
        public static byte[] HexStringToBytes(string hexString)
        {
            hexString = Regex.Replace(hexString, ".{2}", "$0 ");
            string[] arr = hexString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            byte[] returnBytes = new byte[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                returnBytes[i] = Convert.ToByte(arr[i], 16);
            }
            return returnBytes;
        }

        public static byte[] CombineBytes(byte[] bytes1, byte[] bytes2)
        {
            List<byte> result = new List<byte>(bytes1.Length + bytes2.Length);

            result.AddRange(bytes1);
            result.AddRange(bytes2);

            return result.ToArray();
        }


        /// <summary>
        /// A null array, an empty array and no match all return -1, so callers that add an offset
        /// must treat the sum as a miss.
        /// </summary>
        public static int BytesIndexOf(byte[] srcBytes, byte searchBytes)
        {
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
        /// With istrans set, a space first goes after every hex pair, so each Replace can only
        /// match whole bytes; the substitutions run and then the spaces are removed. Each remaining
        /// pair becomes a char with that byte's code (0 to 255). An odd last digit is ignored
        /// because iCount is Length / 2.
        /// </summary>
        public static string HexStrToAsciiString(string Data, bool istrans)
        {
            if (istrans)
            {
                Data = Regex.Replace(Data, "(?is)(?<=^([0-9a-f]{2})+)(?!$)", " ");
                Data = Data.Replace("3D 00", "3D ").Replace("3D 11", "2C ").Replace("3D 14", "28 ").Replace("3D 15", "29 ").Replace(" ", "");
            }
            int iCount = Data.Length / 2;
            string str = "";
            char[] chrAryList = new char[iCount];
            for (int i = 0; i < iCount; i++)
            {
                string Sdata = Data.Substring(i * 2, 2);
                byte tempByte = Convert.ToByte(Convert.ToInt32(Sdata, 16));
                chrAryList[i] = Convert.ToChar(tempByte);
                str += chrAryList[i].ToString();
            }
            return str;
        }

        /// <summary>
        /// Maps each byte to the char with the same code, so 0x28 0x41 gives "(A". An empty array
        /// would leave one empty token that Convert.ToInt32 rejects; both command parsers call this
        /// only with at least one byte.
        /// </summary>
        public static string ByteToASCII(byte[] bt)
        {
            string str = "";
            for (int i = 0; i < bt.Length; i++)
            {
                str += bt[i] + " ";
            }
            string[] value = str.Trim().Split(' ');
            char[] outchar = new char[value.Length];
            for (int i = 0; i < outchar.Length; i++)
            {
                int tmp1 = Convert.ToInt32(value[i]);
                outchar[i] = Convert.ToChar(tmp1);
            }
            return new string(outchar);
        }

        /*******************************************************
		 *  BCD{dddddd} d[0]--Year d[1]--Month d[2]--Day 
		 *  
		 *  BCD{dddddd} d[0]--Hour d[1]--minute d[2]--second  
		 * **************************************************/
        public static DateTime GetDataTime(byte[] bytes)
        {
            // Each byte holds two BCD digits, so the hex text of six bytes is read directly as
            // yyMMddHHmmss; a byte 0x15 gives "15". Any other byte count, or a nibble above 9,
            // makes ParseExact throw FormatException.
            return DateTime.ParseExact(ByteToHexStr(bytes), "yyMMddHHmmss", CultureInfo.InvariantCulture);
        }


        public static DateTime GetDataTime(string strdate)
        {
            return DateTime.ParseExact(strdate, "yyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        /********
		 *获取指定位的状态
		 * *******/
        public static int getBitValue(long number, int index)
        {
            // Bit 0 is the least significant: number 0x44 gives 1 for index 2 and 6, and 0 for
            // index 3.
            return ((number & (1L << index)) > 0) ? 1 : 0;
        }

        public static string ByteToHexStr(byte[] byteDatas)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < byteDatas.Length; i++)
            {
                builder.Append(string.Format("{0:X2}", byteDatas[i]));
            }

            return builder.ToString().Trim();
        }

        /// <summary>
        /// 0x1234 becomes 0x3412. On a little-endian host, BitConverter reads a value in reverse
        /// order, and this swap turns it back into the big-endian field value.
        /// </summary>
        public static ushort SwapUInt16(ushort v)
        {
            return (ushort)(((v & 0xff) << 8) | ((v >> 8) & 0xff));
        }

        /// <summary>
        /// Swaps the bytes inside each half and then swaps the halves, so 0x12345678 becomes
        /// 0x78563412.
        /// </summary>
        public static uint SwapUInt32(uint v)
        {
            return (SwapUInt16((ushort)v) & 0xffffu) << 16 | (SwapUInt16((ushort)(v >> 16)) & 0xffffu);
        }

        public static byte[] ShortToBytes(short number)
        {
            byte top = (byte)(number >> 8);
            byte bottom = (byte)(number & 255);
            byte[] bytes = new byte[2];
            bytes[0] = bottom;
            bytes[1] = top;
            // Reversing [low, high] gives big-endian order, so 0x0102 becomes { 0x01, 0x02 }.
            return bytes.Reverse().ToArray();
        }

        /// <summary>
        /// max is exclusive. A value above 32767 wraps in the short cast (40000 becomes -25536),
        /// but ShortToBytes still writes the same bytes, 0x9C 0x40.
        /// </summary>
        public static short RandomNumber(int min, int max)
        {
            Random random = new Random();
            return (short)random.Next(min, max);
        }

        /// <summary>
        /// An empty list gives 0.
        /// </summary>
        public static byte xor(List<byte> bytes)
        {
            int cs = 0;
            foreach (byte b in bytes)
            {
                cs ^= b;
            }
            return (byte)(cs & 0xff);
        }

        /// <summary>
        /// 0x7E becomes 7D 02 and 0x7D becomes 7D 01, so the frame marker never appears inside a
        /// frame; PacketUtil.unescape reverses both pairs. For example, { 0x30, 0x7E } gives {
        /// 0x30, 0x7D, 0x02 }.
        /// </summary>
        public static byte[] escape(List<byte> inBytes)
        {
            List<byte> outList = new List<byte>();
            foreach (byte b in inBytes)
            {

                if (b == 0x7E)
                {
                    outList.AddRange(HexStringToBytes("7D02"));
                    continue;
                }
                else if (b == 0x7D)
                {
                    outList.AddRange(HexStringToBytes("7D01"));
                    continue;
                }
                outList.Add(b);
            }
            return outList.ToArray();
        }

    }
}
