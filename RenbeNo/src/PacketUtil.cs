/*
 * Turns a 7E-framed binary terminal frame into a LocationData object and builds the replies the
 * terminal expects. decodePacket finds the closing flag and hands the raw bytes to unescape. The
 * caller then reads the header and passes the body to parseLocationBody. That method decodes the
 * first 35 bytes as a fixed block and hands any tail to parseExtraInfo as ID-length-value records,
 * while parseAlarm picks one alarm from a status word. replyBinaryMessage and replyBASE2Message
 * build the binary and text acknowledgements, and the class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RenbeNo
{
    public class PacketUtil
    {
        //The parsed data are as follows:
        //7e  0000   8100   004d910700010009  0001   00       010000285566778899aabbccddeeff00010101889901   7e
        //7e  16bit  16bit  msgBodyLength    16bit  16bit    msgBody flag is not escaped CheckSum   random   7e
        //1). header
        //   	   -1 Start flag - fixed 7e
        //   	   0 terminating flag - fixed is 7e
        //2). After the transfer of data, parse the original packet content. Starting from the message header, because there is no 7e in the data, so you can scan for 7e to locate the original packet.
        //       msgId                          = packet[ 1: 3)  byte    short type 16bit ID
        //       msgBodyProps               = packet[ 3: 5)  byte    short 16-bit attribute
        //       deviceId                         = packet[ 5: 11) byte[6] device id 48bit
        //       msgFlowId                      = packet[11, 12) byte    16-bit message stream number
        //       msgBody                        = packet[12, msgBodyProps.msglength+12) msgBody
        //       checkSum                      = packet[msgBodyProps.msglength + 12, msgBodyProps.msglength + 12] byte    check code

        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="bytes">bodys</param>
        public static byte[] decodePacket(byte[] bytes)
        {
            //escape restore
            byte[] temp = bytes.Skip(1).Take(bytes.Length - 1).ToArray();
            // Searches past the opening byte, so index is the closing 7E's position in the
            // original array minus one: for 7E 01 02 03 7E, temp is 01 02 03 7E and index is 3.
            int index = Common.BytesIndexOf(temp, 0x7e);
            // A missing closing flag gives -1, which a one-byte input also gives, and the frame 7E
            // 7E gives 0; both return null, which the caller treats as an incomplete frame and
            // keeps for the next chunk.
            if (index <= 0)
            {
                return null;
            }
            // Unescapes the original array, not temp, over raw positions 0 to index-1. The result
            // keeps the opening 7E at index 0, which is why callers read the message ID from
            // offset 1, and stops before the byte just ahead of the closing flag: 7E 01 02 03 7E
            // returns 7E 01 02.
            List<byte> transBytes = unescape(bytes, index);
            return transBytes.ToArray();
        }

        #region unescape binary
        /// <summary>
        /// unescape binary
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="bodyLen"></param>
        /// <returns></returns>
        public static List<byte> unescape(byte[] bytes, int bodyLen)
        {
            int index = 0;
            List<byte> transBytes = new List<byte>();
            // bodyLen counts raw, still-escaped positions, not output bytes; an escape pair
            // starting at bodyLen-1 still consumes its second byte, because the follower check is
            // against the array length rather than bodyLen.
            while (index < bodyLen)
            {
                byte b = bytes[index];
                //77 01 7d 01 02 02
                //01  7d01->7d   7d02->7e
                if (b == 0x7d && index + 1 < bytes.Length)
                {
                    byte nb = bytes[index + 1];
                    // Only 7D 01 and 7D 02 are escape pairs, so 7D 01 7D 02 41 becomes 7D 7E 41;
                    // after a 7D, any other byte is copied together with the 7D, and both are
                    // still consumed.
                    if (nb == 0x01)
                    {
                        transBytes.Add(0x7d);
                    }
                    else if (nb == 0x02)
                    {
                        transBytes.Add(0x7e);
                    }
                    else
                    {
                        transBytes.Add(b);
                        transBytes.Add(nb);
                    }
                    index = index + 2;
                }
                else
                {
                    // A 7D in the array's last position has no follower and is copied as a plain
                    // byte.
                    transBytes.Add(b);
                    index++;
                }
            }
            return transBytes;
        }
        #endregion

        #region 解析位置信息数据
        /// <summary>
        /// 解析位置信息，返回实体
        /// </summary>
        /// <param name="msgBodyBuf">位置包体</param>
        /// <returns></returns>
        public static LocationData parseLocationBody(byte[] msgBodyBuf)
        {
            // The fixed block is laid out by offset. Bytes 0-5 hold the time, each byte's two hex
            // digits filling two places of ddMMyyHHmmss, and 6-14 the position. Then come speed,
            // direction, GSM signal and satellite count at 15-18, mileage at 19-22, battery at 23,
            // cell ID at 24-27, LAC at 28-29, wake source at 30, and two status words at 31-32 and
            // 33-34.
            if (msgBodyBuf == null || msgBodyBuf.Length < 35)
            {
                return null;
            }
            //UTC日期 gps时间
            DateTime gpsTime = Common.GetDataTime(msgBodyBuf.Skip(0).Take(6).ToArray());
            // Latitude takes bytes 6-9 and longitude bytes 10-14, each read as hex digits: three
            // for degrees, the rest for minutes in ten-thousandths. Latitude bytes 02 23 45 67
            // give 2 degrees and 23.4567 minutes, so 2.390945. Longitude's hex text is cut to nine
            // digits, so the last byte's low nibble is left out and carries the type, south and
            // west flags.
            LatLon latLon = Common.GetLatLon(msgBodyBuf.Skip(6).Take(9).ToArray());
            var latitude = latLon.Latitude;
            var longitude = latLon.Longitude;
            var locationType = latLon.LocationType;
            //速度
            double speed = (int)(msgBodyBuf[15] * 1.85);
            //方位 0~29 (作废)
            var direction = msgBodyBuf[16] * 2;
            //GSM网络信号
            var GSMSignal = msgBodyBuf[17];
            //GPS卫星数量
            var gpsSignal = msgBodyBuf[18];
            //里程
            var mileage = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 19));
            //电量 0~100 或外接电源定义
            var battery = msgBodyBuf[23];
            //CELL ID码
            var cellId = Common.SwapUInt32(BitConverter.ToUInt32(msgBodyBuf, 24));
            //LAC码
            var lac = Common.SwapUInt16(BitConverter.ToUInt16(msgBodyBuf, 28));
            //唤醒来源  1 基站定位 2 GPS定位 3 外部加速震动 4 充电震动  5 盗撬震动 6手机开锁 7 未知
            var awaken = msgBodyBuf[30];
            // Both status words are read big-endian on a little-endian host; deviceStatus feeds
            // the lock, cover and rope bits below, and extendDeviceStatus only feeds parseAlarm.
            int deviceStatus = Common.SwapUInt16(BitConverter.ToUInt16(msgBodyBuf, 31));
            int extendDeviceStatus = Common.SwapUInt16(BitConverter.ToUInt16(msgBodyBuf, 33));
            //电池震动
            int batteryStatus = Common.getBitValue(deviceStatus, 1);
            //后备箱
            int backCover = Common.getBitValue(deviceStatus, 2);
            //Motor电机锁锁状态
            int lockMotor = Common.getBitValue(deviceStatus, 4);
            //按键锁车
            int lockButton = Common.getBitValue(deviceStatus, 5);
            // Ble锁状态
            int bleStatus = Common.getBitValue(deviceStatus, 11);
            //钢丝绳状态
            int lockRope = Common.getBitValue(deviceStatus, 12);
            //锁盗撬状态
            int lockBroken = Common.getBitValue(deviceStatus, 13);

            LocationData locationData = new LocationData();
            locationData.GpsTime = gpsTime;
            locationData.Latitude = latitude;
            locationData.Longitude = longitude;
            locationData.LocationType = locationType;
            // Speed is the raw byte times 1.85, truncated toward zero: a raw 20 gives 37.
            locationData.Speed = (int)speed;
            // Direction is the raw byte doubled, so 90 gives 180, and the largest byte, 255, gives
            // 510.
            locationData.Direction = direction;

            locationData.Alarm = parseAlarm(extendDeviceStatus);
            locationData.BatteryStatus = batteryStatus;
            locationData.BackCover = backCover;
            locationData.LockMotor = lockMotor;
            locationData.LockBroken = lockBroken;
            locationData.LockButton = lockButton;

            //（解锁的判断方式）
            if (lockMotor == 1 || lockButton == 1)
            {
                // The motor bit (4) or the button bit (5) alone is enough to mark the lock as
                // open; only when both are clear is it 0.
                locationData.LockStatus = 1;  //解锁
            }
            else
            {
                locationData.LockStatus = 0; //上锁
            }

            locationData.BleStatus = bleStatus;
            locationData.LockRope = lockRope;
            locationData.LAC = lac;
            locationData.CELLID = cellId;
            locationData.GSMSignal = GSMSignal;
            locationData.GpsSignal = gpsSignal;
            // Mileage is the big-endian uint32 at offsets 19-22, so 00 00 01 00 gives 256; the
            // long field holds the full unsigned range.
            locationData.Mileage = mileage;
            // This wake source comes from the fixed block, but a later 0x10 extra record
            // overwrites it.
            locationData.Awaken = awaken;

            //电池电量            
            if (battery == 0xaa)
            {
                //充电
                locationData.ChargeStatus = 1;
            }
            else if (battery == 0xab)
            {
                locationData.ChargeStatus = 2;
            }
            else
            {
                // Any byte other than 0xAA (ChargeStatus 1) or 0xAB (ChargeStatus 2) is taken as
                // the level, even above 100, and ChargeStatus stays 0. For the two markers,
                // Battery stays 0 unless a later 0xD4 record sets it.
                locationData.Battery = battery;
            }

            //附加信息
            if (msgBodyBuf.Length > 35)
            {
                // Everything after the fixed block is parsed as extra records, and fields they set
                // overwrite those filled above.
                byte[] extraInfoArr = msgBodyBuf.Skip(35).Take(msgBodyBuf.Length - 35).ToArray();
                parseExtraInfo(extraInfoArr, locationData);
            }

            return locationData;
        }

        /// <summary>
        /// 解析附加信息
        /// </summary>
        /// <param name="msgBody">位置信息包体</param>
        /// <param name="location">解析后的数据</param>
        private static void parseExtraInfo(byte[] msgBody, LocationData location)
        {
            byte[] extraInfoBuf = null;
            // Each record is a 1-byte ID, a 1-byte length and that many value bytes; the loop
            // needs the two header bytes and ends quietly on a single trailing byte.
            while (msgBody.Length > 1)
            {
                //额外消息ID
                int msgExtraId = msgBody[0];
                // If the declared length runs past the remaining bytes, parsing stops and every
                // later record is dropped, while records already applied stay in place.
                int extraLen = msgBody[1];

                //判断是否解析额外信息包列表数据  若该消息包数据已经拿去 大于消息长度标记说明不是完整
                if (msgBody.Length - 2 < extraLen)
                {
                    //不是该消息包范围内 跳出
                    return;
                }

                //继续截取数据包的内容 消息ID以及消息长度(2byte)
                extraInfoBuf = msgBody.Skip(2).Take(extraLen).ToArray();
                // Drops the header and the value just read; a zero-length record still advances by
                // two bytes, so the loop always makes progress.
                msgBody = msgBody.Skip(2 + extraLen).Take(msgBody.Length - (2 + extraLen)).ToArray();

                // Each case checks its own minimum length and skips a value that is too short
                // without stopping the loop, while unknown IDs, 0xFD and 0xFE are read past and
                // ignored. For example, 02 02 01 F4 sets the altitude to 500.
                switch (msgExtraId)
                {
                    case 0x02: //海拔高度
                        if (extraInfoBuf.Length < 2)
                            break;
                        location.Altitude = Common.SwapUInt16(BitConverter.ToUInt16(extraInfoBuf, 0));
                        break;
                    case 0x10: //唤醒来源
                        if (extraInfoBuf.Length < 1)
                            break;
                        location.Awaken = extraInfoBuf[0];
                        break;
                    case 0x0A: //国家代码 网络号码
                        if (extraInfoBuf.Length < 2)
                            break;
                        // A 3-byte value carries a 1-byte MNC and a 4-byte value a 2-byte MNC,
                        // while any other length sets only MCC; 01 CC 00 gives MCC 460 and MNC 0.
                        location.MCC = Common.SwapUInt16(BitConverter.ToUInt16(extraInfoBuf, 0));
                        if (extraInfoBuf.Length == 3)
                        {
                            //2 bytes(Mobile Country Code) + 1 bytes(Mobile Network Code
                            location.MNC = extraInfoBuf[2];
                        }
                        else if (extraInfoBuf.Length == 4)
                        {
                            //2 bytes(Mobile Country Code) + 2 bytes(Mobile Network Code)
                            location.MNC = Common.SwapUInt16(BitConverter.ToUInt16(extraInfoBuf, 2));
                        }
                        break;
                    case 0x0B: //开锁事件
                        if (extraInfoBuf.Length < 1)
                            break;
                        // A LockEvent is attached for every 0x0B record of at least one byte. For
                        // a type that no branch below handles, only Type is set, and UnLockStatus
                        // stays 0 and FenceId -1.
                        LockEvent unLockEvent = new LockEvent();
                        int unLockType = extraInfoBuf[0];
                        unLockEvent.Type = unLockType;
                        if (unLockType == 0x01 || unLockType == 0x02 || unLockType == 0x03 || unLockType == 0x05 ||
                           unLockType == 0x1e || unLockType == 0x1f)
                        {
                            //0x01--ble开锁 0x02--gprs A 开锁 1x03--gps开锁 0x1e--手机ble开锁 0x1f--手机gprs开锁
                            byte[] passwordArr = extraInfoBuf.Skip(1).Take(6).ToArray();
                            // Each password byte becomes the char with the same code, so 31 32 33
                            // 34 35 36 gives "123456"; a value with fewer than six bytes after the
                            // type gives a shorter password.
                            unLockEvent.Password = Common.ByteToASCII(passwordArr);
                            // The fence byte at offset 7 is optional, and without it UnLockStatus
                            // stays 0.
                            if (extraInfoBuf.Length > 7)
                            {
                                // 0xFF means the unlock happened outside a fence and counts as
                                // failed; any other fence byte counts as success, but FenceId is
                                // only stored for 1 to 99 and otherwise stays -1.
                                int fenceId = extraInfoBuf[7];
                                //电子围栏ID 用于电子围栏匹配 开锁处于电子围栏外  值为 FF
                                if (fenceId == 0xff)
                                {
                                    unLockEvent.UnLockStatus = 0;
                                }
                                else
                                {
                                    if (fenceId > 0 && fenceId < 100)
                                    {
                                        unLockEvent.FenceId = fenceId;
                                    }
                                    unLockEvent.UnLockStatus = 1;
                                }
                            }
                        }
                        else if (unLockType == 0x06 || unLockType == 0x07 || unLockType == 0x08 ||
                                 unLockType == 0x10 || unLockType == 0x11 || unLockType == 0x18 ||
                                 unLockType == 0x19 || unLockType == 0x20 || unLockType == 0x28 ||
                                 unLockType == 0x29)
                        {
                            //0x06 --临时用车模式下 ble开锁
                            //0x07 --临时用车模式下 gprs A开锁
                            //0x08 --临时用车模式下 gps B开锁
                            //0x10 --常规模式下 GPS B 开锁
                            //0x11 --常规模式下 GPRS A 开锁
                            //0x18 --TSP 解锁 0x19 --后台修改蓝牙密码帮助 0x20 --TSP 解锁
                            //0x28 --零时用车模式 手机 GPRS 开锁 0x29 --零时用车模式 手机 GPS 开锁
                            byte[] passwordArr = extraInfoBuf.Skip(1).Take(6).ToArray();
                            unLockEvent.Password = Common.ByteToASCII(passwordArr);
                            // These modes report a password but always leave the status at failed.
                            unLockEvent.UnLockStatus = 0;
                        }
                        else if (unLockType == 0x22) //RFID刷卡主动开锁
                        {
                            // 卡号   四字节
                            if (extraInfoBuf.Length >= 5)
                            {
                                // The card number is the big-endian uint32 at offsets 1-4, shown
                                // as ten zero-padded decimal digits, so 00 01 E2 40 gives
                                // "0000123456"; a zero number leaves CardNo unset.
                                var cardNo = Common.SwapUInt32(BitConverter.ToUInt32(extraInfoBuf, 1));
                                if (cardNo != 0)
                                {
                                    unLockEvent.CardNo = cardNo.ToString().PadLeft(10, '0');
                                }
                            }
                            // Same fence rule as the password types, but here the fence byte sits
                            // at offset 5.
                            if (extraInfoBuf.Length > 5)
                            {
                                //电子围栏ID
                                int fenceId = extraInfoBuf[5];
                                //开锁处于电子围栏外 FF
                                if (fenceId == 0xff)
                                {
                                    unLockEvent.UnLockStatus = 0;
                                }
                                else
                                {
                                    if (fenceId > 0 && fenceId < 100)
                                    {
                                        unLockEvent.FenceId = fenceId;
                                    }
                                    unLockEvent.UnLockStatus = 1;
                                }
                            }
                        }
                        else if (unLockType == 0x23 || unLockType == 0x2a || unLockType == 0x2b)
                        {
                            //卡片开锁 临时用车模式下开锁
                            if (extraInfoBuf.Length >= 5)
                            {
                                // These card types read only the card number, so UnLockStatus
                                // stays 0 and FenceId -1.
                                var cardNo = Common.SwapUInt32(BitConverter.ToUInt32(extraInfoBuf, 1));
                                if (cardNo != 0)
                                {
                                    unLockEvent.CardNo = cardNo.ToString().PadLeft(10, '0');
                                }
                            }
                        }
                        location.LockEvent = unLockEvent;
                        break;

                    case 0x0C:
                        //陀螺仪数据  X轴 2byte Y轴 2byte Z 轴 2byte
                        if (extraInfoBuf.Length < 6)
                            break;
                        // Each axis is a big-endian 16-bit value, and the string lists them in
                        // X,Y,Z order, so FF FE 00 0A 00 00 gives "-2,10,0".
                        int x = Common.SwapUInt16(BitConverter.ToUInt16(extraInfoBuf, 0));
                        int y = Common.SwapUInt16(BitConverter.ToUInt16(extraInfoBuf, 2));
                        int z = Common.SwapUInt16(BitConverter.ToUInt16(extraInfoBuf, 4));
                        // Converts to signed 16-bit, so 0x8000 becomes -32768.
                        x = x >= 32768 ? x - 65536 : x;
                        y = y >= 32768 ? y - 65536 : y;
                        z = z >= 32768 ? z - 65536 : z;
                        location.Gyroscope = string.Format("{0},{1},{2}", x, y, z);
                        break;

                    case 0xD4: //电量剩余  0-100
                        if (extraInfoBuf.Length < 1)
                            break;
                        // Overwrites the level from the fixed block, including the 0 left there
                        // for the charge markers.
                        int electricity = extraInfoBuf[0];
                        //电池电量
                        location.Battery = electricity;
                        break;

                    case 0xD5:  //电池电压
                        if (extraInfoBuf.Length < 2)
                            break;
                        int voltage = Common.SwapUInt16(BitConverter.ToUInt16(extraInfoBuf, 0));
                        // The raw value is in hundredths of a volt, so 01 72 is 370, giving about
                        // 3.7.
                        location.Voltage = voltage * 0.01;
                        break;

                    case 0xE7:  //事件ID
                        if (extraInfoBuf.Length < 4)
                            break;
                        location.CameraEventFlowID = Common.SwapUInt32(BitConverter.ToUInt32(extraInfoBuf, 0));
                        break;

                    case 0xF2:  //IMEI
                        // Takes the whole value as UTF-8 text with no length check, and a
                        // zero-length record yields an empty string.
                        location.IMEI = System.Text.Encoding.UTF8.GetString(extraInfoBuf);
                        break;

                    case 0xF4:  //2G/4G
                        if (extraInfoBuf.Length < 1)
                            break;
                        location.NetworkType = extraInfoBuf[0]; //1-2G 2-4GLTE
                        break;

                    case 0xFD:
                        break;

                    case 0xFC: //围栏编号
                        if (extraInfoBuf.Length < 1)
                            break;
                        location.FenceId = extraInfoBuf[0]; //电子围栏ID  0 无电子围栏 		1-99电子围栏编号
                        break;

                    case 0xFE:
                        break;

                    default:
                        break;
                }
            }
        }

        #endregion

        #region 解析温度
        /// <summary>
        /// 解析温度
        /// </summary>
        /// <param name="temperatureInt"></param>
        /// <returns></returns>
        private static double parseTemperature(int temperatureInt)
        {
            if (temperatureInt == 0xffff)
            {
                return -1000;
            }
            double temperature;
            if (temperatureInt >> 12 > 0)
            {
                temperature = -(((short)(temperatureInt << 4)) >> 4) * 0.1;
            }
            else
            {
                temperature = (((short)(temperatureInt << 4)) >> 4) * 0.1;
            }
            return temperature;
        }
        #endregion

        #region 回复数据
        /// <summary>
        /// 位置包回复
        /// </summary>
        /// <returns></returns>
        public static string replyBinaryMessage(byte[] terminalNumArr, int msgFlowId, int msgId)
        {
            // The byte after the terminal number is the incoming flow number plus one, cut to 8
            // bits, so 255 wraps to 0.
            byte softVersion = (byte)(msgFlowId + 1); //后台版本号-自编自定义
            byte[] softVersionArr = { softVersion };

            // Before escaping, the reply is 44 01, 00 03, the six terminal bytes, that byte, the
            // message ID and a 00 status, then an XOR of all the bytes before it.
            List<byte> bytelist = new List<byte>();
            //首标志识别
            bytelist.AddRange(Common.HexStringToBytes("4401"));
            //终端号--设备号
            bytelist.AddRange(Common.HexStringToBytes("0003"));  //协议长度03
            bytelist.AddRange(terminalNumArr);  //6byte
            bytelist.AddRange(softVersionArr);
            // ShortToBytes puts the high byte first, so ID 0x5501 is sent as 55 01.
            bytelist.AddRange(Common.ShortToBytes((short)msgId));
            //"00" 成功标志
            bytelist.Add(0x00);
            //异或校验
            bytelist.Add(Common.xor(bytelist)); //校验码是根据转义还原后的消息计算获得，

            //escape  0x7E 转换为 0x7D 0x02，0x7D 转换为 0x7D 0x01
            Byte[] escArr = Common.escape(bytelist);
            // Escaping runs after the XOR is appended, so a checksum of 7E or 7D is escaped too,
            // and the flags are added afterwards so they stay unescaped.
            List<byte> bytelists = new List<byte>();
            bytelists.Add(0x7e);  //首尾标志
            bytelists.AddRange(escArr);
            bytelists.Add(0x7e);

            // Returned as uppercase hex text with no separators, starting and ending with 7E.
            return Common.ByteToHexStr(bytelists.ToArray()); // 得到位置应答内容
        }


        /// <summary>
        /// 基站对时应答消息回复
        /// </summary>
        /// <param name="itemList"></param>
        /// <returns></returns>
        public static string replyBASE2Message(string[] itemList)
        {
            // Echoes the first five fields and appends the current UTC time as yyyyMMddHHmmss;
            // fewer than five items throw inside the try and produce an empty string.
            try
            {
                //基站校时应答消息数据( (IMEI,BASE2,001,TIME,,UTCtime)
                return string.Format("({0},{1},{2},{3},{4},{5})", itemList[0], itemList[1], itemList[2], itemList[3], itemList[4], DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion

        /// <summary>
        /// Picks one alarm by priority: the lowest set bit among 0, 1, 3 and 5 to 13 wins, bits 2,
        /// 4, 14 and 15 are ignored, and -1 means none. For 0x0802, bits 1 and 11 are set, and
        /// ALARM_2 is returned.
        /// </summary>
        private static int parseAlarm(int alarmFlag)
        {
            var alarm = -1;
            if (Common.getBitValue(alarmFlag, 0) == 1)
            {
                //低电报警
                alarm = (int)AlarmTypeEnum.ALARM_1;
            }
            else if (Common.getBitValue(alarmFlag, 1) == 1)
            {
                //电子围栏告警
                alarm = (int)AlarmTypeEnum.ALARM_2;
            }
            else if (Common.getBitValue(alarmFlag, 3) == 1)
            {
                //冲击报警
                alarm = (int)AlarmTypeEnum.ALARM_3;
            }
            else if (Common.getBitValue(alarmFlag, 5) == 1)
            {
                //SOS 报警
                alarm = (int)AlarmTypeEnum.ALARM_4;
            }
            else if (Common.getBitValue(alarmFlag, 6) == 1)
            {
                //超速报警
                alarm = (int)AlarmTypeEnum.ALARM_5;
            }
            else if (Common.getBitValue(alarmFlag, 7) == 1)
            {
                //疲劳报警
                alarm = (int)AlarmTypeEnum.ALARM_6;
            }
            else if (Common.getBitValue(alarmFlag, 8) == 1)
            {
                // IM-OFFLINE;
                alarm = (int)AlarmTypeEnum.ALARM_7;
            }
            else if (Common.getBitValue(alarmFlag, 9) == 1)
            {
                //手机蓝牙 ok
                alarm = (int)AlarmTypeEnum.ALARM_8;
            }
            else if (Common.getBitValue(alarmFlag, 10) == 1)
            {
                //手机 GPRS ok
                alarm = (int)AlarmTypeEnum.ALARM_9;
            }
            else if (Common.getBitValue(alarmFlag, 11) == 1)
            {
                //盗撬
                alarm = (int)AlarmTypeEnum.ALARM_10;
            }
            else if (Common.getBitValue(alarmFlag, 12) == 1)
            {
                //切割钢丝绳
                alarm = (int)AlarmTypeEnum.ALARM_11;
            }
            else if (Common.getBitValue(alarmFlag, 13) == 1)
            {
                //电机二次锁止
                alarm = (int)AlarmTypeEnum.ALARM_12;
            }
            return alarm;
        }
    }
}
