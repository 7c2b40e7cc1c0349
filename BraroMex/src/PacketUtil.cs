/*
 * Decodes binary frames delimited by 0x7E and builds the replies sent back to the device.
 * decodePacket cuts one frame and reverses the 0x7D escaping through unescape. DataParser then
 * reads the header and passes the body to parseLocationBody, which decodes the fixed 28-byte
 * block, calls parseAlarm on the alarm word and parseExtraInfo on the tag-length-value tail;
 * everything lands in one LocationData object. replyBinaryMessage builds the escaped, checksummed
 * acknowledgement for a location message, and replyBASE2Message builds the text reply to a BASE2
 * TIME command. Multi-byte fields are read with BitConverter and passed through Common.SwapUInt16
 * or Common.SwapUInt32 before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BraroMex
{
    /// <summary>
    /// Has no fields; each method works only on its arguments and on the objects it is given to
    /// fill.
    /// </summary>
    public class PacketUtil
    {
        /// <summary>
        /// Returns the unescaped span from the opening 0x7E up to, but not including, the byte just
        /// before the closing 0x7E. It returns null when no closing flag follows. For example, 7E a
        /// b c 7E gives bodyLen 3, and the result is 7E a b.
        /// </summary>
        public static byte[] decodePacket(byte[] bytes)
        {
            // The opening flag is skipped so the search finds the closing flag rather than the
            // first byte.
            byte[] tempBytes = bytes.Skip(1).Take(bytes.Length - 1).ToArray();

            //反切换检查
            int bodyLen = Common.BytesIndexOf(tempBytes, 0x7e);
            // A result of zero or below means no closing flag, or a closing flag right after the
            // opening one; either way no frame is produced.
            if (bodyLen <= 0)
            {
                return null;
            }

            // bodyLen was counted in tempBytes, which starts one byte later. Passing the untrimmed
            // array therefore keeps the opening flag and leaves out the last byte before the
            // closing flag.
            List<Byte> unescapeByteList = unescape(bytes, bodyLen);
            tempBytes = unescapeByteList.ToArray();

            return tempBytes;
        }

        /// <summary>
        /// Copies bytes from index 0 up to bodyLen, turning the pair 7D 01 into 7D and 7D 02 into
        /// 7E. A 7D followed by any other byte is copied as both bytes. The output is never longer
        /// than the span read; for example, 11 7D 02 22 becomes 11 7E 22.
        /// </summary>
        public static List<Byte> unescape(byte[] bytes, int bodyLen)
        {
            int i = 0;

            List<Byte> byteList = new List<Byte>();

            // bodyLen counts input bytes, not output bytes, so each escape pair shortens the
            // result by one.
            while (i < bodyLen)
            {
                byte tempByte = bytes[i];
                //反切换
                if (tempByte == 0x7d)
                {
                    byte nextByte = bytes[i + 1];

                    if (nextByte == 0x01)
                    {
                        byteList.Add(0x7d);
                    }
                    else if (nextByte == 0x02)
                    {
                        byteList.Add(0x7e);
                    }
                    else
                    {
                        byteList.Add(tempByte);
                        byteList.Add(nextByte);
                    }
                    // Both bytes of the pair are consumed, so the second byte is never read again
                    // as the start of a new escape: 7D 01 02 yields 7D 02.
                    i += 2;
                }
                else
                {
                    byteList.Add(tempByte);
                    i++;
                }
            }

            return byteList;
        }

        /**
         *  定位数据
         */
        public static LocationData parseLocationBody(byte[] msgBodyBuf)
        {
            // Reads the fixed block: alarm word at 0, status word at 4, latitude at 8, longitude
            // at 12, altitude at 16, speed at 18, direction at 20 and a six-byte time at 22.
            // Anything after byte 28 is tagged extension data. BitConverter throws if the buffer
            // is too short for these offsets.
            long warningMark = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 0));
            long status = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 4));
            // Coordinates are millionths of a degree, so raw 22543210 gives 22.54321. The sign is
            // applied further down from status bits 2 and 3.
            double latitude = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 8)) * 1e-6;
            double longitude = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 12)) * 1e-6;
            int altitude = Common.SwapUInt16(BitConverter.ToUInt16(msgBodyBuf, 16));
            // 速度1/10 km/h  
            double velocity = Common.SwapUInt16(BitConverter.ToUInt16(msgBodyBuf, 18)) * 0.1;
            int direction = Common.SwapUInt16(BitConverter.ToUInt16(msgBodyBuf, 20));
            // The six time bytes are handed as they are to Common.GetDataTime.
            DateTime time = Common.GetDataTime(msgBodyBuf.Skip(22).Take(6).ToArray());


            //纬度
            if (Common.getBitValue(status, 2) == 1)
            {
                latitude = -latitude;
            }
            //经度
            if (Common.getBitValue(status, 3) == 1)
            {
                longitude = -longitude;
            }

            //定位方式
            int locationType = Common.getBitValue(status, 18);
            // Bits 18, 19 and 1 are tried in that order, and the first nonzero bit value is kept.
            // Only when all three are zero does bit 6 map to 2, so 0 means none of the four bits
            // is set.
            if (locationType == 0)
            {
                locationType = Common.getBitValue(status, 19);
            }
            if (locationType == 0)
            {
                locationType = Common.getBitValue(status, 1);
            }
            if (locationType == 0)
            {
                locationType = Common.getBitValue(status, 6) > 0 ? 2 : 0;
            }
            //拆卸状态
            int dismantleStatus = Common.getBitValue(status, 7);
            //数据类型,0是实时上传的数据
            int dataType = 0;

            // Only the combination of bit 11 clear and bit 10 set marks the report as type 1.
            // Every other combination, including both bits set, stays 0.
            if (Common.getBitValue(status, 11) == 0 && Common.getBitValue(status, 10) == 1)
            {
                dataType = 1;
            }
            //运动状态
            int motionStatus = Common.getBitValue(status, 12);

            //门状态
            int doorStatus = Common.getBitValue(status, 17);
            //自检状态
            int checkSelfStatus = Common.getBitValue(status, 23);
            //供电状态
            int extraChargeStatus = Common.getBitValue(status, 30);
            //唤醒方式
            long awaken = (status & 0x0f000000) >> 24;
            //报警类型

            int alarm = parseAlarm(warningMark);
            LocationData locationData = new LocationData();
            locationData.GpsTime = time;
            // Rounding to six places trims floating-point noise left by the 1e-6 scaling.
            locationData.Latitude = Math.Round(latitude, 6);
            locationData.Longitude = Math.Round(longitude, 6);
            locationData.LocationType = locationType;
            // The cast truncates: raw 605 tenths is 60.5 km/h and is stored as 60.
            locationData.Speed = (int)velocity;
            locationData.Direction = direction;
            locationData.Altitude = altitude;
            locationData.Dismantle = dismantleStatus;
            locationData.DataType = dataType;
            locationData.MotionStatus = motionStatus;
            locationData.DoorStatus = doorStatus;
            locationData.CheckSelf = checkSelfStatus;
            locationData.ExtraCharge = extraChargeStatus;
            locationData.Alarm = alarm;
            // Bits 24 to 27 of the status word, shifted down, give a wake-up code from 0 to 15.
            // For example, status 0x03000000 gives 3.
            locationData.Awaken = (int)awaken;
            //拓展数据
            if (msgBodyBuf.Length > 28)
            {
                // Extension tags write only properties the fixed block leaves unset, so they
                // cannot override the values above.
                byte[] extraBytes = msgBodyBuf.Skip(28).Take(msgBodyBuf.Length - 28).ToArray();
                parseExtraInfo(extraBytes, locationData);
            }
            return locationData;
        }

        /// <summary>
        /// 解析拓展数据
        /// </summary>
        /// <param name="msgBody"></param>
        /// <param name="location"></param>
        private static void parseExtraInfo(byte[] msgBody, LocationData location)
        {
            // Walks a tag-length-value list: one tag byte, one length byte, then that many value
            // bytes. Unknown tags are skipped by their length, and a tag seen twice overwrites the
            // earlier value. For example, 30 01 1F 31 01 08 sets GSMSignal to 31 and GpsSignal to
            // 8.
            byte[] extraData = null;
            // The loop stops when fewer than two bytes remain or, below, when a declared length
            // runs past the end. A truncated last entry is therefore dropped without error.
            while (msgBody.Length > 1)
            {
                int tag = msgBody[0];

                int dataLen = msgBody[1];

                if (msgBody.Length - 2 < dataLen)
                {
                    break;
                }
                extraData = msgBody.Skip(2).Take(dataLen).ToArray();
                // msgBody is cut past the current entry before the switch, so a break inside any
                // case still moves on to the next entry.
                msgBody = msgBody.Skip(2 + dataLen).Take(msgBody.Length - (2 + dataLen)).ToArray();
                switch (tag)
                {
                    //GSM 信号强度
                    case 0x30:
                        // Most cases check the value length they need and leave the property
                        // unchanged when the value is shorter.
                        if (extraData.Length < 1)
                        {
                            break;
                        }
                        // Single-byte values are stored as 0 to 255 with no scaling.
                        location.GSMSignal = extraData[0];
                        break;
                    //gps信号强度
                    case 0x31:
                        if (extraData.Length < 1)
                        {
                            break;
                        }
                        location.GpsSignal = extraData[0];
                        break;
                    //电池信号强度
                    case 0xD4:
                        if (extraData.Length < 1)
                        {
                            break;
                        }
                        location.Battery = extraData[0];
                        break;
                    //外部电压
                    case 0xD5:
                        if (extraData.Length < 2)
                        {
                            break;
                        }
                        int voltageTemp = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 0));
                        // Voltage is in hundredths, so raw 1250 becomes 12.5.
                        location.Voltage = voltageTemp * 0.01;
                        break;
                    // 故障码
                    case 0xD8:
                        //t1t1t1 code1 code1 　t2t2t2 code2 code2…
                        int i = 0;

                        List<Malfunction> malfunctionList = new List<Malfunction>();
                        // Values are read as type/code byte pairs, and a trailing odd byte is
                        // ignored, so 5 value bytes give 2 entries.
                        while (i + 1 < extraData.Length)
                        {
                            Malfunction temp = new Malfunction();
                            temp.TroubleType = extraData[i];
                            temp.TroubleCode = extraData[i + 1];
                            malfunctionList.Add(temp);
                            //1组故障数量
                            i += 2;
                        }
                        // The list is replaced only when at least one pair was read, so an empty
                        // 0xD8 value leaves any earlier list in place.
                        if (malfunctionList.Count > 0)
                        {
                            location.MalfunctionList = new List<Malfunction>();
                            foreach (Malfunction temp in malfunctionList)
                            {
                                location.MalfunctionList.Add(temp);
                            }
                        }

                        break;
                    //能扩展 t t 标签长度 通用格式
                    case 0xEA:

                        if (extraData.Length < 1)
                        {
                            break;
                        }
                        int tagLength = extraData[0];

                        byte[] extraGeneral = null;
                        // The value after its first byte is itself a tag-length-value list, walked
                        // with the same stopping rules as the outer loop.
                        byte[] otherExtraBytes = extraData.Skip(1).Take(extraData.Length - 1).ToArray();
                        while (otherExtraBytes.Length > 1)
                        {
                            int generalTag = otherExtraBytes[0];

                            int tagDataLen = otherExtraBytes[1];
                            if (otherExtraBytes.Length - 2 < tagDataLen)
                            {
                                break;
                            }
                            extraGeneral = otherExtraBytes.Skip(2).Take(tagDataLen).ToArray();
                            otherExtraBytes = otherExtraBytes.Skip(2 + tagDataLen).Take(otherExtraBytes.Length - (2 + tagDataLen)).ToArray();
                            switch (generalTag)
                            {
                                // Tags 0x10 and 0x11 share one layout of at least 15 bytes. It
                                // holds a two-byte flag word, a type byte, then the current value,
                                // upper threshold and lower threshold as four-byte words. A later
                                // entry overwrites ExtraAlarmInfo.
                                case 0x10:
                                case 0x11:
                                    //通用报警
                                    if (extraGeneral.Length < 15)
                                    {
                                        break;
                                    }
                                    int alarmFlag = Common.SwapUInt16(BitConverter.ToUInt16(extraGeneral, 0));
                                    int alarmType = extraGeneral[2];

                                    long alarmVal = Common.SwapUInt32(BitConverter.ToUInt32(extraGeneral, 3));


                                    long upThresholdVal = Common.SwapUInt32(BitConverter.ToUInt32(extraGeneral, 7));

                                    long downThresholdVal = Common.SwapUInt32(BitConverter.ToUInt32(extraGeneral, 11));

                                    double alarmValFloat = 0.0;
                                    double upThresholdValFloat = 0.0;
                                    double downThresholdValFloat = 0.0;

                                    string alarmName = "";
                                    string alarmTypeName = "";
                                    string finalAlarmInfo = "";
                                    // The name comes from the first bit pair in which exactly one
                                    // bit is set, checking temperature, humidity, illuminance and
                                    // air pressure in turn. The odd bit alone means low and the
                                    // even bit alone means high. If no pair matches, the name
                                    // stays empty.
                                    if (Common.getBitValue(alarmFlag, 1) == 1 && Common.getBitValue(alarmFlag, 0) == 0)
                                    {
                                        alarmName = "External low temperature alarm";
                                    }
                                    else if (Common.getBitValue(alarmFlag, 1) == 0 && Common.getBitValue(alarmFlag, 0) == 1)
                                    {
                                        alarmName = "External high temperature alarm";
                                    }
                                    else if (Common.getBitValue(alarmFlag, 3) == 1 && Common.getBitValue(alarmFlag, 2) == 0)
                                    {
                                        alarmName = "External low humidity alarm";
                                    }
                                    else if (Common.getBitValue(alarmFlag, 3) == 0 && Common.getBitValue(alarmFlag, 2) == 1)
                                    {
                                        alarmName = "External high humidity alarm";
                                    }
                                    else if (Common.getBitValue(alarmFlag, 5) == 1 && Common.getBitValue(alarmFlag, 4) == 0)
                                    {
                                        alarmName = "External low illuminance alarm";
                                    }
                                    else if (Common.getBitValue(alarmFlag, 5) == 0 && Common.getBitValue(alarmFlag, 4) == 1)
                                    {
                                        alarmName = "External high illuminance alarm";
                                    }
                                    else if (Common.getBitValue(alarmFlag, 7) == 1 && Common.getBitValue(alarmFlag, 6) == 0)
                                    {
                                        alarmName = "External low air-pressure alarm";
                                    }
                                    else if (Common.getBitValue(alarmFlag, 7) == 0 && Common.getBitValue(alarmFlag, 6) == 1)
                                    {
                                        alarmName = "External high air-pressure alarm";
                                    }

                                    // Types 1 and 2 are in tenths, and type 1 also carries a 50
                                    // offset: raw 800 gives 80.0, then 30.0. Types 3 and 4 print
                                    // the raw words, and any other type stores an empty string.
                                    if (alarmType == 1 || alarmType == 2)
                                    {
                                        alarmValFloat = alarmVal * 0.1;
                                        downThresholdValFloat = downThresholdVal * 0.1;
                                        upThresholdValFloat = upThresholdVal * 0.1;
                                        alarmValFloat = Math.Round(alarmValFloat, 1);
                                        downThresholdValFloat = Math.Round(downThresholdValFloat, 1);
                                        upThresholdValFloat = Math.Round(upThresholdValFloat, 1);
                                        if (alarmType == 1)
                                        {
                                            alarmValFloat = alarmValFloat - 50;
                                            downThresholdValFloat = downThresholdValFloat - 50;
                                            upThresholdValFloat = upThresholdValFloat - 50;

                                            alarmTypeName = "Temperature";
                                        }
                                        else
                                        {
                                            alarmTypeName = "Humidity";
                                        }
                                        finalAlarmInfo = string.Format("Alarm Name:{0},Type:{1},Up:{2},Current:{3},Down:{4}", alarmName, alarmTypeName, upThresholdValFloat, alarmValFloat, downThresholdValFloat);
                                    }
                                    else if (alarmType == 3)
                                    {
                                        alarmTypeName = "Illuminance";
                                        finalAlarmInfo = string.Format("Alarm Name:{0},Type:{1},Up:{2},Current:{3},Down:{4}", alarmName, alarmTypeName, upThresholdVal, alarmVal, downThresholdVal);
                                    }
                                    else if (alarmType == 4)
                                    {
                                        alarmTypeName = "Air Pressure";
                                        finalAlarmInfo = string.Format("Alarm Name:{0},Type:{1},Up:{2},Current:{3},Down:{4}", alarmName, alarmTypeName, upThresholdVal, alarmVal, downThresholdVal);
                                    }
                                    location.ExtraAlarmInfo = finalAlarmInfo;
                                    break;
                                case 0x13:
                                    //光感值
                                    if (extraGeneral.Length < 2)
                                    {
                                        break;
                                    }
                                    location.ExtraIlluminance = Common.SwapUInt16(BitConverter.ToUInt16(extraGeneral, 0));
                                    break;
                                case 0x14:
                                    //气压值
                                    if (extraGeneral.Length < 2)
                                    {
                                        break;
                                    }
                                    location.ExtraAirPressure = Common.SwapUInt16(BitConverter.ToUInt16(extraGeneral, 0));
                                    break;
                                case 0x15:
                                    //湿度值
                                    if (extraGeneral.Length < 2)
                                    {
                                        break;
                                    }
                                    int humidity = Common.SwapUInt16(BitConverter.ToUInt16(extraGeneral, 0));
                                    // Humidity is in tenths, so raw 655 gives 65.5.
                                    double humidityDouble = humidity * 0.1;
                                    humidityDouble = Math.Round(humidityDouble, 1);
                                    location.ExtraHumidity = humidityDouble;
                                    break;
                                case 0x16:
                                    //温度值
                                    if (extraGeneral.Length < 2)
                                    {
                                        break;
                                    }
                                    int temperature = Common.SwapUInt16(BitConverter.ToUInt16(extraGeneral, 0));
                                    // Same tenths-minus-50 scale as the alarm values: raw 700
                                    // gives 20.0.
                                    double temperatureDouble = temperature * 0.1 - 50;
                                    temperatureDouble = Math.Round(temperatureDouble, 1);

                                    location.ExtraTemperature = temperatureDouble;
                                    break;
                                case 0x21:
                                    //报警数据库ID
                                    if (extraGeneral.Length < 2)
                                    {
                                        break;
                                    }
                                    location.ExtraAlarmFlowId = Common.SwapUInt16(BitConverter.ToUInt16(extraGeneral, 0));
                                    break;
                                case 0x22:
                                    //报警保持时间
                                    if (extraGeneral.Length < 4)
                                    {
                                        break;
                                    }
                                    // Stored as the raw four-byte word with no unit conversion.
                                    location.ExtraAlarmKeepTime = Common.SwapUInt32(BitConverter.ToUInt32(extraGeneral, 0));
                                    break;
                                // Tag 0x18 is recognized but nothing is stored for it.
                                case 0x18:
                                    break;
                                default:
                                    //未知的拓张码
                                    break;
                            }
                        }
                        break;
                    //IMEI
                    case 0xF2:
                        // The whole value is decoded as UTF-8 text.
                        location.IMEI = Encoding.UTF8.GetString(extraData);

                        break;

                    // 报警
                    case 0xF3:
                        string alarmMsg = string.Empty;

                        string alarmTempInfo = string.Empty;

                        // Needs 13 bytes: a type byte, then upper threshold, current value and
                        // lower threshold as four-byte words. This order differs from the 0x10
                        // layout, where the current value comes first.
                        if (extraData.Length < 13)
                        {
                            break;
                        }
                        int alarmTypeToInt = extraData[0];
                        //up
                        long alarmUp = Common.SwapUInt32(BitConverter.ToUInt32(extraData, 1));

                        long alarmCurrent = Common.SwapUInt32(BitConverter.ToUInt32(extraData, 5));

                        long alarmDown = Common.SwapUInt32(BitConverter.ToUInt32(extraData, 9));

                        double alarmUpNew = 0.0;
                        double alarmDownNew = 0.0;
                        double alarmCurrentNew = 0.0;
                        // Types 1 and 2 are scaled to tenths, and type 1 is also reduced by 50,
                        // before the threshold comparison. For example, upper 800 and current 850
                        // become 30.0 and 35.0.
                        if (alarmTypeToInt == 1 || alarmTypeToInt == 2)
                        {
                            alarmUpNew = alarmUp * 0.1;
                            alarmDownNew = alarmDown * 0.1;
                            alarmCurrentNew = alarmCurrent * 0.1;
                            alarmUpNew = Math.Round(alarmUpNew, 1);
                            alarmDownNew = Math.Round(alarmDownNew, 1);
                            alarmCurrentNew = Math.Round(alarmCurrentNew, 1);
                            if (alarmTypeToInt == 1)
                            {
                                alarmUpNew = alarmUpNew - 50;
                                alarmDownNew = alarmDownNew - 50;
                                alarmCurrentNew = alarmCurrentNew - 50;
                                alarmMsg = "Temperature";
                            }
                            else
                            {
                                alarmMsg = "Humidity";
                            }
                        }
                        else if (alarmTypeToInt == 3)
                        {
                            alarmUpNew = alarmUp;
                            alarmDownNew = alarmDown;
                            alarmCurrentNew = alarmCurrent;
                            alarmMsg = "Illuminance";
                        }
                        else if (alarmTypeToInt == 4)
                        {
                            alarmUpNew = alarmUp;
                            alarmDownNew = alarmDown;
                            alarmCurrentNew = alarmCurrent;
                            alarmMsg = "Air Pressure";
                        }
                        // Both comparisons run, so a current value that is below the lower
                        // threshold and above the upper one gets both prefixes, with High first.
                        if (alarmCurrentNew < alarmDownNew)
                        {
                            alarmMsg = "Low " + alarmMsg;
                        }

                        if (alarmCurrentNew > alarmUpNew)
                        {
                            alarmMsg = "High " + alarmMsg;
                        }

                        // Types 3 and 4 print the raw words, which equal the copies used in the
                        // comparison. Any other type stores an empty AlarmInfo.
                        if (alarmTypeToInt == 1 || alarmTypeToInt == 2)
                        {
                            alarmTempInfo = string.Format("Name:{0},Up:{1},Current:{2},Down:{3}", alarmMsg, alarmUpNew, alarmCurrentNew, alarmDownNew);
                        }
                        else if (alarmTypeToInt == 3 || alarmTypeToInt == 4)
                        {

                            alarmTempInfo = string.Format("Name:{0},Up:{1},Current:{2},Down:{3}", alarmMsg, alarmUp, alarmCurrent, alarmDown);
                        }
                        location.AlarmInfo = alarmTempInfo;
                        break;
                    //network type
                    case 0xF4:
                        if (extraData.Length < 1)
                        {
                            break;
                        }
                        location.NetworkType = extraData[0];
                        break;

                    //Illuminance
                    case 0xF5:
                        if (extraData.Length < 2)
                        {
                            break;
                        }
                        // The 0xF5 to 0xF9 tags mirror the nested 0x13 to 0x16 tags but fill the
                        // non-Extra properties.
                        location.Illuminance = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 0));
                        break;

                    // Air Pressure
                    case 0xF6:
                        if (extraData.Length < 2)
                        {
                            break;
                        }
                        location.AirPressure = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 0));
                        break;
                    // Humidity
                    case 0xF7:
                        if (extraData.Length < 2)
                        {
                            break;
                        }
                        int humidityTemp = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 0));
                        double humidityTempDouble = humidityTemp * 0.1;
                        humidityTempDouble = Math.Round(humidityTempDouble, 1);


                        location.Humidity = humidityTempDouble;
                        break;
                    //Temperature
                    case 0xF8:
                        if (extraData.Length < 2)
                        {
                            break;
                        }
                        int temperatureTemp = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 0));
                        double temperatureTempDouble = temperatureTemp * 0.1;
                        temperatureTempDouble = Math.Round(temperatureTempDouble, 1);
                        // Rounded to tenths first and then shifted, so raw 700 gives 70.0 and then
                        // 20.0.
                        temperatureTempDouble = temperatureTempDouble - 50;


                        location.Temperature = temperatureTempDouble;
                        break;
                    //protocol version
                    case 0xF9:
                        if (extraData.Length < 2)
                        {
                            break;
                        }
                        location.ProtocolVersion = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 0));
                        break;
                    case 0xFA:
                        //gyroscope
                        if (extraData.Length < 6)
                        {
                            break;
                        }
                        int x = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 0));
                        int y = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 2));
                        int z = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 4));

                        // Each axis is a 16-bit two's-complement value, so 65535 becomes -1 and
                        // 32768 becomes -32768.
                        x = 32768 <= x ? x - 65536 : x;
                        y = 32768 <= y ? y - 65536 : y;
                        z = 32768 <= z ? z - 65536 : z;
                        // Stored as "x,y,z", for example "-1,0,12".
                        location.Gyroscope = String.Format("{0},{1},{2}", x, y, z);
                        break;
                    case 0xFB:
                        //箱体名称
                        String containerName = Encoding.UTF8.GetString(extraData);
                        // NUL padding is removed from the decoded name.
                        containerName = containerName.Replace("\0", "");
                        location.ContainerName = containerName;
                        break;
                    // The fence ID is the first value byte.
                    case 0xFC:
                        //电子围栏ID
                        location.FenceId = extraData[0];
                        break;
                    case 0xFD:
                        //基站信息

                        //mcc
                        if (extraData.Length < 2)
                        {
                            break;
                        }
                        // MCC is always the first two bytes, and the rest depends on the total
                        // length. A 9-byte value holds a one-byte MNC, a four-byte cell ID at 3
                        // and a two-byte LAC at 7.
                        location.MCC = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 0));
                        if (extraData.Length == 9)
                        {
                            location.MNC = extraData[2];
                            location.CELLID = Common.SwapUInt32(BitConverter.ToUInt32(extraData, 3));
                            location.LAC = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 7));
                        }
                        else
                        {
                            if (extraData.Length < 10)
                            {
                                break;
                            }
                            // Any other length needs at least 10 bytes for a two-byte MNC and a
                            // four-byte cell ID at 4. Lengths 2 to 8 set only MCC.
                            location.MNC = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 2));
                            location.CELLID = Common.SwapUInt32(BitConverter.ToUInt32(extraData, 4));
                            // A 12-byte value carries a four-byte LAC at 8; any other length of 10
                            // or more uses a two-byte LAC there.
                            if (extraData.Length == 12)
                            {
                                long lac = Common.SwapUInt32(BitConverter.ToUInt32(extraData, 8));
                                location.LAC = (int)lac;
                            }
                            else
                            {
                                location.LAC = Common.SwapUInt16(BitConverter.ToUInt16(extraData, 8));
                            }
                        }
                        break;
                    case 0xFE:
                        //里程数 
                        if (extraData.Length < 4)
                        {
                            break;
                        }
                        // Mileage is the raw four-byte word with no scaling.
                        location.Mileage = Common.SwapUInt32(BitConverter.ToUInt32(extraData, 0));
                        break;
                    default:
                        //未知的拓张码
                        break;
                }
            }
        }
        /// <summary>
        /// 温度解析
        /// </summary>
        /// <param name="temperatureInt"></param>
        private static double parseTemperature(int temperatureInt)
        {
            if (temperatureInt == 0xFFFF)
            {
                return -1000;
            }

            //解析温度 负数处理
            double temperature = ((short)(temperatureInt << 4) >> 4) * 0.1;
            //高四位为0为正温度，1为负温度
            if ((temperatureInt >> 12) > 0)
            {
                temperature = -temperature;
            }
            return temperature;
        }

        /// <summary>
        /// 平台公共应答指令
        /// code 0：成功 1 :失败 2 :报文错误 3 :不支持
        /// </summary>
        /// <param name="terminalNumArr"></param>
        /// <param name="msgFlowId"></param>
        /// <returns></returns>
        public static string replyBinaryMessage(byte[] terminalNumArr, int msgFlowId)
        {
            // Builds the acknowledgement for a location message and returns it as a hex string
            // from Common.ByteToHexStr. The header is message ID 8001, body-properties word 0005,
            // the device's six ID bytes and a random serial number. The five-byte body is the
            // acknowledged serial number, the acknowledged message ID 0200 and a result byte of 0.
            List<byte> byteList = new List<byte>();
            //消息头  2字节 消息ID word
            //平台通用应答

            byteList.AddRange(Common.HexStringToBytes("8001"));
            //消息体属性 word 
            byteList.AddRange(Common.HexStringToBytes("0005"));

            //终端手机号 BCD 6字节
            byteList.AddRange(terminalNumArr);
            //消息流水号 word
            byteList.AddRange( Common.ShortToBytes(Common.RandomNumber(0,65534)));
            //消息体 
            //应答流水号 word  
            byteList.AddRange(Common.ShortToBytes((short)msgFlowId));

            //ID DATA
            //结果 0 
            byteList.AddRange(Common.HexStringToBytes("0200"));

            //check code
            byteList.Add(0);
            // The zero added just above is the result byte that completes the five-byte body. The
            // check byte is Common.xor over everything from the message ID on, so it must be
            // appended after the body and before escaping.
            byteList.Add(Common.xor(byteList));
            // Escaping covers header, body and check byte, so a check byte of 0x7E cannot be
            // mistaken for a flag.
            byte[] messageByteArr = Common.escape(byteList);
            // ---- 组包  标志位(1byte)+消息头+消息体+校验码+标志位(1byte)
            List<byte> repdata = new List<byte>();
            // The flags are added after escaping so that they stay literal 0x7E bytes.
            repdata.Add(0x7e);
            repdata.AddRange(messageByteArr);
            repdata.Add(0x7e);
            return Common.ByteToHexStr(repdata.ToArray());
        }
        /// <summary>
        /// reply base2 message
        /// </summary>
        /// <param name="itemList"></param>
        /// <returns></returns>
        public static string replyBASE2Message(string[] itemList)
        {
            // Echoes the first five fields of the request and appends the current UTC time as
            // yyyyMMddHHmmss inside parentheses. Any exception, such as a list with fewer than
            // five items, yields an empty string. DataParser calls this only with at least six
            // fields.
            try
            {
                //($UNIT,$BUSINESSTYPE,$VERSION,$IMEI,DATATYPE,$TIME#) 
                //TIME 为终端数据产生时间  终端时间为GMT时间

                return string.Format("({0},{1},{2},{3},{4},{5})", itemList[0], itemList[1], itemList[2], itemList[3], itemList[4], DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Maps the alarm word to one AlarmTypeEnum value by priority. The conditions are tested in
        /// order and the first true one wins, so with bits 2 and 3 both set only ALARM_1 is
        /// returned. Paired bits count only when exactly one of the two is set: bits 10 and 11 both
        /// set match neither ALARM_4 nor ALARM_5.
        /// </summary>
        private static int parseAlarm(long alarmFlag)
        {
            // -1 is returned when no tested bit or pair matches, including an alarm word of zero.
            int finalResult = -1;
            if (Common.getBitValue(alarmFlag, 2) == 1)
            {
                //601
                finalResult = (int)AlarmTypeEnum.ALARM_1;
            }
            else if (Common.getBitValue(alarmFlag, 3) == 1)
            {
                //703
                finalResult = (int)AlarmTypeEnum.ALARM_2;
            }
            else if (Common.getBitValue(alarmFlag, 7) == 1)
            {
                //7
                finalResult = (int)AlarmTypeEnum.ALARM_3;
            }
            else if (Common.getBitValue(alarmFlag, 11) == 1 && Common.getBitValue(alarmFlag, 10) == 0)
            {
                //8
                finalResult = (int)AlarmTypeEnum.ALARM_4;
            }
            else if (Common.getBitValue(alarmFlag, 11) == 0 && Common.getBitValue(alarmFlag, 10) == 1)
            {
                //8
                finalResult = (int)AlarmTypeEnum.ALARM_5;
            }
            else if (Common.getBitValue(alarmFlag, 13) == 1 && Common.getBitValue(alarmFlag, 12) == 0)
            {
                //9
                finalResult = (int)AlarmTypeEnum.ALARM_6;
            }
            else if (Common.getBitValue(alarmFlag, 13) == 0 && Common.getBitValue(alarmFlag, 12) == 1)
            {
                //9
                finalResult = (int)AlarmTypeEnum.ALARM_7;
            }
            else if (Common.getBitValue(alarmFlag, 16) == 1)
            {
                //12
                finalResult = (int)AlarmTypeEnum.ALARM_8;
            }
            else if (Common.getBitValue(alarmFlag, 25) == 1 && Common.getBitValue(alarmFlag, 24) == 0)
            {
                //glass
                finalResult = (int)AlarmTypeEnum.ALARM_9;
            }
            else if (Common.getBitValue(alarmFlag, 25) == 0 && Common.getBitValue(alarmFlag, 24) == 1)
            {
                //glass
                finalResult = (int)AlarmTypeEnum.ALARM_10;
            }
            else if (Common.getBitValue(alarmFlag, 27) == 1 && Common.getBitValue(alarmFlag, 26) == 0)
            {
                //high temperature 
                finalResult = (int)AlarmTypeEnum.ALARM_11;
            }
            else if (Common.getBitValue(alarmFlag, 27) == 0 && Common.getBitValue(alarmFlag, 26) == 1)
            {
                finalResult = (int)AlarmTypeEnum.ALARM_12;
            }
            else if (Common.getBitValue(alarmFlag, 29) == 1)
            {
                finalResult = (int)AlarmTypeEnum.ALARM_13;
            }

            return finalResult;
        }
    } //end
}
