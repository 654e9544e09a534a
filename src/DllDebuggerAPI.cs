/*
 * Declares the entry points of a native USB wrapper library for initialising it, enumerating,
 * selecting and closing devices, passing register commands through, and reading a NAND ID,
 * together with the structs and the callback delegate they exchange. Every struct uses sequential
 * layout, so its field order and sizes must match the native definitions byte for byte. A static
 * handler receives the library's progress events and copies the step counts, a status code and the
 * latest text into public static fields, where other code can read them. Constructing an instance
 * also captures the application's main window.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using FT8101Debugger;

namespace FT8101Debugger
{
class DllDebuggerAPI
{
    #region define callback code
    public const int CBCODE_DEVICEPLUGED		 =	1;
    public const int CBCODE_DEVICEPULLOUTED		 =	2;
    public const int CBCODE_BEGINTASK			 =	3;
    public const int CBCODE_DOTASK				 =	4;
    public const int CBCODE_ENDTASK				 =	5;
    public const int CBCODE_STATUSTXTCHANGED	 =	6;
    public const int CBCODE_BEGINSUBTASK = 8;
    public const int CBCODE_DOSUBTASK = 9;

    public const int CBCODE_WRITECODEFILE = 16;
    public const int CBCODE_RESETTYPE = 17;
    public const int CBCODE_SENDTRACKINFO = 18;
    #endregion

    public const int MAX_EFUSE_NUM = 1280;
    public const int MAX_REG_NUM = 384;
    public const int MAX_VALUE = 250;

    /// <summary>
    /// These statics hold one set of progress values for the whole process, and each callback event
    /// overwrites the previous value whichever task sent it.
    /// </summary>
    public static int _sTotalStepCnt;
    public static int _sCurrentStepCnt;
    public static string _strTextChanged;
    public static uint _dwDevStatus;

    #region USBAgentLibAPI
    /// <summary>
    /// With CharSet.Auto, string arguments are marshaled as UTF-16 on Windows, and a bool return is
    /// read from a 4-byte Win32 BOOL.
    /// </summary>
    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern bool DLL_GPL32DownloaderInitialize(string ptszConfigFile, string ptszScriptFile, PFN_GPL32DownloaderCallback pfnCallback);

    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern bool DLL_GPL32DownloaderEnumerateDevices();

    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern int DLL_GPL32DownloaderGetDeviceCount();

    /// <summary>
    /// The native side writes into the StringBuilder as a UTF-16 buffer whose size comes from its
    /// capacity, so the caller must set that capacity before the call.
    /// </summary>
    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    public static extern int DLL_GPL32DownloaderGetDeviceSerial(int i32DeviceIndex, StringBuilder strBldDevSn);

    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern bool DLL_GPL32DownloadPlugInDevice(ushort wHubId, ushort wPortId, string ptszDeviceSN);

    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern bool DLL_GPL32DownloadPlugOutDevice(ushort wHubId, ushort wPortId, string ptszDeviceSN);

    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern bool DLL_GPL32DownloaderSelectDevice(string ptszDeviceSN);

    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern bool DLL_GPL32DownloaderCloseDevice(int i32DeviceIndex);

    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern int DLL_GPLB32DownloaderUninit(string ptszDevSN);

    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern int DLL_GPL32DownloadUninitUSBAgentLib();

    /// <summary>
    /// The native side fills the caller's S_DevMapInfo through the ref, including the 250-character
    /// serial buffer.
    /// </summary>
    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern bool DLL_GPDwnLibGetUSBPortInfoByIdx(int i32DevIndex, ref S_DevMapInfo psMapInfo);

    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern bool DLL_GPLB32SetOptType(byte byOptType, byte byAccType);
    #endregion USBAgentLibAPI

    #region DebugAgentLibAPI
    /// <summary>
    /// S_PreReg holds arrays, so it is not blittable; the marshaler copies it to native memory
    /// before the call and back into the managed struct afterwards.
    /// </summary>
    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern int DLL_GPLB32CmdPassThrough(byte byWriteData, ref S_PreReg psPreReg);

    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern int DLL_FT8215CmdPassThrough(byte byWriteData, ref S_PreReg psPreReg);

    /// <summary>
    /// The result comes back inline in the struct's fixed 64-byte buffer.
    /// </summary>
    [DllImport("FTechUsbWrapperDllU.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern int DLL_GPLB32DownloaderGetNandID(string ptszDeviceSN, uint dwStartAddr, ref S_ByteArrayDef pbyNandID, uint dwDataCnt);
    #endregion //DebugAgentLibAPI

    /// <summary>
    /// A delegate handed to native code must stay referenced for as long as the native side can
    /// call it; this field holds one that wraps the static handler.
    /// </summary>
    private PFN_GPL32DownloaderCallback pfnStatusCallback = new PFN_GPL32DownloaderCallback(_DeviceStatusCallback);

    public MainWindow mainWindow { get; set; }
    public DllDebuggerAPI()
    {
        // This needs a running WPF application whose main window is a MainWindow; otherwise the
        // cast throws.
        mainWindow = (MainWindow)(System.Windows.Application.Current.MainWindow);
    }

    public static void _DeviceStatusCallback(ref S_GPL32DownloaderCallbackParam pParam)
    {
        // Only the begin, step, end and text events are handled; every other event type leaves the
        // static fields unchanged.
        switch (pParam.eParamType)
        {
            case E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE.eGPL32_DOWNLOADER_CALLBACK_BEGIN_TASK:
                _sTotalStepCnt = (int)pParam.sParam.dwParam;
                // The status codes are 4 when a task begins, 2 after each step and 3 at its end,
                // so a reader can tell the phase from _dwDevStatus alone.
                _dwDevStatus = 4;
                break;
            case E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE.eGPL32_DOWNLOADER_CALLBACK_DONE_TASK_STEP:
                // Kept whole like the total, e.g. 70000 steps is stored as 70000.
                _sCurrentStepCnt = (int)pParam.sParam.dwParam;
                _dwDevStatus = 2;
                break;
            case E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE.eGPL32_DOWNLOADER_CALLBACK_END_TASK:
                _dwDevStatus = 3;
                break;
            case E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE.eGPL32_DOWNLOADER_CALLBACK_TEXT_CHANGED:
                // The text is a managed copy of the struct's inline 256-character buffer, so it
                // stays valid after the callback returns.
                _strTextChanged = pParam.sParam.ptszParam;
                break;
        }
    }

    #region define structure
    public enum E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE
    {
        eGPL32_DOWNLOADER_CALLBACK_DEVICE_PLUGGED = 0,
        eGPL32_DOWNLOADER_CALLBACK_DEVICE_UNPLUGGED = 1,
        eGPL32_DOWNLOADER_CALLBACK_BEGIN_TASK = 2,
        eGPL32_DOWNLOADER_CALLBACK_DONE_TASK_STEP = 3,
        eGPL32_DOWNLOADER_CALLBACK_END_TASK = 4,
        eGPL32_DOWNLOADER_CALLBACK_TEXT_CHANGED = 5,
        eGPL32_DOWNLOADER_CALLBACK_WRITE_CODE_FILE = 6,
        eGPL32_DOWNLOADER_CALLBACK_SET_PROGRESS_MAX_POS = 7,
        eGPL32_DOWNLOADER_CALLBACK_SET_PROGRESS_POS = 8,
        eGPL32_DOWNLOADER_CALLBACK_SEND_TRACK_INFO = 9 
    }//E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct S_GPL32DownloaderCallbackParam
    {
        /// <summary>
        /// Sequential layout puts the union-like parameter first, then the event type, then the
        /// status block, and native code reads them in that order.
        /// </summary>
        public S_UParam sParam;
        public E_GPL32_DOWNLOADER_CALLBACK_PARAM_TYPE eParamType;
        public S_StatusParam sStatusParam;
    }//S_GPL32DownloaderCallbackParam

    /// <summary>
    /// The native library must call this delegate with the cdecl convention, even though the
    /// imported functions above use stdcall.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void PFN_GPL32DownloaderCallback(ref S_GPL32DownloaderCallbackParam psParam);

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct S_UParam
    {
        /// <summary>
        /// In memory this struct is a 4-byte number followed by 256 UTF-16 characters (512 bytes),
        /// 516 bytes in all; a longer string is cut so that a terminating NUL fits.
        /// </summary>
        public UInt32 dwParam;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string ptszParam;
    }//S_UParam

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct S_StatusParam
    {
        /// <summary>
        /// The UInt16 is aligned to offset 2 after the single byte, and the 64-character serial
        /// follows it; the IntPtr is 4 or 8 bytes depending on process bitness, which shifts the
        /// struct's size.
        /// </summary>
        public byte byFlag;
        public UInt16 wCBCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string ptszDevSN;
        public IntPtr hStatusReportWnd;
    }//S_StatusParam

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct S_DevMapInfo
    {
        /// <summary>
        /// In a struct, bool is marshaled by default as a 4-byte Win32 BOOL, so the two ushort
        /// fields start at offset 4.
        /// </summary>
        public bool bDisplayd;
        public ushort wHubIndex;
        public ushort wPortIndex;

        /// <summary>
        /// With the Unicode charset the 250 chars take 500 bytes; a shorter serial leaves NUL
        /// characters at the end of the array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
        public char[] tszDevSN;
    }//S_DevMapInfo

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct S_ByteArrayDef
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byStatusBuf;
    }

    public enum E_GPL32_MORTO_STATUS_TYPE
    {
        eFT8213_MOTOR_STATUS_IDLE = 0,
        eFT8213_MOTOR_STATUS_INITIAL = 1,
        eFT8213_MOTOR_STATUS_ISD = 2,
        eFT8213_MOTOR_STATUS_START = 3,
        eFT8213_MOTOR_STATUS_RUN = 4,
        eFT8213_MOTOR_STATUS_BRAKE = 5,
        eFT8213_MOTOR_STATUS_ALIGN = 6,
        eFT8213_MOTOR_STATUS_FAULT = 7,
        eFT8213_MOTOR_STATUS_SLEEP = 8,
        eFT8213_MOTOR_STATUS_IPD = 9
    }//E_GPL32_MORTO_STATUS_TYPE

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct S_PreReg
    {
        /// <summary>
        /// The size works out as the 2-byte count, then 384 bytes of options, 2 bytes of padding to
        /// reach 4-byte alignment, then two arrays of 384 UInt32 (1536 bytes each):
        /// 2+384+2+1536+1536 = 3460 bytes.
        /// </summary>
        public UInt16 byRegisterNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_REG_NUM)]
        public byte[] byCheckOpt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_REG_NUM)]
        public UInt32[] adwRegAdd;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_REG_NUM)]
        public UInt32[] adwRegVal;
    }//S_PreReg   
    #endregion define structure
}
}
