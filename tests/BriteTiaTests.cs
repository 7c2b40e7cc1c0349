/*
 * Runs the shared Frame checks against BriteTia.DataParser.receiveData and adds the status item,
 * temperature and truncated-body cases.
 */
using BriteTia;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class BriteTiaTests
    {
        private static JToken Location(string body)
        {
            return Frame.Location(DataParser.receiveData, Frame.Build("0200", "0007", body));
        }

        [Fact]
        public void LocationReportIsParsedAndAcknowledged()
        {
            // No F8 item is sent here, and Temperature comes back as -1000.
            var body = Frame.AssertLocationReport(DataParser.receiveData, "00000000", "0004000C");
            Assert.Equal(1, (int)body["LocationType"]);
            Assert.Equal(-1000, (double)body["Temperature"]);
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

            // A seventh field after TIME is dropped. The reply keeps the fields before TIME and
            // puts a 14-digit time in its place.
            string reply = (string)Frame.Json(DataParser.receiveData(Frame.Text("(860927031062377,2.20,Q0,BASE2,0,TIME,2)")))["ReplyMsg"];
            Assert.Matches(@"^\(860927031062377,2\.20,Q0,BASE2,0,\d{14}\)$", reply);
        }

        [Fact]
        public void InputSplitOverTwoCallsIsJoined()
        {
            Frame.AssertSplit(DataParser.receiveData, Frame.Build("0200", "0009", Frame.Fixed()));
        }

        [Fact]
        public void StatusItemAndTemperature()
        {
            // DA's value is 00, 05, 0B. That gives UnLockTime 5, and the byte 0x0B gives the lock,
            // rope, run, SIM and wake-up values below. F8 0x02EE = 750 gives 25.0.
            var body = Location(Frame.Fixed(status: "00800000") + "DA0300050B" + "F80202EE");
            Assert.Equal(5, (int)body["UnLockTime"]);
            Assert.Equal(0, (int)body["LockStatus"]);
            Assert.Equal(0, (int)body["LockRope"]);
            Assert.Equal(1, (int)body["RunStatus"]);
            Assert.Equal(0, (int)body["SimStatus"]);
            Assert.Equal(1, (int)body["Awaken"]);
            Assert.Equal(25.0, (double)body["Temperature"]);

            // 0x24 in place of 0x0B changes each of those values, and F8 0xFFFF gives -1000, the
            // same as no F8 item.
            body = Location(Frame.Fixed(status: "00800000") + "DA03000024" + "F802FFFF");
            Assert.Equal(1, (int)body["LockStatus"]);
            Assert.Equal(1, (int)body["LockRope"]);
            Assert.Equal(0, (int)body["RunStatus"]);
            Assert.Equal(1, (int)body["SimStatus"]);
            Assert.Equal(4, (int)body["Awaken"]);
            Assert.Equal(-1000, (double)body["Temperature"]);
        }

        [Fact]
        public void UnmarkedShortOrTruncatedInputGivesNull()
        {
            Frame.AssertUnmarkedOrShortCommandGivesNull(DataParser.receiveData);
            // Cutting the body to 54 hex digits leaves 27 bytes, one short of the fixed part.
            // Build still writes a matching length, so the frame is whole but too short.
            Assert.Null(DataParser.receiveData(Frame.Build("0200", "0007", Frame.Fixed()[..54])));
        }
    }
}
