using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace RenbeNo
{
    
    public class Common
    {
        /// <summary>
        /// Splits the string into two-character chunks and parses each as hex. An odd trailing
        /// digit becomes a one-digit byte, so "ABC" gives 0xAB, 0x0C. Existing spaces are dropped
        /// by the split, but they shift the pairing first.
        /// </summary>
        public static Byte[] HexStringToBytes(string hexString)
        {
            //Space between for each number. 0102 => 01 02
            hexString = Regex.Replace(hexString, ".{2}", "$0 ");
            //If has Space, need to deal with.
            string[] hexStrings = hexString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //Initialize the Byte array for return.
            Byte[] rtnBytes = new Byte[hexStrings.Length];
            for (int i = 0; i < hexStrings.Length; i++)
            {
                // Throws FormatException on any non-hex character, and nothing here catches it.
                rtnBytes[i] = Convert.ToByte(hexStrings[i], 16);
            }
            return rtnBytes;
        }

        #region merge array
        /// <summary>
        /// bytes merge
        /// </summary>
        /// <param name="bytes1"></param>
        /// <param name="bytes2"></param>
        /// <returns></returns>
        public static Byte[] CombineBytes(Byte[] bytes1, Byte[] bytes2)
        {
            // The capacity is preset to the combined length so AddRange never has to regrow the
            // list.
            List<byte> bytelist = new List<byte>(bytes1.Length + bytes2.Length);
            bytelist.AddRange(bytes1);
            bytelist.AddRange(bytes2);
            return bytelist.ToArray();
        }
        #endregion

        /// <summary>
        /// array index of val
        /// </summary>
        /// <param name="srcBytes"></param>
        /// <param name="searchBytes"></param>
        /// <returns></returns>
        public static int BytesIndexOf(byte[] srcBytes, byte searchBytes)
        {
            // Returns -1 for null, empty, or not found, so callers can test "index > 0" after
            // adding one.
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

        #region 经纬度转换
        /// <summary>
        /// 获取经纬度
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static double GetLatLong60(byte[] bytes)
        {
            try
            {
                // Works on the hex text of the bytes, not on their numeric value. The digits are
                // read as degrees and minutes, the way BCD is read.
                string latlngByte = Common.ByteToHexStr(bytes);
                if (latlngByte.Length < 9)
                {
                    // Short input is padded on the left to nine digits. A four-byte latitude gives
                    // 8 hex digits and becomes "0" followed by those 8.
                    latlngByte = latlngByte.PadLeft(9, '0');
                }
                else
                {
                    // Longer input keeps only the first nine digits, so the last nibble of a
                    // five-byte longitude is ignored.
                    latlngByte = latlngByte.Substring(0, 9);
                }
                // The first three digits are whole degrees and the remaining six are minutes times
                // 10000. For example, "031123456" gives 31 + 12.3456/60 = 31.205760.
                double degree = Convert.ToDouble(latlngByte.Remove(3));
                string latlngminute = latlngByte.Substring(3, latlngByte.Length - 3);
                double minute = Convert.ToDouble(latlngminute) / 10000;
                degree += minute / 60;
                return Math.Round(degree, 6);
            }
            catch (Exception)
            {
                // Any parse failure, such as a hex letter in the digits, gives 0 instead of
                // throwing.
                return 0;
            }
        }

        /// <summary>
        /// 根据前9个字节解析纬度经度GPS标志位
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static LatLon GetLatLon(byte[] bytes)
        {
            // The input must be at least 9 bytes: 0-3 latitude, 4-8 longitude, and byte 8 also
            // carries the flags. A shorter array hits IndexOutOfRange and the method returns null.
            try
            {
                LatLon latLon = new LatLon();
                latLon.Latitude = GetLatLong60(bytes.Skip(0).Take(4).ToArray());
                // Bytes 4-8 overlap the flag byte 8. Its high nibble becomes the last longitude
                // digit and its low nibble is cut off by the 9-digit limit.
                latLon.Longitude = GetLatLong60(bytes.Skip(4).Take(5).ToArray());
                latLon.LocationType = bytes[8] & 0x01;//0：采用国家测绘局批准使用的 GCJ-02 坐标系（或类似于BD-09 也是加密的算法）测绘
                // A set bit 1 makes the latitude negative, and a clear bit keeps it positive.
                if ((bytes[8] & 0x02) != 0)
                {
                    //0：北纬，1：南纬
                    latLon.Latitude = -latLon.Latitude;
                }
                // A set bit 2 makes the longitude negative.
                if ((bytes[8] & 0x04) != 0)
                {
                    //0：东经，1：西经
                    latLon.Longitude = -latLon.Longitude;
                }
                return latLon;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region 将 16 进制转换成 ASCII
        /// <summary>
        /// 将 16 进制转换成 ASCII
        /// </summary>
        /// <param name="strData"></param>
        /// <returns></returns>
        public static string HexStrToAsciiString(String Data, bool istrans)
        {
            // When istrans is set, the hex is first unescaped pairwise: 3D00→3D, 3D11→2C, 3D14→28,
            // 3D15→29.
            if (istrans)
            {
                
                // Inserts a space after every complete hex pair except at the end, so the Replace
                // calls match only whole bytes.
                Data = System.Text.RegularExpressions.Regex.Replace(Data, @"(?is)(?<=^([0-9a-f]{2})+)(?!$)", " "); //64H  ==>  64 48
                Data = Data.Replace("3D 00", "3D ").Replace("3D 11", "2C ").Replace("3D 14", "28 ").Replace("3D 15", "29 ").Replace(" ", "");
            }
            // Data.Length / 2 drops an odd trailing digit.
            int Num = Data.Length / 2;
            string str = "";
            var hexArray = new Char[Num];

            for (int i = 0; i < Num; i++)
            {
                string shex = Data.Substring(i * 2, 2);
                Byte data = Convert.ToByte(Convert.ToInt32(shex, 16));
                hexArray[i] = Convert.ToChar(data);
                // Concatenates strings inside a loop, so the cost grows quadratically with input
                // length.
                str += hexArray[i].ToString();
            }
            return str;
        }
        #endregion

        #region byte[] to "H3".
        /// <summary>
        /// convert byte to ASCII
        /// </summary>
        /// <param name="bt"></param>
        /// <returns></returns>
        public static String ByteToASCII(Byte[] bt)
        {
            String str = "";
            for (int i = 0; i < bt.Length; i++)
            {
                // Builds the decimal values separated by spaces and then splits them again, so
                // each byte maps to the char with the same code (Latin-1 style). An empty input
                // produces no token and an empty string.
                str = str + bt[i] + " ";
            }
            string[] tp = str.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            char[] trs = new char[tp.Length];
            for (int i = 0; i < trs.Length; i++)
            {
                int code = Convert.ToInt32(tp[i]);
                trs[i] = Convert.ToChar(code);
            }
            return new string(trs);
        }
        #endregion

        #region 日期转换
        /// <summary>
        /// 日期
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static DateTime GetDataTime(byte[] bytes)
        {
           // The binary time field is BCD day-month-year-hour-minute-second, read as its hex text.
           // A non-digit nibble or an invalid date throws, and the caller does not catch it.
           return DateTime.ParseExact(ByteToHexStr(bytes), "ddMMyyHHmmss", CultureInfo.InvariantCulture);
        }

        public static DateTime GetDataTime(string strdate)
        {
            // The text form uses a different field order, year first, than the binary one.
            return DateTime.ParseExact(strdate, "yyMMddHHmmss", CultureInfo.InvariantCulture);
        }
        #endregion

        #region 按位提取值
        /// <summary>
        /// 按位提取值
        /// </summary>
        /// <param name="number"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static int getBitValue(long number, int index)
        {
            // 1L << index is a long shift, so every bit of the long can be tested.
            return ((number & (1L << index)) > 0) ? 1 : 0;
        }
        #endregion

        #region byte to Hex
        public static string ByteToHexStr(byte[] byteDatas)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < byteDatas.Length; i++)
            {
                // X2 always writes two upper-case digits per byte, so the output length is exactly
                // twice the byte count.
                builder.Append(string.Format("{0:X2}", byteDatas[i]));
            }
            return builder.ToString().Trim();
        }
        #endregion

        #region unsigned short or int convert
        /// <summary>
        /// unsigned short convert
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static ushort SwapUInt16(ushort v)
        {
            // Swaps the byte order. BitConverter reads little-endian on the usual platforms, and
            // the wire is big-endian, so 0x3412 becomes 0x1234.
            return (ushort)(((v & 0xff) << 8) | ((v >> 8) & 0xff));
        }

        /// <summary>
        /// unsigned int convert
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static uint SwapUInt32(uint v)
        {
            // Swaps each half and exchanges them, reversing all four bytes: 0x78563412 becomes
            // 0x12345678.
            return (uint)(((SwapUInt16((ushort)v) & 0xffff) << 0x10) | (SwapUInt16((ushort)(v >> 0x10)) & 0xffff));
        }
        
        #endregion

        #region short convert
        /// <summary>
        /// short转成bytes数组
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static Byte[] ShortToBytes(short number)
        {
            byte bLeft = (byte)(number >> 8);
            byte bRight = (byte)(number & 0xff);
            byte[] arr = {
                bRight,
                bLeft
            };
            // The reversal puts the high byte first, giving big-endian: 0x5501 becomes 55 01.
            return arr.Reverse().ToArray();
        }
        #endregion



        #region 产生指定区间随机数
        /// <summary>
        /// 产生指定区间随机数 [min,max)
        /// </summary>
        /// <param name="Min"></param>
        /// <param name="Max"></param>
        /// <returns></returns>
        public static short RandomNumber(int min, int max)
        {
            // Creates a new Random on each call. It is time-seeded, so calls made close together
            // can return equal values.
            Random random = new Random();
            return (short)random.Next(min, max);
        }
        #endregion

        #region

        /// <summary>
        /// 异或运算
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static byte xor(List<byte> bytes)
        {
            int xor = 0;
            foreach (byte b in bytes)
            {
                xor = xor ^ b;
            }
            // XOR of every byte, used as the single check byte. An empty list gives 0.
            return (byte)(xor & 0xff);
        }

        /// <summary>
        /// to escape binary
        /// </summary>
        /// <param name="inBytes"></param>
        /// <returns></returns>
        public static byte[] escape(List<byte> inBytes)
        {
            // Each flag byte is escaped into two bytes, 7E→7D 02 and 7D→7D 01. The 7D rule keeps a
            // literal 7D from being read as an escape prefix.
            List<byte> transBytes = new List<byte>();
            foreach (byte b in inBytes)
            {
                if (b == 0x7e)
                {
                    transBytes.AddRange(Common.HexStringToBytes("7D02"));
                    continue;
                }
                if (b == 0x7d)
                {
                    transBytes.AddRange(Common.HexStringToBytes("7D01"));
                    continue;
                }
                transBytes.Add(b);
            }
            return transBytes.ToArray();
        }

        #endregion
    }
}
