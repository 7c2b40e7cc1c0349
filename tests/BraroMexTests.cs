/*
 * Checks BraroMex.DataParser.receiveData with xUnit. Frame builds escaped 0x0200 frames and ASCII
 * commands, and the JSON DataBody is compared with values worked out from the test bytes. The
 * shared Frame checks cover the common fields, the acknowledgement, heartbeat, commands and split
 * input. The tests here pin the alarm order, the status fields and the optional items. Every frame
 * sent is complete, because receiveData keeps leftover input for its next call.
 */
using BraroMex;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class BraroMexTests
    {
        /// <summary>
        /// Wraps a body in a 0x0200 frame with flow id 0007 and fails unless the result is a
        /// Location.
        /// </summary>
        private static JToken Location(string body)
        {
            return Frame.Location(DataParser.receiveData, Frame.Build("0200", "0007", body));
        }

        [Fact]
        public void LocationReportIsParsedAndAcknowledged()
        {
            // With status 0000000C, both coordinates come back negative, and alarm bit 0x04 alone
            // gives code 1.
            var body = Frame.AssertLocationReport(DataParser.receiveData, "00000004", "0000000C");
            Assert.Equal(-22.54321, (double)body["Latitude"]);
            Assert.Equal(-114.123456, (double)body["Longitude"]);
            Assert.Equal(1, (int)body["Alarm"]);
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
        public void FirstAlarmInOrderWinsAndPairedBitsCountOnlyAlone()
        {
            // Codes are not bit positions. 0x0800 alone gives 4 and 0x0400 gives 5, yet 0x00010C00
            // gives 8. 0x2F003000 holds the bits that alone give 6, 7 and 9 to 12, and gives 13.
            // 0x8C gives the same 1 as 0x04, and bits 0 and 1 together give -1.
            Assert.Equal(1, (int)Location(Frame.Fixed("0000008C"))["Alarm"]);
            Assert.Equal(4, (int)Location(Frame.Fixed("00000800"))["Alarm"]);
            Assert.Equal(5, (int)Location(Frame.Fixed("00000400"))["Alarm"]);
            Assert.Equal(6, (int)Location(Frame.Fixed("00002000"))["Alarm"]);
            Assert.Equal(7, (int)Location(Frame.Fixed("00001000"))["Alarm"]);
            Assert.Equal(8, (int)Location(Frame.Fixed("00010C00"))["Alarm"]);
            Assert.Equal(9, (int)Location(Frame.Fixed("02000000"))["Alarm"]);
            Assert.Equal(10, (int)Location(Frame.Fixed("01000000"))["Alarm"]);
            Assert.Equal(11, (int)Location(Frame.Fixed("08000000"))["Alarm"]);
            Assert.Equal(12, (int)Location(Frame.Fixed("04000000"))["Alarm"]);
            Assert.Equal(13, (int)Location(Frame.Fixed("2F003000"))["Alarm"]);
            Assert.Equal(-1, (int)Location(Frame.Fixed("00000003"))["Alarm"]);
        }

        [Fact]
        public void StatusFields()
        {
            // The expected Awaken values, 15 and 5, equal the low nibble of the first status byte,
            // 0x4F and 0x35.
            var body = Location(Frame.Fixed(status: "4F821480"));
            Assert.Equal(1, (int)body["Dismantle"]);
            Assert.Equal(1, (int)body["DataType"]);
            Assert.Equal(1, (int)body["MotionStatus"]);
            Assert.Equal(1, (int)body["DoorStatus"]);
            Assert.Equal(1, (int)body["CheckSelf"]);
            Assert.Equal(1, (int)body["ExtraCharge"]);
            Assert.Equal(15, (int)body["Awaken"]);

            body = Location(Frame.Fixed(status: "35000C00"));
            Assert.Equal(0, (int)body["Dismantle"]);
            Assert.Equal(0, (int)body["DataType"]);
            Assert.Equal(0, (int)body["DoorStatus"]);
            Assert.Equal(0, (int)body["ExtraCharge"]);
            Assert.Equal(5, (int)body["Awaken"]);
        }

        [Fact]
        public void MalfunctionGeneralAlarmAndSensorItems()
        {
            // Items follow the 28 fixed bytes as id, length, value. EA's length 0x2C (44) covers
            // its own 18 bytes plus the 26 bytes of items 13 to 22, so those are read nested
            // inside it. F7 0x0258 = 600 gives Humidity 60.0, and F8 0x02EE = 750 gives
            // Temperature 25.0. FB's ten bytes end in two zero bytes that the name drops.
            var body = Location(Frame.Fixed()
                + "D8050102030405"
                + "EA2C" + "00" + "100F" + "0001" + "01" + "000002EE" + "000002BC" + "00000190"
                + "13020064" + "140203E8" + "15020258" + "160202EE" + "21020007" + "22040000003C"
                + "F7020258" + "F80202EE"
                + "FB0A41424344313233340000");

            // D8's five bytes give two entries, (1,2) and (3,4); the odd fifth byte adds none.
            Assert.Equal(2, ((JArray)body["MalfunctionList"]).Count);
            Assert.Equal(3, (int)body["MalfunctionList"][1]["TroubleType"]);
            Assert.Equal(4, (int)body["MalfunctionList"][1]["TroubleCode"]);
            // Inside EA the three values run current, up, down. For the temperature type each
            // value v reads as (v - 500) / 10, so 750, 700 and 400 give 25, 20 and -10. The
            // illuminance case keeps 900, 800 and 200 unchanged.
            Assert.Equal("Alarm Name:External high temperature alarm,Type:Temperature,Up:20,Current:25,Down:-10", (string)body["ExtraAlarmInfo"]);
            Assert.Equal(100, (int)body["ExtraIlluminance"]);
            Assert.Equal(1000, (int)body["ExtraAirPressure"]);
            Assert.Equal(60.0, (double)body["ExtraHumidity"]);
            Assert.Equal(25.0, (double)body["ExtraTemperature"]);
            Assert.Equal(7, (int)body["ExtraAlarmFlowId"]);
            Assert.Equal(60, (long)body["ExtraAlarmKeepTime"]);
            Assert.Equal(60.0, (double)body["Humidity"]);
            Assert.Equal(25.0, (double)body["Temperature"]);
            Assert.Equal("ABCD1234", (string)body["ContainerName"]);

            Assert.Equal("Alarm Name:External high illuminance alarm,Type:Illuminance,Up:800,Current:900,Down:200",
                (string)Location(Frame.Fixed() + "EA12" + "00" + "110F" + "0010" + "03" + "00000384" + "00000320" + "000000C8")["ExtraAlarmInfo"]);
        }

        [Fact]
        public void AlarmTextSaysLowOrHigh()
        {
            // F3 values run up, current, down. The text says High when current is above up (25 >
            // 20) and Low when it is below down (10 < 20, 100 < 200).
            Assert.Equal("Name:High Temperature,Up:20,Current:25,Down:-10",
                (string)Location(Frame.Fixed() + "F30D01000002BC000002EE00000190")["AlarmInfo"]);
            Assert.Equal("Name:Low Humidity,Up:80,Current:10,Down:20",
                (string)Location(Frame.Fixed() + "F30D02" + "00000320" + "00000064" + "000000C8")["AlarmInfo"]);
            Assert.Equal("Name:Low Illuminance,Up:800,Current:100,Down:200",
                (string)Location(Frame.Fixed() + "F30D03" + "00000320" + "00000064" + "000000C8")["AlarmInfo"]);
        }

        [Fact]
        public void CellItemInItsThreeForms()
        {
            // The FD length picks the field widths. 9 gives a one-byte MNC and a two-byte LAC, 10
            // a two-byte MNC, and 12 also a four-byte LAC, 0x00012345.
            var body = Location(Frame.Fixed() + "FD0901CC000000ABCD1234");
            Assert.Equal(460, (int)body["MCC"]);
            Assert.Equal(0, (int)body["MNC"]);
            Assert.Equal(43981, (long)body["CELLID"]);
            Assert.Equal(4660, (int)body["LAC"]);

            body = Location(Frame.Fixed() + "FD0A01CC00010000ABCD1234");
            Assert.Equal(1, (int)body["MNC"]);
            Assert.Equal(43981, (long)body["CELLID"]);
            Assert.Equal(4660, (int)body["LAC"]);

            body = Location(Frame.Fixed() + "FD0C01CC00010000ABCD00012345");
            Assert.Equal(1, (int)body["MNC"]);
            Assert.Equal(43981, (long)body["CELLID"]);
            Assert.Equal(0x12345, (int)body["LAC"]);
        }

        [Fact]
        public void UnmarkedOrShortInputGivesNull()
        {
            Frame.AssertUnmarkedOrShortCommandGivesNull(DataParser.receiveData);
        }
    }
}
