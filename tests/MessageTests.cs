/*
 * Checks that message ids map to texts from the resource and that format placeholders survive. An
 * unknown culture falls back to the neutral texts, and an unknown id gives null.
 */
using System.Globalization;
using System.Threading;
using Flash75Core;
using TelroNia;
using TerminalProRes;
using Xunit;

namespace Tests
{
    public class MessageTests
    {
        [Fact]
        public void MessagesComeFromTheResourceByTheirPaddedId()
        {
            Assert.Equal("Error", qsmsg.Message(qsmsg.enMsg.ERROR));
            Assert.Equal("The file a.sys cannot be opened.", string.Format(qsmsg.Message(qsmsg.enMsg.FILE_OPEN_ERR), "a.sys"));
            Assert.Equal("Not connected.", Flash75msg.Message(Flash75msg.enMsg.CALIC_MSG_NOT_CONNECT));
        }

        [Fact]
        public void AnOtherCultureFallsBackToTheNeutralTexts()
        {
            Assert.Equal("Completed.", MessageManager.GetMessage("Flash75-00007", CultureInfo.GetCultureInfo("ja-JP")));
            // An id missing from the resource gives null, not an empty string.
            Assert.Null(MessageManager.GetMessage("99999"));
        }
    }
}
