/*
 * Feeds hand-built downloader callback records into the device status callback and checks the
 * static fields it leaves behind. The steps run in a fixed order: begin, step, text, end, then a
 * plug event. The fields are static and shared, so each assertion depends on what the earlier
 * raises left in place.
 */
using FT8101Debugger;
using Xunit;
using static FT8101Debugger.DllDebuggerAPI;

namespace FT8101Debugger.Tests
{
    public class DeviceStatusCallbackTests
    {
        /// <summary>
        /// Builds one callback record and passes it by ref, as the callback takes it. Only
        /// text-change raises supply a string; all others leave ptszParam null.
        /// </summary>
        private static void Raise(E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE type, uint dwParam, string text = null)
        {
            S_GPL32DownloaderCallbackParam p = new S_GPL32DownloaderCallbackParam();
            p.eParamType = type;
            p.sParam.dwParam = dwParam;
            p.sParam.ptszParam = text;
            DllDebuggerAPI._DeviceStatusCallback(ref p);
        }

        [Fact]
        public void ProgressCallbacksRecordStepsStatusAndText()
        {
            Raise(E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE.eGPL32_DOWNLOADER_CALLBACK_BEGIN_TASK, 1280);
            Assert.Equal(1280, DllDebuggerAPI._sTotalStepCnt);
            Assert.Equal(4u, DllDebuggerAPI._dwDevStatus);

            // the current step is kept whole, like the total
            Raise(E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE.eGPL32_DOWNLOADER_CALLBACK_DONE_TASK_STEP, 70000);
            // 70000 is above the 16-bit maximum of 65535, so a narrower store would not read back
            // as 70000.
            Assert.Equal(70000, DllDebuggerAPI._sCurrentStepCnt);
            Assert.Equal(2u, DllDebuggerAPI._dwDevStatus);

            Raise(E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE.eGPL32_DOWNLOADER_CALLBACK_TEXT_CHANGED, 0, "writing efuse");
            Assert.Equal("writing efuse", DllDebuggerAPI._strTextChanged);
            Assert.Equal(2u, DllDebuggerAPI._dwDevStatus);

            Raise(E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE.eGPL32_DOWNLOADER_CALLBACK_END_TASK, 0);
            Assert.Equal(3u, DllDebuggerAPI._dwDevStatus);

            // plug callbacks leave the recorded state alone
            Raise(E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE.eGPL32_DOWNLOADER_CALLBACK_DEVICE_PLUGGED, 7);
            Assert.Equal(3u, DllDebuggerAPI._dwDevStatus);
            // The total still reads 1280 from the begin event, so the plug event's dwParam of 7
            // went nowhere.
            Assert.Equal(1280, DllDebuggerAPI._sTotalStepCnt);
        }
    }
}
