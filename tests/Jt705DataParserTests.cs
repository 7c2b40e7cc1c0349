/*
 * Runs the shared Frame checks against Jt705DataParser.DataParser.receiveData and adds its alarm
 * order and lock events. It also covers the posture, backup battery, error code, cell and
 * container items.
 */
using Jt705DataParser;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class Jt705DataParserTests
    {
        private static JToken Location(string body)
        {
            return Frame.Location(DataParser.receiveData, Frame.Build("0200", "0007", body));
        }

        [Fact]
        public void LocationReportIsParsedAndAcknowledged()
        {
            // Alarm bit 0x10 alone gives code 2, and status 0000008C also gives MainBatteryStatus
            // 1.
            var body = Frame.AssertLocationReport(DataParser.receiveData, "00000010", "0000008C");
            Assert.Equal(2, (int)body["Alarm"]);
            Assert.Equal(1, (int)body["MainBatteryStatus"]);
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
        public void FirstAlarmInOrderWinsWithBits13To15AsOneCode()
        {
            // 0x12 gives 1, not the 2 of 0x10 alone. In the next three cases bits 13 to 15 hold 3,
            // 5 and 6, and each gives that value plus 8. 0x0E000401 gives -1.
            Assert.Equal(0x01, (int)Location(Frame.Fixed("00000012"))["Alarm"]);
            Assert.Equal(0x0B, (int)Location(Frame.Fixed("00016000"))["Alarm"]);
            Assert.Equal(0x0D, (int)Location(Frame.Fixed("0000A000"))["Alarm"]);
            Assert.Equal(0x0E, (int)Location(Frame.Fixed("0001C000"))["Alarm"]);
            Assert.Equal(0x17, (int)Location(Frame.Fixed("30000000"))["Alarm"]);
            Assert.Equal(-1, (int)Location(Frame.Fixed("0E000401"))["Alarm"]);
        }

        [Fact]
        public void LockEventsReadPasswordAndCardOrReplaceTheAlarm()
        {
            // Lock item 0B holds length, type and six ASCII password bytes, then a fence byte when
            // the length is 8. With type 1 the alarm stays 1. Type 06 with no fence byte gives
            // UnLockStatus 0.
            var body = Location(Frame.Fixed("00000002") + "0B0801313233343536" + "05");
            Assert.Equal(1, (int)body["Alarm"]);
            Assert.Equal("123456", (string)body["LockEvent"]["Password"]);
            Assert.Equal(5, (int)body["LockEvent"]["FenceId"]);
            Assert.Equal(1, (int)body["LockEvent"]["UnLockStatus"]);

            body = Location(Frame.Fixed("00000002") + "0B0706313233343536");
            Assert.Equal("123456", (string)body["LockEvent"]["Password"]);
            Assert.Equal(0, (int)body["LockEvent"]["UnLockStatus"]);

            // Type 0x22 carries card 0x12345678, given as the ten-digit decimal 0305419896, then
            // fence 7.
            body = Location(Frame.Fixed("00000002") + "0B06221234567807");
            Assert.Equal("0305419896", (string)body["LockEvent"]["CardNo"]);
            Assert.Equal(7, (int)body["LockEvent"]["FenceId"]);
            Assert.Equal(1, (int)body["LockEvent"]["UnLockStatus"]);

            // A one-byte lock item of type 0x14 to 0x17 replaces the alarm with that type plus 5
            // (0x19 to 0x1C), even over alarm bit 0x02. The event keeps its own type.
            Assert.Equal(0x19, (int)Location(Frame.Fixed("00000002") + "0B0114")["Alarm"]);
            Assert.Equal(0x1A, (int)Location(Frame.Fixed() + "0B0115")["Alarm"]);
            Assert.Equal(0x1B, (int)Location(Frame.Fixed() + "0B0116")["Alarm"]);
            body = Location(Frame.Fixed() + "0B0117");
            Assert.Equal(0x1C, (int)body["Alarm"]);
            Assert.Equal(0x17, (int)body["LockEvent"]["Type"]);
        }

        [Fact]
        public void PostureBackBatteryErrorCodeAndCellItems()
        {
            // 0C's three values are signed 16-bit, so 0x0001, 0xFFFF and 0x8000 give 1, -1 and
            // -32768. D6's four bytes are percent 0x50 = 80, 0x0172 = 370 read as 3.7 V, and
            // status 1. FB carries 20 ASCII bytes.
            var body = Location(Frame.Fixed()
                + "0C060001FFFF8000"
                + "D604500172" + "01"
                + "D8050102030405"
                + "FD0901CC000000ABCD1234"
                + "FB14" + Frame.Text("ABCD1234567890123456"));

            Assert.Equal("x:1;y:-1;z:-32768", (string)body["Posture"]);
            Assert.Equal(80, (int)body["BackBatteryPercent"]);
            Assert.Equal(3.7, (double)body["BackBatteryVol"], 6);
            Assert.Equal(1, (int)body["BackBatteryStatus"]);
            Assert.Equal(2, ((JObject)body["ErrorCodeMap"]).Count);
            Assert.Equal(2, (int)body["ErrorCodeMap"]["1"]);
            Assert.Equal(4, (int)body["ErrorCodeMap"]["3"]);
            Assert.Equal(460, (int)body["MCC"]);
            Assert.Equal(0, (int)body["MNC"]);
            Assert.Equal(43981, (long)body["CELLID"]);
            Assert.Equal(4660, (int)body["LAC"]);
            Assert.Equal("ABCD1234567890123456", (string)body["ContainerName"]);
        }

        [Fact]
        public void UnmarkedOrShortInputGivesNull()
        {
            Frame.AssertUnmarkedOrShortCommandGivesNull(DataParser.receiveData);
        }
    }
}
