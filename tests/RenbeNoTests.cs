/*
 * Checks RenbeNo.DataParser.receiveData. Its frames use message id 5501 or 5502, a one-byte flow
 * id and a 35-byte BCD body, and its acknowledgement differs from Frame.AssertAck. Body builds
 * that body, and Location wraps it and requires a Location result.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using RenbeNo;
using Xunit;

namespace Tests
{
    public class RenbeNoTests
    {
        /// <summary>
        /// The 35 fixed bytes: time 02-01-24 03:04:05, BCD latitude 22°32.5926', BCD longitude
        /// 114°07.4074' with the flag nibble, speed 10, direction 45, GSM 18, satellites 8, mileage
        /// 0x7E7D, battery, cell 0xABCD, LAC 0x1234, wake-up source 3, status 0 and the alarm bits.
        /// </summary>
        private static string Body(string flags = "1", string battery = "55", string alarm = "0000")
        {
            // The BCD latitude 22°32.5926' is 22 + 32.5926 / 60 = 22.54321, and the nine-digit
            // longitude 114°07.4074' gives 114.123457. Mileage 0x00007E7D puts both flag bytes in
            // the body, so Build's escaping is exercised.
            return "020124030405" + "22325926" + "114074074" + flags + "0A2D1208" + "00007E7D" + battery
                + "0000ABCD" + "1234" + "03" + "0000" + alarm;
        }

        private static JToken Location(string body)
        {
            // The flow id is a single byte here, unlike the two bytes of the 0x0200 parts.
            return Frame.Location(DataParser.receiveData, Frame.Build("5501", "07", body));
        }

        [Fact]
        public void LocationReportIsParsedAndAcknowledged()
        {
            // DataLength 42 is the 35 fixed bytes plus D5 (4) and F4 (3). D5 0x0172 = 370 gives
            // Voltage 3.7, and F4 gives NetworkType 2. Speed 10 and direction 45 come back as 18
            // and 90.
            var result = Frame.Json(DataParser.receiveData(Frame.Build("5501", "07", Body(alarm: "0008") + "D5020172F40102")));

            Assert.Equal("12345678", (string)result["DeviceID"]);
            Assert.Equal("Location", (string)result["MsgType"]);
            var body = result["DataBody"];
            Assert.Equal(7, (int)body["Index"]);
            Assert.Equal(42, (int)body["DataLength"]);
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), (DateTime)body["GpsTime"]);
            Assert.Equal(22.54321, (double)body["Latitude"], 6);
            Assert.Equal(114.123457, (double)body["Longitude"], 6);
            Assert.Equal(1, (int)body["LocationType"]);
            Assert.Equal(18, (int)body["Speed"]);
            Assert.Equal(90, (int)body["Direction"]);
            Assert.Equal(0x7E7D, (long)body["Mileage"]);
            Assert.Equal(85, (int)body["Battery"]);
            Assert.Equal(43981, (long)body["CELLID"]);
            Assert.Equal(4660, (int)body["LAC"]);
            Assert.Equal(3, (int)body["Awaken"]);
            Assert.Equal(3, (int)body["Alarm"]);
            Assert.Equal(3.7, (double)body["Voltage"], 6);
            Assert.Equal(2, (int)body["NetworkType"]);

            // Without its check byte, the reply is id 4401, length 3, the terminal and a flow id
            // of its own (08). Then come the answered id 5501 and result 00, with no answered flow
            // id.
            byte[] ack = Frame.Unwrap((string)result["ReplyMsg"]);
            Assert.Equal("44010003" + Frame.Terminal + "08550100", Convert.ToHexString(ack, 0, ack.Length - 1));
            // Including the check byte, the XOR of all bytes is zero.
            Assert.Equal(0, ack.Aggregate(0, (x, b) => x ^ b));
        }

        [Fact]
        public void OtherMessageIdIsHeartbeatWithoutReply()
        {
            Frame.AssertHeartbeat(DataParser.receiveData, Frame.Build("0100", "08", ""));
        }

        [Fact]
        public void TextCommandsGetTheirTypeAndBase2TimeIsAnswered()
        {
            Frame.AssertCommands(DataParser.receiveData);
        }

        [Fact]
        public void InputSplitOverTwoCallsIsJoined()
        {
            // Message id 5502 also gives a Location, as the DataBody Index read by AssertSplit
            // needs.
            Frame.AssertSplit(DataParser.receiveData, Frame.Build("5502", "09", Body()));
        }

        [Fact]
        public void FirstAlarmBitInOrderWins()
        {
            // 0x0009 gives 1, so bit 0x01 ranks above 0x08, which alone gives 3. 0xC014 gives -1.
            Assert.Equal(1, (int)Location(Body(alarm: "0009"))["Alarm"]);
            Assert.Equal(12, (int)Location(Body(alarm: "2000"))["Alarm"]);
            Assert.Equal(-1, (int)Location(Body(alarm: "C014"))["Alarm"]);
        }

        [Fact]
        public void LockEventTypesReadPasswordFenceAndCard()
        {
            var lockEvent = Location(Body() + "0B0801313233343536" + "05")["LockEvent"];
            Assert.Equal(1, (int)lockEvent["Type"]);
            Assert.Equal("123456", (string)lockEvent["Password"]);
            Assert.Equal(5, (int)lockEvent["FenceId"]);
            Assert.Equal(1, (int)lockEvent["UnLockStatus"]);

            // Fence byte 0xFF reads as -1.
            lockEvent = Location(Body() + "0B0802313233343536FF")["LockEvent"];
            Assert.Equal(-1, (int)lockEvent["FenceId"]);
            Assert.Equal(0, (int)lockEvent["UnLockStatus"]);

            lockEvent = Location(Body() + "0B0706313233343536")["LockEvent"];
            Assert.Equal("123456", (string)lockEvent["Password"]);
            Assert.Equal(0, (int)lockEvent["UnLockStatus"]);

            lockEvent = Location(Body() + "0B06221234567807")["LockEvent"];
            Assert.Equal("0305419896", (string)lockEvent["CardNo"]);
            Assert.Equal(7, (int)lockEvent["FenceId"]);
            Assert.Equal(1, (int)lockEvent["UnLockStatus"]);

            // Type 0x2B with four zero bytes gives no card number.
            lockEvent = Location(Body() + "0B052B00000000")["LockEvent"];
            Assert.Null((string)lockEvent["CardNo"]);
        }

        [Fact]
        public void BcdCoordinatesTakeTheirSignsFromTheFlagBitsAndBatteryBytesGiveChargeStatus()
        {
            // Flag nibble 6 turns both coordinates negative and sets LocationType to 0. Battery
            // bytes AA and AB give ChargeStatus 1 and 2, with Battery 0.
            var body = Location(Body(flags: "6", battery: "AA"));
            Assert.Equal(-22.54321, (double)body["Latitude"], 6);
            Assert.Equal(-114.123457, (double)body["Longitude"], 6);
            Assert.Equal(0, (int)body["LocationType"]);
            Assert.Equal(1, (int)body["ChargeStatus"]);
            Assert.Equal(0, (int)body["Battery"]);

            body = Location(Body(battery: "AB"));
            Assert.Equal(2, (int)body["ChargeStatus"]);
            Assert.Equal(0, (int)body["Battery"]);
        }

        [Fact]
        public void UnmarkedShortOrTruncatedInputGivesNull()
        {
            Frame.AssertUnmarkedOrShortCommandGivesNull(DataParser.receiveData);
            // 68 hex digits leave 34 bytes, one short of the fixed body.
            Assert.Null(DataParser.receiveData(Frame.Build("5501", "07", Body()[..68])));
        }
    }
}
