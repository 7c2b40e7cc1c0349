/*
 * Runs the shared Frame checks against ZenreRix.DataParser.receiveData and adds its alarm order
 * and lock events. It also covers the battery event, Wi-Fi and cell items.
 */
using Newtonsoft.Json.Linq;
using Xunit;
using ZenreRix;

namespace Tests
{
    public class ZenreRixTests
    {
        private static JToken Location(string body)
        {
            return Frame.Location(DataParser.receiveData, Frame.Build("0200", "0007", body));
        }

        [Fact]
        public void LocationReportIsParsedAndAcknowledged()
        {
            var body = Frame.AssertLocationReport(DataParser.receiveData, "00000010", "0000000C");
            Assert.Equal(2, (int)body["Alarm"]);
        }

        [Fact]
        public void OtherMessageIdIsHeartbeatWithoutReply()
        {
            Frame.AssertHeartbeat(DataParser.receiveData, Frame.Build("0002", "0008", ""));
        }

        [Fact]
        public void TextCommandsGetTheirTypeAndBase2TimeIsAnswered()
        {
            Frame.AssertCommands(DataParser.receiveData);
        }

        [Fact]
        public void InputSplitOverTwoCallsIsJoined()
        {
            Frame.AssertSplit(DataParser.receiveData, Frame.Build("0200", "0009", Frame.Fixed()));
        }

        [Fact]
        public void FirstAlarmBitInOrderWins()
        {
            // 0x12 gives 1, not the 2 of 0x10 alone. 0x20800000 gives 18, and 0x00200001 gives -1.
            Assert.Equal(1, (int)Location(Frame.Fixed("00000012"))["Alarm"]);
            Assert.Equal(18, (int)Location(Frame.Fixed("20800000"))["Alarm"]);
            Assert.Equal(-1, (int)Location(Frame.Fixed("00200001"))["Alarm"]);
        }

        [Fact]
        public void LockEventTypesReadPasswordFenceAndCard()
        {
            // Lock events read as in the RenbeNo tests: type, then six ASCII password bytes, then
            // a fence byte when the length allows. A 0xFF fence reads as -1, a four-byte card as
            // ten decimal digits, and an all-zero card as no card number.
            var lockEvent = Location(Frame.Fixed() + "0B0801313233343536" + "05")["LockEvent"];
            Assert.Equal(1, (int)lockEvent["Type"]);
            Assert.Equal("123456", (string)lockEvent["Password"]);
            Assert.Equal(5, (int)lockEvent["FenceId"]);
            Assert.Equal(1, (int)lockEvent["UnLockStatus"]);

            lockEvent = Location(Frame.Fixed() + "0B0802313233343536FF")["LockEvent"];
            Assert.Equal(-1, (int)lockEvent["FenceId"]);
            Assert.Equal(0, (int)lockEvent["UnLockStatus"]);

            lockEvent = Location(Frame.Fixed() + "0B0706313233343536")["LockEvent"];
            Assert.Equal("123456", (string)lockEvent["Password"]);

            lockEvent = Location(Frame.Fixed() + "0B06221234567807")["LockEvent"];
            Assert.Equal("0305419896", (string)lockEvent["CardNo"]);
            Assert.Equal(7, (int)lockEvent["FenceId"]);
            Assert.Equal(1, (int)lockEvent["UnLockStatus"]);

            lockEvent = Location(Frame.Fixed() + "0B052B00000000")["LockEvent"];
            Assert.Null((string)lockEvent["CardNo"]);
        }

        [Fact]
        public void BatteryEventWifiAndCellItems()
        {
            // Item 33 (23 bytes) holds type 01, then two bytes for the three flags below. Voltage
            // 0x04E2 = 1250 reads as 12.5 and current 0xFFFFFF9C = -100 as -1.0. Temperature
            // 0x02EE = 750 reads as (750 - 500) / 10 = 25.0. Then SOC 0xFF gives -1, SOH 0x50
            // gives 80, count 100, vibration 0xFFFE gives -2 and max 1000.
            var body = Location(Frame.Fixed()
                + "331701001904E2FFFFFF9C02EEFF5000000064FFFE000003E8"
                + "E50801AABBCCDDEEFFC4"
                + "32090306112233445566C4"
                + "FD0901CC000000ABCD1234");

            var battery = body["BEvent"];
            Assert.Equal(1, (int)battery["Type"]);
            Assert.Equal(1, (int)battery["JiyaStatus"]);
            Assert.Equal(0, (int)battery["HighTemp"]);
            Assert.Equal(3, (int)battery["BatterChargeProtect"]);
            Assert.Equal(12.5, (double)battery["BatteryVol"], 6);
            Assert.Equal(-1.0, (double)battery["BatteryFlow"], 6);
            Assert.Equal(25.0, (double)battery["BatteryTemp"], 6);
            Assert.Equal(-1, (int)battery["BatterySOC"]);
            Assert.Equal(80, (int)battery["BatterySOH"]);
            Assert.Equal(100, (long)battery["BatteryCount"]);
            Assert.Equal(-2, (int)battery["BatteryVibValue"]);
            Assert.Equal(1000, (long)battery["BatteryMax"]);

            // E5 holds a leading 01, six BSSID bytes and RSSI 0xC4, read signed as -60. Item 32
            // holds one byte before channel 6, then a BSSID and the same RSSI, and fills
            // ChannelNumber and WIFIInfo.
            var wifi = Assert.Single(body["WifiList"]);
            Assert.Equal("AA:BB:CC:DD:EE:FF", (string)wifi["BssId"]);
            Assert.Equal(-60, (int)wifi["Rssi"]);
            Assert.Equal(6, (int)body["ChannelNumber"]);
            Assert.Equal("11:22:33:44:55:66", (string)body["WIFIInfo"]["BssId"]);
            Assert.Equal(-60, (int)body["WIFIInfo"]["Rssi"]);

            // FD with length 9 reads as in the BraroMex tests: MCC 0x01CC = 460, a one-byte MNC, a
            // four-byte cell 0xABCD and a two-byte LAC 0x1234.
            Assert.Equal(460, (int)body["MCC"]);
            Assert.Equal(0, (int)body["MNC"]);
            Assert.Equal(43981, (long)body["CELLID"]);
            Assert.Equal(4660, (int)body["LAC"]);
        }

        [Fact]
        public void UnmarkedOrShortInputGivesNull()
        {
            Frame.AssertUnmarkedOrShortCommandGivesNull(DataParser.receiveData);
        }
    }
}
