/*
 * Checks two setting-dialog helpers. One turns a float hall lock selection into a code clamped to
 * 0..7. The other formats a hall switch mode byte as "Mode n".
 */
using FT8101Debugger;
using Xunit;

namespace FT8101Debugger.Tests
{
    public class HallSettingTests
    {
        [Theory]
        [InlineData(0f, 0)]
        [InlineData(7f, 7)]
        [InlineData(8f, 7)]
        [InlineData(-1f, 0)]
        public void HallLockSelectionIsAThreeBitCode(float fHallLockSel, int expected)
        {
            Assert.Equal(expected, new C_DlgItemSetting45().GetHallLockSelByIdx(fHallLockSel));
        }

        /// <summary>
        /// 9 is binary 1001, so "Mode 1" means only the low three bits reach the text.
        /// </summary>
        [Theory]
        [InlineData(0, "Mode 0")]
        [InlineData(7, "Mode 7")]
        [InlineData(9, "Mode 1")]
        public void HallSwitchModeTextShowsThePackedMode(byte byHallSwiMd, string expected)
        {
            Assert.Equal(expected, new C_DlgItemSetting45().GetHallSwiStrByIdx(byHallSwiMd));
        }
    }
}
