/*
 * Builds a window of motor and device settings entirely in code and holds the state its event
 * handlers share. The constructor runs InitializeComponent first. That method creates a DockPanel
 * root holding a title bar, menu, options row, status bar and device panel, then fills tabControl1
 * with nine tabs through AddTab, AddGroup, AddAll and FillGrid. After the layout it sets captions,
 * registers two named elements, pairs sliders with text, binds textBox_LcpDa to m_paramClass, and
 * attaches timers, the background worker and control events. Radio group names, combo items and
 * slider ranges are set last. Field initializers have already created every control and helper
 * object, so InitializeComponent only arranges and configures them; timeThread is created after it
 * but not started.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Interop;
using System.Security.Principal;



using System.ComponentModel;
using System.Windows.Media.Animation;


namespace FT8101Debugger
{
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Title is this string followed directly by WINDOW_BANNER, with no separator between them,
        /// while SWTitle in the custom title bar shows it alone.
        /// </summary>
        private const string WINDOW_TITLE = "FS9236AS";
        /// <summary>
        /// Shown alone in SWTitle1 and appended to WINDOW_TITLE to form the window's Title; the
        /// version text is part of this literal, so changing the shown version means editing this
        /// string.
        /// </summary>
        private const string WINDOW_BANNER = "2_3hallSensor_FOC_Debugger V1.0.9";

        // ---------------
        // wpf
        // ---------------                    
        public string TAG_ICON = "";
        /// <summary>
        /// Public and created with the window. InitializeComponent turns on cancellation support
        /// and attaches DoWork, ProgressChanged and RunWorkerCompleted, so the worker must not be
        /// started before that. DoWork runs on a thread-pool thread, while the other two events
        /// come back on the UI thread when the worker is started from it.
        /// </summary>
        public BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Storyboards resolve targets set by name against the window's NameScope, which
        /// InitializeComponent creates and fills with flagEllipse and StatusLed only, so any other
        /// target name would not resolve.
        /// </summary>
        Storyboard myStoryboard = new Storyboard();
        /// <summary>
        /// A separate Storyboard object, so beginning or stopping one storyboard does not affect
        /// the other.
        /// </summary>
        Storyboard myStaustStoryboard = new Storyboard();

        //读数定时器
        private DispatcherTimer timer = new DispatcherTimer();
        //下载定时器
        DispatcherTimer Downloadtimer = new DispatcherTimer();
        //开关定时器
        DispatcherTimer OnTimer = new DispatcherTimer();
        /// <summary>
        /// OnTimer, OffTimer and OnOffTimer get Tick handlers in InitializeComponent but no
        /// Interval there, so each keeps the DispatcherTimer default of TimeSpan.Zero until one is
        /// assigned. timer, Downloadtimer and readTimer are set to 100 ms, about ten ticks a
        /// second. All six raise Tick on the UI dispatcher, so a slow handler delays later ticks
        /// rather than running beside them.
        /// </summary>
        DispatcherTimer OffTimer = new DispatcherTimer();
        //开关时序
        DispatcherTimer OnOffTimer = new DispatcherTimer();
        //读轮巡定时器
        DispatcherTimer readTimer = new DispatcherTimer();

        //读取不同机型开始测试开关机时间
        DateTime dtBeginTime;
        /// <summary>
        /// Paired with dtBeginTime; subtracting one DateTime from the other gives a TimeSpan, which
        /// is negative if the end is stored before the begin time.
        /// </summary>
        DateTime dtEndTime;
        /// <summary>
        /// Holds default(DateTime), the smallest DateTime value, until it is assigned, so any
        /// comparison made before then compares against that minimum.
        /// </summary>
        DateTime dtBeginOnTestTime;
        /// <summary>
        /// dtInitTime and dtFinalTime act as a fixed lower and upper bound. Both use
        /// DateTimeKind.Unspecified, and DateTime comparison and subtraction use ticks only and
        /// ignore Kind, so mixing them with local or UTC values does no conversion.
        /// </summary>
        DateTime dtInitTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
        /// <summary>
        /// Sits less than one second below DateTime.MaxValue, so adding any span of a second or
        /// more to it throws ArgumentOutOfRangeException.
        /// </summary>
        DateTime dtFinalTime = new DateTime(9999, 12, 31, 23, 59, 59, DateTimeKind.Unspecified);

        // ---------------
        // iCode sdk
        // ---------------                                     
        private ushort m_wHubIndex = 0;
        private ushort m_wPortIndex = 0;



        public string FOLDER_ICON = "";
        public string EDITABLE_ICON = "";

        private uint m_dwOkFailFlag = 0;

        public const int ONOFF_SIMULATE_MOTOR = 1;
        public const ushort CRC_SEED = 0xFFFF;
        public const ushort POLY16 = 0x1021;

        /// <summary>
        /// The three base values start at zero. Float division by zero does not throw: a nonzero
        /// value over 0.0f gives an infinity and 0.0f over 0.0f gives NaN, so anything scaled by
        /// these before they are set shows as such.
        /// </summary>
        private float m_fMotorSpeedBase = 0.0f;
        private float m_fMotorVoltageBase = 0.0f;
        private float m_fMotorCurrentBase = 0.0f;

        public const int MAX_OFFSET_CNT = 3;


        // WM_DEVICE_CHANGE message is broadcast when a USB device is inserted or removed (power on or off)

        public const int WM_DEVICE_CHANGE = 0x0219;
        /// <summary>
        /// Codes carried in wParam of a WM_DEVICECHANGE message. DBT_DEVICEARRIVAL marks a device
        /// that has been inserted and DBT_DEVICEREMOVECOMPLETE one whose removal has finished;
        /// other wParam codes of that message match neither constant.
        /// </summary>
        const int DBT_DEVICEARRIVAL = 0x8000;
        const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        /// <summary>
        /// A const, so it cannot be switched at run time; the Simulate Comm check box on the window
        /// is a separate control and does not change it.
        /// </summary>
        const bool SW_SIMULATOR = false;

        private byte m_byFlagEllipseStopCnt = 0;


        /// <summary>
        /// A ushort constant, but C# promotes it to int in arithmetic. cst_wSampleFreq * 3 is
        /// therefore 75000, and it wraps to 9464 only if cast back to UInt16 in unchecked code.
        /// </summary>
        private const UInt16 cst_wSampleFreq = 25000;
        private const float cst_fDOUTMAX = 0.051f;   // 1.732*0.03

        /// <summary>
        /// Byte codes that come in sets: METHOD_PLL and METHOD_SMO, cst_Disable and cst_Enable, the
        /// four loop codes and the three speed-control codes. As consts, their values are copied
        /// into each use, and SPD_CTRL_MD below takes its value from SpdCtrlM_I2C.
        /// </summary>
        private const byte METHOD_PLL = 0;
        private const byte METHOD_SMO = 1;
        private const byte cst_Disable = 0;
        private const byte cst_Enable = 1;
        /// <summary>
        /// Loop codes run 0 to 3 in the order voltage, current, speed, power; a stored byte above 3
        /// matches none of them.
        /// </summary>
        private const byte Voltage_LOOP = 0;
        private const byte Current_LOOP = 1;
        private const byte Speed_LOOP = 2;
        private const byte Power_LOOP = 3;
        /// <summary>
        /// Speed-control codes run 0 to 2; SpdCtrlM_I2C, value 2, is also the value of both
        /// SPD_CTRL_MD members.
        /// </summary>
        private const byte SpdCtrlM_Anolog = 0;
        private const byte SpdCtrlM_DIGITAL = 1;
        private const byte SpdCtrlM_I2C = 2;
        /// <summary>
        /// 2π rounded to 6.283185; a float keeps about seven significant digits, so this is close
        /// to the nearest float to 2π.
        /// </summary>
        private const float cst_2PI = 6.283185f;

        public byte m_byIsLoadDefault = 0;

        // ---------------
        // GUI
        // ---------------        
        private const float CTRL_EN_OPACITY = 1.0f;
        /// <summary>
        /// These two opacities, together with CTRL_EN_COLOR and CTRL_DIS_COLOR below, give the two
        /// looks for controls: full opacity in black when enabled and half opacity in gray when
        /// disabled.
        /// </summary>
        private const float CTRL_DIS_OPACITY = 0.5f;
        /// <summary>
        /// Stays null until a curve object is created, so any use before then has to test for null
        /// first.
        /// </summary>
        DrawPolyLine m_hallLaCurveDpl = null;

        /// <summary>
        /// Both child windows start null, so a null check tells whether one has been created yet.
        /// </summary>
        SpecialSettingWindow spWindow = null;
        public AdvancedWindow adWindow = null;

        /// <summary>
        /// Starts false, as does IsChecked of checkBox_AutoExitMsgBox; that check box's Click event
        /// is wired in InitializeComponent.
        /// </summary>
        bool m_isExitMsgBoxAuto = false;

        /// <summary>
        /// A count of milliseconds, so 1000 is one second.
        /// </summary>
        private const int AUTO_EXIT_MSG_BOX_TIME = 1000;

        /// <summary>
        /// Counts held as ushort. A loop index up to MAX_SPEED_PWM_CNT - 1 covers six entries, one
        /// more than the five of MAX_SPEED_CNT and MAX_VOL_CNT.
        /// </summary>
        public const ushort MAX_SPEED_CNT = 5;
        public const ushort MAX_SPEED_PWM_CNT = 6;
        public const ushort MAX_VOL_CNT = 5;


        // 测试结果统计
        public int m_i32TotalCnt = 0;

        /// <summary>
        /// Public int counters that start at zero. A plain increment is not atomic, so an update
        /// from a thread other than the UI thread needs Interlocked or a dispatch to stay exact.
        /// </summary>
        public int m_i32SuccCnt = 0;
        public int m_i32FailCnt = 0;

        bool m_isInCommand = false;

        /// <summary>
        /// A Thread object can be started only once; a second Start call throws
        /// ThreadStateException, so running the thread again needs a new Thread. Because
        /// IsBackground is true, it does not keep the process alive once all foreground threads
        /// have ended.
        /// </summary>
        private System.Threading.Thread timeThread;

        /// <summary>
        /// Both animations start null and have to be built before a storyboard can hold them.
        /// </summary>
        private System.Windows.Media.Animation.DoubleAnimation da;
        private System.Windows.Media.Animation.DoubleAnimation daStatusLed;

        public int i32OptVal;


        /// <summary>
        /// InitializeComponent runs first because it creates the whole layout and fills
        /// `tabControl1`. `timeThread` is created here and started by the first on/off test.
        /// `g_csvHelper` stays null until RecordOnOffError2CSV creates it with the CSV file name.
        /// </summary>
        public MainWindow()
        {


            // Field initializers run before this constructor body, so every control field,
            // m_paramClass and m_clsDlgItemSet45 already exist when InitializeComponent adds,
            // binds and fills them.
            InitializeComponent();

            // DispatcherThread runs on this new thread, not the UI thread. Any window control it
            // touches must be reached through Dispatcher.Invoke or BeginInvoke, because WPF throws
            // InvalidOperationException on access from another thread.
            timeThread = new System.Threading.Thread(DispatcherThread) { IsBackground = true };
        }

        /// <summary>
        /// CharSet.Auto selects the Unicode entry point, OutputDebugStringW, on Unicode Windows;
        /// the text goes to an attached debugger or a debug-output viewer.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern void OutputDebugString(string message);


        /// <summary>
        /// Bound to the ANSI form by an explicit entry point. With no CharSet given, DllImport
        /// marshals the two String arguments as ANSI text in the current code page.
        /// </summary>
        [DllImportAttribute("user32.dll", EntryPoint = "MessageBoxTimeoutA")]
        public static extern int MessageBoxTimeoutA(IntPtr hWnd, String msg, String caps, int type, int Id, int time);

        private CSVHelper g_csvHelper;

        /// <summary>
        /// Public and created with the window, so it is non-null from construction onward unless it
        /// is reassigned.
        /// </summary>
        public ParamStructureDef m_sMotorParamCfg = new ParamStructureDef();
        FileScriptParser commonConfigSetting = new FileScriptParser();
        /// <summary>
        /// Must exist before InitializeComponent, which fills comboBox_HallSwiMd with
        /// GetHallSwiStrByIdx results for indexes 0 through 7; the field initializer guarantees
        /// that order.
        /// </summary>
        C_DlgItemSetting45 m_clsDlgItemSet45 = new C_DlgItemSetting45();
        /// <summary>
        /// Source of the two-way LcpDa binding on textBox_LcpDa. The Binding keeps a reference to
        /// this instance, so assigning a new ParamClassDef to the field later would leave the box
        /// bound to the old object.
        /// </summary>
        ParamClassDef m_paramClass = new ParamClassDef();

        // sensor mode (-1 none, 0 full, 1 sensor, 2 sensorless) and circuit type chosen at start-up
        internal short m_i16SensorMode = -1;
        private byte m_byCircuitType = 0;
        private bool m_bReload = false;
        private bool m_isInitialized = false;
        private bool m_isWindowClosing = false;
        private byte m_byPreCtrlMode = 0;
        private byte m_byPreRpdAlignSel = 0;
        private byte m_byPowerSel = 0;
        private byte m_byTabIndex = 0;
        /// <summary>
        /// X and Y values are kept in two parallel lists: index i of one pairs with index i of the
        /// other, so both must grow and shrink together.
        /// </summary>
        private System.Collections.Generic.List<float> m_fTableCurveXList = new System.Collections.Generic.List<float>();
        private System.Collections.Generic.List<float> m_fTableCurveYList = new System.Collections.Generic.List<float>();
        private System.Windows.Media.PointCollection m_hallLaCurveDataSource = null;
        // pixel bounds of the control-mode curve in gridCLCurve
        private float flXMax = 435f;
        private float flYMax = 20f;
        /// <summary>
        /// Static readonly brushes taken from Brushes, which are frozen. Frozen brushes can be
        /// shared by many controls and read from any thread, but they cannot be modified.
        /// </summary>
        private static readonly System.Windows.Media.Brush CTRL_EN_COLOR = System.Windows.Media.Brushes.Black;
        private static readonly System.Windows.Media.Brush CTRL_DIS_COLOR = System.Windows.Media.Brushes.Gray;

        // device
        private DllDebuggerAPI.PFN_GPL32DownloaderCallback pfnStatusCallback = new DllDebuggerAPI.PFN_GPL32DownloaderCallback(DllDebuggerAPI._DeviceStatusCallback);
        /// <summary>
        /// Both lists of serial strings start empty. List&lt;string&gt;.Contains uses ordinal
        /// string equality, so serials that differ only in case count as different.
        /// </summary>
        private System.Collections.Generic.List<string> arrDeviceSN = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> arrPulloutDeviceSN = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<DllDebuggerAPI.S_DevMapInfo> arrPortMapInfo = new System.Collections.Generic.List<DllDebuggerAPI.S_DevMapInfo>();
        private System.Collections.Generic.List<CDevListItemData> m_DevList = new System.Collections.Generic.List<CDevListItemData>();
        private int i32Flag = 0;
        private bool m_bFindDev = false;
        private bool isConnented = false;
        private byte m_byCommunicationStatus = 0;
        private byte m_bySlaveId = 0;
        private ushort m_wMotorFlag = 0;
        private byte m_byDebugFlag = 0;
        private int i32Test = 0;
        /// <summary>
        /// Each of the three S_PreReg values gets its own address and value arrays of MAX_REG_NUM
        /// entries. At construction none of them shares storage with another, and both arrays in
        /// each have the same length.
        /// </summary>
        private DllDebuggerAPI.S_PreReg sPreReg = new DllDebuggerAPI.S_PreReg { adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM], adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM] };
        private DllDebuggerAPI.S_PreReg sPreCcfgReg = new DllDebuggerAPI.S_PreReg { adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM], adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM] };
        private DllDebuggerAPI.S_PreReg sPreRReg = new DllDebuggerAPI.S_PreReg { adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM], adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM] };
        /// <summary>
        /// MB_OK, value 0, is the plain single-button style for the type argument of
        /// MessageBoxTimeoutA.
        /// </summary>
        private const int MB_OK = 0;

        // status readout
        private byte m_byMotorStatus, m_byFaultStatus, m_byFaultStatus2, m_byFaultCnt, m_byPreFaultCode, m_byOldFaultVal;
        private ushort m_wRunningSpeed, m_wTheta, m_wOmega, m_wUDCVal, m_wWOUTVal, m_wUQVal, m_wUDVal,
            m_wIA_MaxVal, m_wIB_MaxVal, m_wIC_MaxVal, m_wIA_ARefVal, m_wIB_ARefVal, m_wIC_ARefVal, m_wEmfVal,
            m_wPwmReal, m_wIQFDBVal, m_wTimArrVal, m_wTrip, m_wPower, m_wHallOmega, m_wRsv, m_wIPDPositionVal, m_wSpdCtrl;

        // efuse and code file
        private byte[] m_byEfuseArr = new byte[DllDebuggerAPI.MAX_VALUE];
        /// <summary>
        /// m_byEfuseArr and m_byREfuseArr share the MAX_VALUE length, and the three bit arrays
        /// below share MAX_EFUSE_NUM, so an element-by-element comparison within either group stays
        /// in range.
        /// </summary>
        private byte[] m_byREfuseArr = new byte[DllDebuggerAPI.MAX_VALUE];
        private byte[] m_byWEfuseBitArr = new byte[DllDebuggerAPI.MAX_EFUSE_NUM];
        private byte[] m_byREfuseBitArr = new byte[DllDebuggerAPI.MAX_EFUSE_NUM];
        private byte[] m_byAdminREfuseBitArr = new byte[DllDebuggerAPI.MAX_EFUSE_NUM];
        private ushort m_wDownloadFlag = 0;
        /// <summary>
        /// Three uint counters declared together; in unchecked code uint arithmetic wraps past
        /// 4294967295 instead of throwing.
        /// </summary>
        private uint m_dwPassCnt = 0, m_dwFailCnt = 0, m_dwTotalCnt = 0;

        // on/off test; the flags are polled by timeThread
        private volatile bool m_bFinishedTest, m_bCanceled, m_bStartFlag, m_bStopFlag;
        private bool m_bIsFaultStop = false;
        private ParamStructureDef.S_OnOffTestRecordCfg m_OnOffTestRecordS;
        /// <summary>
        /// Starts empty; Clear empties it without replacing the list object.
        /// </summary>
        private System.Collections.Generic.List<ParamStructureDef.S_OnOffTestRecordCfg> m_OnOffTestTotalList = new System.Collections.Generic.List<ParamStructureDef.S_OnOffTestRecordCfg>();
        private ushort m_wFailRealCnt = 0;
        private byte m_byStartTimeDelay = 0;

        /// <summary>
        /// Starts at eRES_OK = 0 and counts up, so eRES_DEBUGGING is 1 and eRES_CREATE_TASK_FAIL is
        /// 2.
        /// </summary>
        enum E_RES_TYPE { eRES_OK = 0, eRES_DEBUGGING, eRES_CREATE_TASK_FAIL }
        /// <summary>
        /// Byte-backed, so a yes/no value casts straight to and from byte flags:
        /// (byte)E_YES_NO.eYES is 1.
        /// </summary>
        enum E_YES_NO : byte { eNO = 0, eYES = 1 }
        /// <summary>
        /// FT8215_CMD_FAIL takes the next value, 1.
        /// </summary>
        enum E_CMD_OP_STATE { FT8215_CMD_SUCCESS = 0, FT8215_CMD_FAIL }
        // link status read by pass-through command 3: 1 is a link that did not answer
        enum E_COMM_ST : byte { IIC_COMM_OK = 0, IIC_SCL_L_SDA_H_TIME_OUT = 1 }
        /// <summary>
        /// Here success is 1, while M_ERR_CODE and eTX_ERR_CODE use 0 for success, so results from
        /// each family must be compared with their own enum rather than a bare 0 or 1.
        /// </summary>
        enum LBCOMM_ERR_CODE : byte { LB_COMM_SUCCESS = 1 }
        enum M_ERR_CODE { M_SUCCESS = 0 }
        enum eTX_ERR_CODE { TX_SUCCESS = 0, TX_PARAM_ERR }
        /// <summary>
        /// Values follow declaration order: 4.5 V is 0, 5.0 V is 1, 3.0 V is 2 and 4.0 V is 3. The
        /// AdcVRef radio buttons are grouped in the same order, so the position of the checked
        /// button matches the enum value.
        /// </summary>
        enum ADC_REF_VOLTAGE_SEL : byte { ADCREF_45V = 0, ADCREF_50V, ADCREF_30V, ADCREF_40V }
        /// <summary>
        /// Members take 0 to 3 in declaration order. No member stands for a value above 3, and
        /// casting such a byte gives an unnamed enum value rather than an error.
        /// </summary>
        enum EN_CSA_AMP_VM_1_2V7_MAX_COEF : byte { FANDAZHI2 = 0, FANDAZHI4, FANDAZHI6, FANDAZHI8 }
        /// <summary>
        /// The sixteen steps run 0 to 15. LOCK_FREQ2IDX_DEF is another name for 0, so ToString or
        /// Enum.GetName of value 0 may return either name.
        /// </summary>
        enum PWM_FREQ2IDX : ushort { LOCK_FREQ10 = 0, LOCK_FREQ16, LOCK_FREQ20, LOCK_FREQ25, LOCK_FREQ32, LOCK_FREQ40, LOCK_FREQ50, LOCK_FREQ64, LOCK_FREQ80, LOCK_FREQ100, LOCK_FREQ128, LOCK_FREQ160, LOCK_FREQ200, LOCK_FREQ256, LOCK_FREQ320, LOCK_FREQ400, LOCK_FREQ2IDX_DEF = LOCK_FREQ10 }
        // speed control mode 2 (register-set speed) is the one the program can stop itself
        enum SPD_CTRL_MD : byte { HALLA = SpdCtrlM_I2C, Hall_FG = SpdCtrlM_I2C }
        enum BUTTON_CLKS : byte { CLOCK_1HZ = 1 }
        enum BUTTON_MAX_GROUPS : byte { MAXGROUP_DEF = 2 }
        /// <summary>
        /// The two offsets are adjacent, 38 then 39.
        /// </summary>
        enum E_FWDATA_OFFSET { E_FW_I2C_SLAVE_ADDR = 38, E_FW_I2C_SLAVE_ID = 39 }
        /// <summary>
        /// Backed by uint, so the 0x88 offset can be added to a uint address without a cast.
        /// </summary>
        enum E_FW_INFO_TAB_OFFSET : uint { E_FW_I2CADDR = 0x88 }
        /// <summary>
        /// A static class of constants rather than an enum, so WRITE_FIXED is a plain byte and
        /// assigns to byte fields such as m_byWriteBufSrcMode without a cast.
        /// </summary>
        static class FIXED_TYPE { public const byte WRITE_FIXED = 0; }


        public ushort m_wTgtSrcVal = 0;
        private string m_strWriteBinFile = "";
        private byte m_byWriteBufSrcMode = FIXED_TYPE.WRITE_FIXED;

        private string _strCurPath = "";
        private string m_strFilePath = "";

        private string m_strFailRemark = "";

        private E_BtnOptType m_eBtnOptType;
        private float m_fHW_RSHUNT = 0;
        private float m_fHW_AMPGAIN = 0 ;
        private float m_fHW_ADC_REF = 0;

        // ---------------
        // layout
        // ---------------
        internal Image SWIcon = new Image();
        /// <summary>
        /// Every layout control is created by its field initializer before the constructor runs, so
        /// InitializeComponent only arranges and configures existing objects and never creates
        /// them.
        /// </summary>
        internal Label SWTitle = new Label();
        internal Label SWTitle1 = new Label();
        internal Button btn_WinMin = new Button();
        internal Button btn_WinMax = new Button();
        internal Button btn_WinClose = new Button();
        internal MenuItem menuOpen = new MenuItem();
        internal MenuItem menuAbout = new MenuItem();
        internal MenuItem MenuSave = new MenuItem();
        internal MenuItem MenuLoadDefaultCfg = new MenuItem();
        internal MenuItem MenuDebug = new MenuItem();
        internal MenuItem MenuStop = new MenuItem();
        internal CheckBox checkBox_SimulateComm = new CheckBox();
        internal CheckBox checkBox_AutoExitMsgBox = new CheckBox();
        internal TreeView treeView1 = new TreeView();
        internal GroupBox groupBox1 = new GroupBox();
        internal TextBox textBox_SlvID = new TextBox();
        internal Label label44 = new Label();
        internal TextBox textBox_UID1 = new TextBox();
        internal Label label45 = new Label();
        internal TextBox textBox_SetI2CAddr = new TextBox();
        internal TextBox textBox_SetChipID = new TextBox();
        internal Button btn_ReadID = new Button();
        internal Button btn_WriteID = new Button();
        internal StatusBar statusBar1 = new StatusBar();
        /// <summary>
        /// The only control given a fixed size in its initializer. It sits in a StatusBarItem of
        /// statusBar1 and is also registered in the NameScope as StatusLed.
        /// </summary>
        internal Ellipse StatusLed = new Ellipse { Width = 12, Height = 12 };
        /// <summary>
        /// Tabs are added in AddTab call order, so the indexes are Hall 0, Motor &amp; FOC 1, Start
        /// &amp; Speed 2, Extended 3, Protection 4, Debugging 5, Registers 6, Code File 7 and Run
        /// 8, which differ from the tabItem number suffixes. It is added to the root last and so
        /// fills the space the docked parts leave.
        /// </summary>
        internal TabControl tabControl1 = new TabControl();

        /// <summary>
        /// Named tabItem7 but added first, so it is index 0.
        /// </summary>
        internal TabItem tabItem7 = new TabItem();
        internal GroupBox groupBox_TempParamCfg = new GroupBox();
        internal Label label115 = new Label();
        internal Label label116 = new Label();
        internal Label label117 = new Label();
        internal Label label118 = new Label();
        internal Label label119 = new Label();
        internal Label label120 = new Label();
        internal Label label121 = new Label();
        internal Label label122 = new Label();
        internal Label label123 = new Label();
        internal Label label124 = new Label();
        internal Label label125 = new Label();
        internal Label label126 = new Label();
        internal Label label127 = new Label();
        internal Label label128 = new Label();
        internal Label label129 = new Label();
        internal Label label130 = new Label();
        internal Label label1301 = new Label();
        internal ComboBox comboBox_HallMode = new ComboBox();
        internal RadioButton radioBtn_HallComMd0 = new RadioButton();
        internal RadioButton radioBtn_HallComMd1 = new RadioButton();
        internal RadioButton radioBtn_HallComMd3 = new RadioButton();
        internal RadioButton radioBtn_Hall0RevDis = new RadioButton();
        internal RadioButton radioBtn_Hall0RevEn = new RadioButton();
        internal RadioButton radioBtn_Hall1RevDis = new RadioButton();
        internal RadioButton radioBtn_Hall1RevEn = new RadioButton();
        internal RadioButton radioBtn_Hall2RevDis = new RadioButton();
        internal RadioButton radioBtn_Hall2RevEn = new RadioButton();
        internal ComboBox comboBox_HallFgMd = new ComboBox();
        internal RadioButton radioBtn_HallForMdDis = new RadioButton();
        internal RadioButton radioBtn_HallForMDEn = new RadioButton();
        internal RadioButton radioBtn_HallStaMdDis = new RadioButton();
        internal RadioButton radioBtn_HallStaMdEn = new RadioButton();
        internal RadioButton radioBtn_HallCorMdDis = new RadioButton();
        internal RadioButton radioBtn_HallCorMdEn = new RadioButton();
        internal RadioButton radioBtn_HallPllDis = new RadioButton();
        internal RadioButton radioBtn_HallPllEn = new RadioButton();
        internal RadioButton radioBtn_HallLockSwiDis = new RadioButton();
        internal RadioButton radioBtn_HallLockSwiEn = new RadioButton();
        internal RadioButton radioBtn_HallStaOpDis = new RadioButton();
        internal RadioButton radioBtn_HallStaOpEn = new RadioButton();
        internal RadioButton radioBtn_HallCalMdDis = new RadioButton();
        internal RadioButton radioBtn_HallCallMdEn = new RadioButton();
        internal RadioButton radioBtn_HallSvMdDis = new RadioButton();
        internal RadioButton radioBtn_HallSvMdEn = new RadioButton();
        internal RadioButton radioBtn_HallLockExtEn = new RadioButton();
        internal RadioButton radioBtn_HallLockExtDis = new RadioButton();
        /// <summary>
        /// slider_HallLockSel and slider_HallSwiMd run 0 to 7 with snapping, giving eight whole
        /// positions. Only slider_HallLockSel is paired with its text block through BindSliderText;
        /// both raise ValueChanged to their own handlers.
        /// </summary>
        internal Slider slider_HallLockSel = new Slider();
        internal TextBlock textBlock_HallLockSel = new TextBlock();
        internal Slider slider_HallSwiMd = new Slider();
        internal TextBlock textBlock_HallSwiMd = new TextBlock();
        internal Label label_HallPu = new Label();
        internal RadioButton radioBtn_HallPu0 = new RadioButton();
        internal RadioButton radioBtn_HallPu1 = new RadioButton();
        internal GroupBox groupBox_HallLeadAngle = new GroupBox();
        internal Label label131 = new Label();
        /// <summary>
        /// Each of the nine lead-angle sliders runs 0 to 15 in whole steps, sixteen positions. Each
        /// is paired with the text block after it and has its own ValueChanged handler.
        /// </summary>
        internal Slider slider_HallLa0 = new Slider();
        internal TextBlock textBlock_HallLa0 = new TextBlock();
        internal Label label132 = new Label();
        internal Slider slider_HallLa125 = new Slider();
        internal TextBlock textBlock_HallLa125 = new TextBlock();
        internal Label label133 = new Label();
        internal Slider slider_HallLa250 = new Slider();
        internal TextBlock textBlock_HallLa250 = new TextBlock();
        internal Label label134 = new Label();
        internal Slider slider_HallLa375 = new Slider();
        internal TextBlock textBlock_HallLa375 = new TextBlock();
        internal Label label135 = new Label();
        internal Slider slider_HallLa500 = new Slider();
        internal TextBlock textBlock_HallLa500 = new TextBlock();
        internal Label label136 = new Label();
        internal Slider slider_HallLa625 = new Slider();
        internal TextBlock textBlock_HallLa625 = new TextBlock();
        internal Label label137 = new Label();
        internal Slider slider_HallLa750 = new Slider();
        internal TextBlock textBlock_HallLa750 = new TextBlock();
        internal Label label138 = new Label();
        internal Slider slider_HallLa875 = new Slider();
        internal TextBlock textBlock_HallLa875 = new TextBlock();
        internal Label label139 = new Label();
        internal Slider slider_HallLa999 = new Slider();
        internal TextBlock textBlock_HallLa999 = new TextBlock();
        /// <summary>
        /// FillGrid gives it one column, so contentCtrl_HallLaCurve lands in row 0 and
        /// textBlock_HallLaCurvePosition in row 1, each row sized to its content. Its MouseMove
        /// handler is attached in InitializeComponent.
        /// </summary>
        internal Grid grid_HallLACurve = new Grid();
        internal ContentControl contentCtrl_HallLaCurve = new ContentControl();
        internal TextBlock textBlock_HallLaCurvePosition = new TextBlock();
        internal RadioButton radioBtn_HallLimSel0 = new RadioButton();
        internal RadioButton radioBtn_HallLimSel1 = new RadioButton();
        internal RadioButton radioBtn_HallRsv1_0 = new RadioButton();
        internal RadioButton radioBtn_HallRsv1_1 = new RadioButton();

        /// <summary>
        /// Added second, at index 1.
        /// </summary>
        internal TabItem tabItem1 = new TabItem();
        internal GroupBox groupBox_mortorHwParam = new GroupBox();
        internal Label label_JiDuiShu = new Label();
        internal TextBox textBox_JiDuiShu = new TextBox();
        internal Label label_DianZu = new Label();
        internal TextBox textBox_DianZu = new TextBox();
        internal Label label_DianGan = new Label();
        internal TextBox textBox_DianGan = new TextBox();
        internal Label label_FanDianDongShi = new Label();
        internal TextBox textBox_FanDianDongShi = new TextBox();
        internal Label label_CaiYandDianZu = new Label();
        internal TextBox textBox_CaiYandDianZu = new TextBox();
        internal Label label_FanDaBeiShu = new Label();
        internal ComboBox comboBox_FanDaBeiShu = new ComboBox();
        internal TextBox textBox_RV = new TextBox();
        internal RadioButton radioButton_VdcAdj12 = new RadioButton();
        internal RadioButton radioButton_VdcAdj65 = new RadioButton();
        internal GroupBox groupBox_FOCParamerters = new GroupBox();
        internal ComboBox comboBox_SMPMode = new ComboBox();
        internal Label label10 = new Label();
        internal Slider slider_BaseFreq = new Slider();
        internal TextBlock txtBlock_BaseFreq = new TextBlock();
        internal Label label_BaseFreq = new Label();
        internal Label label_PllSmo = new Label();
        internal RadioButton radioButton_PllSmo_Dis = new RadioButton();
        internal RadioButton radioButton_PllSmo_En = new RadioButton();
        internal Label label11 = new Label();
        internal Slider slider_SampleTime = new Slider();
        internal TextBlock txtBlock_SampleTime = new TextBlock();
        internal Label label_SampleTime = new Label();
        internal Label label_AOEN = new Label();
        internal RadioButton radioBtn_MfpDis = new RadioButton();
        internal RadioButton radioBtn_MfpEn = new RadioButton();
        internal Label label12 = new Label();
        internal Slider slider_SPDBw = new Slider();
        internal TextBlock txtBlock_SpdBw = new TextBlock();
        internal Label label_AOEK3 = new Label();
        internal TextBox textBox_MfpEk3 = new TextBox();
        internal Label label_EBWMode = new Label();
        internal Slider slider_EBWMode = new Slider();
        internal TextBlock txtBlock_EBwMode = new TextBlock();
        internal Label label5 = new Label();
        internal RadioButton radioButton_StaPll_Dis = new RadioButton();
        internal RadioButton radioButton_StaPll_En = new RadioButton();
        internal Label label14 = new Label();
        internal Slider slider_LeadAngle = new Slider();
        internal TextBlock txtBlock_LeadAngle = new TextBlock();
        internal Label label_Angle = new Label();
        internal Label label6 = new Label();
        internal ComboBox cmb_SegEn = new ComboBox();
        internal Label label15 = new Label();
        internal Slider slider_EKNum = new Slider();
        internal TextBlock txtBlock_EKNum = new TextBlock();
        internal Label label_SinAtan = new Label();
        internal RadioButton radioButton_Atan_Dis = new RadioButton();
        internal RadioButton radioButton_Atan_En = new RadioButton();
        internal Slider slider_TSMIN = new Slider();
        internal TextBlock txtBlock_TSMIN = new TextBlock();
        internal Label label_DTSEL0 = new Label();
        internal Slider slider_DTSEL = new Slider();
        /// <summary>
        /// Holds txtBlock_DTSEL as its Child, so txtBlock_DTSEL must not also be added to a panel:
        /// a WPF element can have only one logical parent, and adding a second throws
        /// InvalidOperationException.
        /// </summary>
        internal BulletDecorator bullet_dt = new BulletDecorator();
        internal TextBlock txtBlock_DTSEL = new TextBlock();
        internal Label label_DTSEL = new Label();
        /// <summary>
        /// Its four children get no Dock value, so each docks Left. With LastChildFill at its
        /// default of true, textBox_AtoBw takes whatever width is left.
        /// </summary>
        internal DockPanel ebw_atobw_dock = new DockPanel();
        internal Label label_EBW = new Label();
        internal TextBox textBox_EBw = new TextBox();
        internal Label label_AtoBw = new Label();
        internal TextBox textBox_AtoBw = new TextBox();
        internal Label label_ksiled = new Label();
        internal Slider slider_KSILDE = new Slider();
        internal TextBlock txtBlock_KSILDE = new TextBlock();
        internal GroupBox groupBox_StartConfig = new GroupBox();
        internal ComboBox comboBox_ContrlMode = new ComboBox();
        internal TextBox textBox_StartCurrent = new TextBox();
        internal Label label2001 = new Label();
        internal Slider slider_EFreQAcc = new Slider();
        internal TextBlock textBlock_EFreQAcc = new TextBlock();
        internal Label start_duty = new Label();
        internal Slider slider_startduty = new Slider();
        internal TextBlock textBolck_startDuty = new TextBlock();
        internal Slider slider_EFreQMin = new Slider();
        internal TextBlock textBlock_EFreQMin = new TextBlock();
        internal RadioButton radioButton_CloSpeed_0x = new RadioButton();
        internal RadioButton radioButton_CloSpeed_1x = new RadioButton();
        internal RadioButton radioButton_CloSpeed_2x = new RadioButton();
        internal RadioButton radioButton_CloSpeed_4x = new RadioButton();
        internal Label label29 = new Label();
        internal RadioButton radioButton_EFreQHold_1x = new RadioButton();
        internal RadioButton radioButton_EFreQHold_2x = new RadioButton();
        internal RadioButton radioButton_EFreQHold_4x = new RadioButton();
        internal RadioButton radioButton_EFreQHold_8x = new RadioButton();
        internal GroupBox groupBox_RunConfig = new GroupBox();
        internal TextBox textBox_DQKp = new TextBox();
        internal RadioButton radioButton_StaIncTime_1s = new RadioButton();
        internal RadioButton radioButton_StaIncTime_2s = new RadioButton();
        internal RadioButton radioButton_StaIncTime_4s = new RadioButton();
        internal RadioButton radioButton_StaIncTime_6s = new RadioButton();
        internal TextBox textBox_DQKi = new TextBox();
        internal Slider slider_StbInc = new Slider();
        internal TextBlock textBlock_StbInc = new TextBlock();
        internal TextBox textBox_WKp = new TextBox();
        internal Slider slider_StaInc = new Slider();
        internal TextBlock textBlock_StaInc = new TextBlock();
        internal TextBox textBox_WKi = new TextBox();
        internal RadioButton radioBtn_ITripEn0 = new RadioButton();
        internal RadioButton radioBtn_ITripEn1 = new RadioButton();
        internal Slider slider_tblock = new Slider();
        internal TextBlock textBlock_tblock = new TextBlock();

        /// <summary>
        /// Added third, at index 2.
        /// </summary>
        internal TabItem tabItem2 = new TabItem();
        internal GroupBox groupBox_AligneCfg = new GroupBox();
        /// <summary>
        /// FillGrid gives it four star-width columns. Its ten elements fill rows 0 and 1 completely
        /// and row 2 with two, so textBlock_AlignTime sits at row 2, column 0 and align_time_param
        /// at row 2, column 1.
        /// </summary>
        internal Grid align_grid = new Grid();
        internal Label label49 = new Label();
        internal Label label50 = new Label();
        internal Label label51 = new Label();
        internal ComboBox comboBox_RPDAlign = new ComboBox();
        internal Slider slider_AlignDuty = new Slider();
        internal TextBlock textBlock_AlignDuty = new TextBlock();
        internal Label duty_param = new Label();
        internal Slider slider_AlignTime = new Slider();
        internal TextBlock textBlock_AlignTime = new TextBlock();
        internal Label align_time_param = new Label();
        internal GroupBox groupBox_ShunniWindConfig = new GroupBox();
        internal ComboBox comboBox_RSDMode = new ComboBox();
        internal Label label82 = new Label();
        internal Label label1287 = new Label();
        /// <summary>
        /// Holds the two RvsAlignEn buttons and is then added as a single child of
        /// groupBox_ShunniWindConfig's panel; a UniformGrid splits its space into equal cells, two
        /// here.
        /// </summary>
        internal UniformGrid uniformgrid_rvs_algin_en = new UniformGrid();
        internal RadioButton radioBtn_RvsAlignEn0 = new RadioButton();
        internal RadioButton radioBtn_RvsAlignEn1 = new RadioButton();
        internal RadioButton radioBtn_IsdFltSel0 = new RadioButton();
        internal RadioButton radioBtn_IsdFltSel1 = new RadioButton();
        internal RadioButton radioBtn_IsdFltSel2 = new RadioButton();
        internal RadioButton radioBtn_IsdFltSel3 = new RadioButton();
        internal Slider slider_StaticSpeed = new Slider();
        internal TextBlock textBlock_StaticSpeed = new TextBlock();
        internal RadioButton radioBtn_ForwardStaSpeed_1x = new RadioButton();
        internal RadioButton radioBtn_ForwardStaSpeed_2x = new RadioButton();
        internal RadioButton radioBtn_ForwardStaSpeed_4x = new RadioButton();
        internal RadioButton radioBtn_ForwardStaSpeed_8x = new RadioButton();
        internal Slider slider_ReverseBrakeSpeed = new Slider();
        internal TextBlock textBlock_ReverseBrakeSpeed = new TextBlock();
        internal Label textBox_HaDu = new Label();
        internal Slider slider_duty = new Slider();
        internal TextBlock textblock_hall_duty = new TextBlock();
        internal Label textBox_HaDi = new Label();
        internal Slider slider_time = new Slider();
        internal TextBlock textblock_hall_time = new TextBlock();
        internal Label textBox_align_speed = new Label();
        internal Slider slider_hall_align_speed = new Slider();
        internal TextBlock textblock_hall_align_speed = new TextBlock();
        internal ComboBox comboBox_RsdBrakeEn = new ComboBox();
        internal GroupBox groupBox_OtherConfig = new GroupBox();
        /// <summary>
        /// Three columns for three elements, so comboBox_SpdCtrlMD, label41 and unifrom_pwmonoffhys
        /// share one auto-height row.
        /// </summary>
        internal Grid spd_ctrl_grid = new Grid();
        internal ComboBox comboBox_SpdCtrlMD = new ComboBox();
        internal Label label41 = new Label();
        internal UniformGrid unifrom_pwmonoffhys = new UniformGrid();
        internal RadioButton radioButton_PwmOnOffhys0 = new RadioButton();
        internal RadioButton radioButton_PwmOnOffhys1 = new RadioButton();
        internal Label label_quicksta = new Label();
        internal RadioButton radioBtn_QuickStaDis = new RadioButton();
        internal RadioButton radioBtn_QuickStaEn = new RadioButton();
        internal Label label_gliblk = new Label();
        internal RadioButton radioBtn_GliBlkEn0 = new RadioButton();
        internal RadioButton radioBtn_GliBlkEn1 = new RadioButton();
        internal TextBox textBox_LimitSpeed = new TextBox();
        internal Label label_MinSpeed = new Label();
        internal Label label_MaxSpeed = new Label();
        internal TextBox textBox_MinSpeed = new TextBox();
        internal TextBox textBox_MaxSpeed = new TextBox();
        internal Label label_XON0 = new Label();
        internal Label label_XON = new Label();
        internal Slider slider_XON = new Slider();
        /// <summary>
        /// slider_XON is paired with this TextBox, not with textBlock_XON; the text block only
        /// starts at 0. This TextBox also has its own LostFocus handler.
        /// </summary>
        internal TextBox textBox_XON = new TextBox();
        internal TextBlock textBlock_XON = new TextBlock();
        internal Label label_XON_Percent = new Label();
        internal Slider slider_XMax = new Slider();
        internal TextBox textBox_XMax = new TextBox();
        internal TextBlock textBlock_XMax = new TextBlock();
        internal Label label_XMax = new Label();
        internal Slider slider_XON0 = new Slider();
        internal TextBox textBox_XON0 = new TextBox();
        internal TextBlock textBlock_XON0 = new TextBlock();
        internal Label label_XON0_Percent = new Label();
        internal GroupBox groupBox_Curve = new GroupBox();
        /// <summary>
        /// Its MouseMove handler is attached in InitializeComponent, and labelPWM and labelRPM are
        /// its siblings in the group's panel rather than its children.
        /// </summary>
        internal Grid gridCLCurve = new Grid();
        internal Label labelPWM = new Label();
        internal Label labelRPM = new Label();

        /// <summary>
        /// Added fourth, at index 3.
        /// </summary>
        internal TabItem tabItem3 = new TabItem();
        internal GroupBox groupBox_ExtendCfg = new GroupBox();
        internal Label label_AdcVRef = new Label();
        internal RadioButton radioBtn_45V = new RadioButton();
        internal RadioButton radioBtn_50V = new RadioButton();
        internal RadioButton radioBtn_30V = new RadioButton();
        internal RadioButton radioBtn_40V = new RadioButton();
        internal Label label_pwmflt = new Label();
        internal RadioButton radioBtn_PwmFltEn0 = new RadioButton();
        internal RadioButton radioBtn_PwmFltEn1 = new RadioButton();
        internal GroupBox groupBox_CurveCfg = new GroupBox();
        /// <summary>
        /// Nested inside groupBox_CurveCfg's panel together with spd_cfg1, rather than placed
        /// directly on the tab.
        /// </summary>
        internal GroupBox align_cfg1 = new GroupBox();
        internal Label label53 = new Label();
        internal RadioButton radioBtn_RPD11_2us = new RadioButton();
        internal RadioButton radioBtn_RPD11_4us = new RadioButton();
        internal Label label52 = new Label();
        internal RadioButton radioBtn_RPD10_6us = new RadioButton();
        internal RadioButton radioBtn_RPD10_4us = new RadioButton();
        internal Label label56 = new Label();
        internal Slider slider_RPD21 = new Slider();
        internal TextBlock textBlock_RPD21 = new TextBlock();
        internal Label label55 = new Label();
        internal RadioButton radioBtn_RPD20_6us = new RadioButton();
        internal RadioButton radioBtn_RPD20_4us = new RadioButton();
        internal Label label54 = new Label();
        internal Slider slider_RPD12 = new Slider();
        internal TextBlock textBlock_RPD12 = new TextBlock();
        internal GroupBox spd_cfg1 = new GroupBox();
        internal Label label_StartClk = new Label();
        internal ComboBox comboBox_StartClk = new ComboBox();
        internal Label label_SpeedVSet = new Label();
        internal ComboBox comboBox_SpeedVSet = new ComboBox();
        internal Label label_CmpModeSel = new Label();
        internal ComboBox comboBox_CmpModeSel = new ComboBox();
        internal Label label_ThecompMd = new Label();
        internal UniformGrid unifromgrid_thecompmd = new UniformGrid();
        internal RadioButton radioBtn_ThecompMd0 = new RadioButton();
        internal RadioButton radioBtn_ThecompMd1 = new RadioButton();

        /// <summary>
        /// Added fifth, at index 4. Its controls go straight onto the tab's WrapPanel with no
        /// GroupBox, so they wrap as one long run.
        /// </summary>
        internal TabItem tabItem8 = new TabItem();
        internal ComboBox comboBox_FaultRestoreTimes = new ComboBox();
        internal RadioButton radioBtn_LossPhaseDis = new RadioButton();
        internal RadioButton radioBtn_LossPhaseEn = new RadioButton();
        internal TextBox textBox_LPNorhCur = new TextBox();
        internal RadioButton radioBtn_Lock0Dis = new RadioButton();
        internal RadioButton radioBtn_Lock0En = new RadioButton();
        internal TextBox textBox_LockMinSpeed = new TextBox();
        internal Label lock1 = new Label();
        internal RadioButton radioBtn_Lock1Dis = new RadioButton();
        internal RadioButton radioBtn_Lock1En = new RadioButton();
        internal Label lockmaxspeed = new Label();
        internal TextBox textBox_LockMaxSpeed = new TextBox();
        internal Label lock2 = new Label();
        internal RadioButton radioBtn_Lock2Dis = new RadioButton();
        internal RadioButton radioBtn_Lock2En = new RadioButton();
        internal Label label_LimitEn = new Label();
        internal ComboBox com_LimitEn = new ComboBox();
        internal Label lockemf = new Label();
        internal Slider slider_LockEmf = new Slider();
        /// <summary>
        /// Paired with slider_LockEmf. That slider gets no Maximum in InitializeComponent, so it
        /// keeps the Slider default range of 0 to 10.
        /// </summary>
        internal TextBox TextBox_LockEmf = new TextBox();
        internal Label label_LimitITrip = new Label();
        internal Slider slider_LimitITrip = new Slider();
        internal TextBox textBox_LimitITrip = new TextBox();
        internal Label label_ItripSrc = new Label();
        internal UniformGrid uniformgrid_itripsrc = new UniformGrid();
        internal RadioButton radioBtn_ItripSrc0 = new RadioButton();
        internal RadioButton radioBtn_ItripSrc1 = new RadioButton();
        internal Label label_OcpDis = new Label();
        internal UniformGrid uniform_OcpDis = new UniformGrid();
        internal RadioButton radioBtn_OcpDis0 = new RadioButton();
        internal RadioButton radioBtn_OcpDis1 = new RadioButton();
        internal Label label_OcpDa = new Label();
        internal TextBox textBox_OcpDa = new TextBox();
        internal TextBlock textBlock_OcpDa_Voltage = new TextBlock();
        internal Label label_OcpMod = new Label();
        internal UniformGrid uniformgrid_ocpmod = new UniformGrid();
        internal RadioButton radioBtn_OcpMod0 = new RadioButton();
        internal RadioButton radioBtn_OcpMod1 = new RadioButton();
        internal RadioButton radioBtn_OcpMod2 = new RadioButton();
        internal Label label_OcpSel = new Label();
        internal UniformGrid uniformgrid_ocpsel = new UniformGrid();
        internal RadioButton radioBtn_OcpSel0 = new RadioButton();
        internal RadioButton radioBtn_OcpSel1 = new RadioButton();
        internal RadioButton radioBtn_OcpSel2 = new RadioButton();
        internal RadioButton radioBtn_OcpSel3 = new RadioButton();
        internal Label label_OuvpThr = new Label();
        internal UniformGrid uniform_OuvpThr = new UniformGrid();
        internal RadioButton radioBtn_OuvpThr0 = new RadioButton();
        internal RadioButton radioBtn_OuvpThr1 = new RadioButton();
        internal Label label_OvpThr = new Label();
        internal Slider slider_OvpThr = new Slider();
        internal TextBox textBox_OvpThr = new TextBox();
        internal Label label_OvpThrUnit = new Label();
        internal Label label_UvpThr = new Label();
        internal Slider slider_UvpThr = new Slider();
        internal TextBox textBox_UvpThr = new TextBox();
        internal Label label_UvpThrUnit = new Label();
        internal Label label_OtpDis = new Label();
        internal UniformGrid uniform_OtpDis = new UniformGrid();
        internal RadioButton radioBtn_OtpDis0 = new RadioButton();
        internal RadioButton radioBtn_OtpDis1 = new RadioButton();
        internal Label label_OtpAdj = new Label();
        internal ComboBox comboBox_OtpAdj = new ComboBox();
        internal Label label_LtpSel = new Label();
        internal ComboBox comboBox_LtpSel = new ComboBox();
        internal Label label_LtpAdj = new Label();
        internal ComboBox comboBox_LtpAdj = new ComboBox();
        internal Label label_LcpDa = new Label();
        internal TextBox textBox_LcpDa = new TextBox();
        internal Label label_LcpSel = new Label();
        internal ComboBox comboBox_LcpSel = new ComboBox();
        internal Label label_IripRe = new Label();
        internal UniformGrid uniformgrid_lcpen = new UniformGrid();
        internal RadioButton radioBtn_IripRe0 = new RadioButton();
        internal RadioButton radioBtn_IripRe1 = new RadioButton();
        internal Label label_ntc = new Label();
        internal RadioButton radioBtn_EtcEn0 = new RadioButton();
        internal RadioButton radioBtn_EtcEn1 = new RadioButton();
        internal Slider slider_LockEmfThd = new Slider();
        internal TextBlock textBlock_LockEmfThd = new TextBlock();
        internal RadioButton radioBtn_CarrierSel0 = new RadioButton();
        internal RadioButton radioBtn_CarrierSel1 = new RadioButton();
        internal RadioButton radioBtn_CarrierSel2 = new RadioButton();
        internal RadioButton radioBtn_CarrierSel3 = new RadioButton();
        internal ComboBox comboBox_SlpDis = new ComboBox();
        internal RadioButton radioBtn_McOffSel0 = new RadioButton();
        internal RadioButton radioBtn_McOffSel1 = new RadioButton();
        internal RadioButton radioBtn_McOffSel2 = new RadioButton();
        internal RadioButton radioBtn_McOffSel3 = new RadioButton();
        internal Label lb_spdblk0 = new Label();
        internal WrapPanel wp_spdblk0 = new WrapPanel();
        internal TextBox textBox_SpdBlk0 = new TextBox();
        internal TextBlock textBlock_SpdBlk0_InSpeed = new TextBlock();
        internal TextBlock textBlock_SpdBlk0_OutSpeed = new TextBlock();
        internal Label lb_spdblk1 = new Label();
        internal WrapPanel wp_spdblk1 = new WrapPanel();
        internal TextBox textBox_SpdBlk1 = new TextBox();
        internal TextBlock textBlock_SpdBlk1_InSpeed = new TextBlock();
        internal TextBlock textBlock_SpdBlk1_OutSpeed = new TextBlock();
        internal Label lb_spdblk2 = new Label();
        internal WrapPanel wp_spdblk2 = new WrapPanel();
        internal TextBox textBox_SpdBlk2 = new TextBox();
        internal TextBlock textBlock_SpdBlk2_InSpeed = new TextBlock();
        internal TextBlock textBlock_SpdBlk2_OutSpeed = new TextBlock();
        internal Label lb_spdblk_wid = new Label();
        internal WrapPanel wp_spdblk_wid = new WrapPanel();
        internal TextBox textBox_SpdBlkWid = new TextBox();
        internal TextBlock textBlock_SpdBlkWid_Speed = new TextBlock();
        internal Slider slider_TheCompSel = new Slider();
        internal TextBlock textBox_TheCompSel = new TextBlock();
        internal Label label_PwrFltSel = new Label();
        internal UniformGrid unifromgrid_pwmfltset = new UniformGrid();
        internal RadioButton radioBtn_PwrFltSel0 = new RadioButton();
        internal RadioButton radioBtn_PwrFltSel1 = new RadioButton();
        internal RadioButton radioBtn_PwrFltSel2 = new RadioButton();
        internal RadioButton radioBtn_PwrFltSel3 = new RadioButton();
        internal RadioButton radioBtn_Cmp0Phy0 = new RadioButton();
        internal RadioButton radioBtn_Cmp0Phy1 = new RadioButton();
        internal RadioButton radioBtn_Cmp0Phy2 = new RadioButton();
        internal RadioButton radioBtn_Cmp0Phy3 = new RadioButton();
        internal Label lb_DirInv = new Label();
        internal UniformGrid Ug_DirInv = new UniformGrid();
        internal RadioButton radioBtn_DirInv0 = new RadioButton();
        internal RadioButton radioBtn_DirInv1 = new RadioButton();
        internal Label label_DirEn0 = new Label();
        internal UniformGrid unifromgrid_diren0 = new UniformGrid();
        internal RadioButton radioBtn_DirEn00 = new RadioButton();
        internal RadioButton radioBtn_DirEn01 = new RadioButton();
        internal Label lb_LimitSel = new Label();
        internal Slider slider_LimitSel = new Slider();
        internal TextBlock textBlock_LimitSel = new TextBlock();
        internal RadioButton radioBtn_UdcUqEn0 = new RadioButton();
        internal RadioButton radioBtn_UdcUqEn1 = new RadioButton();
        internal Label label_LowSpdSel = new Label();
        internal ComboBox cmb_LowSpdSel = new ComboBox();
        internal Label label_chargesel = new Label();
        internal ComboBox comboBox_chargesel = new ComboBox();
        internal Label label_udcBW_en = new Label();
        internal UniformGrid uniform_BW_en = new UniformGrid();
        internal RadioButton radioBtn_udcBwDis = new RadioButton();
        internal RadioButton radioBtn_udcBwEn = new RadioButton();
        internal Label label_udcBW = new Label();
        internal Slider slider_udcBW = new Slider();
        internal TextBox textBox_udcBW = new TextBox();
        internal TextBlock textBlock_udcBW = new TextBlock();
        internal Label label_udc_bw_adj = new Label();
        internal Slider udc_bw_adj = new Slider();
        internal TextBlock bw_adj = new TextBlock();
        internal Button btn_advancedOptions = new Button();
        internal ComboBox comboBox_FgDiv = new ComboBox();
        internal Label label_FgIdleSet = new Label();
        internal UniformGrid unifromgrid_fgidleset = new UniformGrid();
        internal RadioButton radioBtn_FgIdleSetDis = new RadioButton();
        internal RadioButton radioBtn_FgIdleSetEn = new RadioButton();
        internal ComboBox comboBox_FgMul = new ComboBox();
        internal Label label_RDSPU = new Label();
        internal UniformGrid unifromgrid_rdspu = new UniformGrid();
        internal RadioButton radioBtn_RdsPu0 = new RadioButton();
        internal RadioButton radioBtn_RdsPu1 = new RadioButton();
        internal Label label_FgRdMd = new Label();
        internal ComboBox comboBox_FgRdMd = new ComboBox();
        internal Label label_rdrev = new Label();
        internal UniformGrid unifromgrid_ed_rev = new UniformGrid();
        internal RadioButton radioBtn_LowSpdEn0 = new RadioButton();
        internal RadioButton radioBtn_LowSpdEn1 = new RadioButton();
        internal Label label_FgMod = new Label();
        internal UniformGrid unifromgrid_gfmod = new UniformGrid();
        internal RadioButton radioBtn_FgMod0 = new RadioButton();
        internal RadioButton radioBtn_FgMod1 = new RadioButton();
        internal Label label_fg_pu = new Label();
        internal UniformGrid unifrom_fg_pu = new UniformGrid();
        internal RadioButton radioBtn_FgPu0 = new RadioButton();
        internal RadioButton radioBtn_FgPu1 = new RadioButton();
        internal Label label_FGCloseDelaySet = new Label();
        internal UniformGrid unifromgrid_fgclosedelayset = new UniformGrid();
        internal RadioButton radioBtn_04s = new RadioButton();
        internal RadioButton radioBtn_08s = new RadioButton();
        internal RadioButton radioBtn_12s = new RadioButton();
        internal RadioButton radioBtn_16s = new RadioButton();

        /// <summary>
        /// Added sixth, at index 5.
        /// </summary>
        internal TabItem tabItem4 = new TabItem();
        internal GroupBox groupBox4 = new GroupBox();
        internal Label label87 = new Label();
        internal Label label88 = new Label();
        internal RadioButton radioBtn_dbgmd0 = new RadioButton();
        internal RadioButton radioBtn_dbgmd1 = new RadioButton();
        internal RadioButton radioBtn_dbgmd2 = new RadioButton();
        internal RadioButton radioBtn_dbgmd3 = new RadioButton();
        internal Label label89 = new Label();
        internal Label label90 = new Label();
        internal Label label91 = new Label();
        internal Label label92 = new Label();
        internal Label label93 = new Label();
        internal Slider slider_SpdCtrl = new Slider();
        /// <summary>
        /// Paired with slider_SpdCtrl through BindSliderText and also handled on LostFocus.
        /// slider_SpdCtrl gets no Maximum in InitializeComponent, so it keeps the Slider default of
        /// 0 to 10.
        /// </summary>
        internal TextBox textBox_SpdCtrl = new TextBox();
        internal Label label94 = new Label();
        internal RadioButton radioBtn_MotorDirDis = new RadioButton();
        internal RadioButton radioBtn_MotorDirEn = new RadioButton();
        internal RadioButton radioBtn_PwmDis = new RadioButton();
        internal RadioButton radioBtn_PwmEn = new RadioButton();
        internal ComboBox comboBox_FocDebug12 = new ComboBox();
        internal ComboBox comboBox_FocDebug34 = new ComboBox();
        internal TextBox textBox_MotorStatus = new TextBox();
        internal Label lblMessage = new Label();
        /// <summary>
        /// A Button whose Name is set and registered in the NameScope in InitializeComponent, so
        /// storyboards can target it by name.
        /// </summary>
        internal Button flagEllipse = new Button();
        internal Label label_Speed = new Label();
        internal TextBox textBox_TargetSpeed = new TextBox();
        internal Label label_rpm = new Label();
        internal GroupBox groupBox5 = new GroupBox();
        internal Label label30 = new Label();
        internal TextBox textBox_FaultStatus = new TextBox();
        internal TextBox textBox_FaultStatus2 = new TextBox();
        internal Button ellipse_DuZhan = new Button();
        internal Button ellipse_LossPhase = new Button();
        internal Button ellipse_OverVoltage = new Button();
        internal Button ellipse_uvpsw = new Button();
        internal Button ellipse_OverTemp = new Button();
        internal Button ellipse_OverCurrent = new Button();
        internal Button ellipse_IrefErr = new Button();
        internal Button ellipse_HallAbn = new Button();
        internal Label label_DuZhan = new Label();
        internal Label label_PhaseLoss = new Label();
        internal Label label_OVOL = new Label();
        internal Label label_UVPSW = new Label();
        internal Label label_TSD = new Label();
        internal Label label_OCP = new Label();
        internal Label lavel_hall_abn = new Label();
        internal Button ellipse_UnderVoltage = new Button();
        internal Button ellipse_ltp = new Button();
        internal Button ellipse_lcp = new Button();
        internal GroupBox groupBox7 = new GroupBox();
        internal Label label31 = new Label();
        internal Label label_OMEGA = new Label();
        internal Label label_UDC = new Label();
        internal Label label_WOUT = new Label();
        internal Label label_UQ = new Label();
        internal Label label_UD = new Label();
        internal Label label_IA_MAX = new Label();
        internal Label label_IB_MAX = new Label();
        internal Label label_ITRIP = new Label();
        internal Label label_HallOmega = new Label();
        internal Label label_IPDPOSITION = new Label();
        internal TextBox textBox_THETA = new TextBox();
        internal TextBox textBox_OMEGA = new TextBox();
        internal TextBox textBox_UDC = new TextBox();
        internal TextBox textBox_WOUT = new TextBox();
        internal TextBox textBox_UQ = new TextBox();
        internal TextBox textBox_UD = new TextBox();
        internal TextBox textBox_IA_MAX = new TextBox();
        internal TextBox textBox_IB_MAX = new TextBox();
        internal TextBox textBox_ITRIP = new TextBox();
        internal TextBox textBox_HallOmega = new TextBox();
        internal TextBox textBox_IPDPOSITION = new TextBox();
        internal Label label_IA_AREF = new Label();
        internal Label label_IB_AREF = new Label();
        internal Label label_IC_AREF = new Label();
        internal Label label_EMF = new Label();
        internal Label label_PWM_REAL = new Label();
        internal Label label_IQFDB = new Label();
        internal Label label_tim_arr = new Label();
        internal Label label_IC_MAX = new Label();
        internal Label label_POWER = new Label();
        internal Label label_RSV = new Label();
        internal TextBox textBox_IA_AREF = new TextBox();
        internal TextBox textBox_IB_AREF = new TextBox();
        internal TextBox textBox_IC_AREF = new TextBox();
        internal TextBox textBox_EMF = new TextBox();
        internal TextBox textBox_PWM_REAL = new TextBox();
        internal TextBox textBox_IQFDB = new TextBox();
        internal TextBox textBox_tim_arr = new TextBox();
        internal TextBox textBox_IC_MAX = new TextBox();
        internal TextBox textBox_POWER = new TextBox();
        internal TextBox textBox_RSV = new TextBox();
        internal TextBox textBox_StatusReg_SpdCtrl = new TextBox();
        internal GroupBox groupBox2 = new GroupBox();
        internal Label label_OnOffEn = new Label();
        internal Label label_StartDuty = new Label();
        internal Label label_StopDuty = new Label();
        internal Label label_TotalCnt = new Label();
        internal Label label_StartTime = new Label();
        internal Label label_StopTime = new Label();
        internal Label label_ExeCnt = new Label();
        internal Label label_FailCnt = new Label();
        internal CheckBox checkBox_EnNewOnOffTest = new CheckBox();
        internal TextBox textBox_StartDuty = new TextBox();
        internal TextBox textBox_StopDuty = new TextBox();
        internal TextBox textBox_TotalOnOffCnt = new TextBox();
        internal TextBox textBox_StartDurationTime = new TextBox();
        internal TextBox textBox_StopDurationTime = new TextBox();
        internal TextBox textBox_DoneCnt = new TextBox();
        internal TextBox textBox_FailCnt = new TextBox();
        internal Label label_StartUnit = new Label();
        internal Label label_StopUnit = new Label();
        internal Label label_StartDurationUnit = new Label();
        internal Label label_StopDurationUnit = new Label();
        /// <summary>
        /// Checked and Unchecked both go to checkBox_DirSwitch_Checked, so that handler runs on
        /// either change and has to read IsChecked to tell which one happened.
        /// </summary>
        internal CheckBox checkBox_DirSwitch = new CheckBox();

        /// <summary>
        /// Added seventh, at index 6.
        /// </summary>
        internal TabItem tabItem5 = new TabItem();
        internal GroupBox groupBox_TempSolution = new GroupBox();
        internal Label label21 = new Label();
        internal Label label22 = new Label();
        internal Label label23 = new Label();
        internal ComboBox comboBox_HallMd = new ComboBox();
        internal ComboBox comboBox_HallSwiMd = new ComboBox();
        internal ComboBox comboBox_PwmFlgSel = new ComboBox();
        internal Label label73 = new Label();
        internal Label label84 = new Label();
        internal TextBox textBox_A8 = new TextBox();
        internal Label label48 = new Label();
        internal Label label57 = new Label();
        internal Label label58 = new Label();
        internal TextBox textBox_A9 = new TextBox();
        internal TextBox textBox_AA = new TextBox();
        internal TextBox textBox_AB = new TextBox();
        internal TextBox textBox_AC = new TextBox();
        internal Label label59 = new Label();
        internal Label label68 = new Label();
        internal TextBox textBox_AD = new TextBox();
        internal Label label70 = new Label();
        internal Label label71 = new Label();
        internal Label label85 = new Label();
        internal TextBox textBox_AE = new TextBox();
        internal TextBox textBox_AF = new TextBox();
        internal TextBox textBox_B0 = new TextBox();
        internal TextBox textBox_B1 = new TextBox();
        internal Label label43 = new Label();
        internal Label label46 = new Label();
        internal Label label47 = new Label();
        internal TextBox textBox_B2 = new TextBox();
        internal TextBox textBox_B3 = new TextBox();
        internal TextBox textBox_B4 = new TextBox();
        internal Label label95 = new Label();
        internal Label label96 = new Label();
        internal Label label97 = new Label();
        internal TextBox textBox_B5 = new TextBox();
        internal TextBox textBox_B6 = new TextBox();
        internal TextBox textBox_B7 = new TextBox();
        internal Label label98 = new Label();
        internal TextBox textBox_94 = new TextBox();
        internal Label label99 = new Label();
        internal TextBox textBox_mpf_k3 = new TextBox();
        internal Label label100 = new Label();
        internal TextBox textBox_B8 = new TextBox();
        internal Label label101 = new Label();
        internal TextBox textBox_B9 = new TextBox();
        internal Label label102 = new Label();
        internal TextBox textBox_BA = new TextBox();
        internal Label label103 = new Label();
        internal TextBox textBox_BB = new TextBox();
        internal Label label104 = new Label();
        internal TextBox textBox_BC = new TextBox();
        internal Label label105 = new Label();
        internal TextBox textBox_BD = new TextBox();
        internal Label label106 = new Label();
        internal TextBox textBox_BE = new TextBox();
        internal Label label107 = new Label();
        internal TextBox textBox_BF = new TextBox();
        internal Label label108 = new Label();
        internal TextBox textBox_97 = new TextBox();
        internal Label label109 = new Label();
        internal TextBox textBox_98 = new TextBox();
        internal Label label110 = new Label();
        internal TextBox textBox_99 = new TextBox();
        internal Label label111 = new Label();
        internal TextBox textBox_9A = new TextBox();
        internal Label label112 = new Label();
        internal TextBox textBox_9B = new TextBox();
        internal Label label113 = new Label();
        internal TextBox textBox_A1 = new TextBox();
        internal Label label114 = new Label();
        internal TextBox textBox_A2 = new TextBox();

        /// <summary>
        /// Added eighth, at index 7.
        /// </summary>
        internal TabItem tabItem6 = new TabItem();
        internal Button btn_Generate = new Button();
        internal Button btn_Open = new Button();
        internal Label label_CodeFile = new Label();
        internal TextBox textBox_CodeFile = new TextBox();
        internal Label label_SrcCrc = new Label();
        internal Label label_SrcCodeFile = new Label();
        internal Label label_CodeFileAddress = new Label();
        internal Label label_Bin_I2CAddr = new Label();
        internal CheckBox checkBox_EnableWritingMode = new CheckBox();
        internal Button btn_WriteEfuse = new Button();
        internal Button btn_Verify = new Button();
        internal Label label_WriteFile = new Label();
        internal Label label_VerifyFile = new Label();
        internal Button ellipse_Verify = new Button();
        internal Label label_TargetCrc = new Label();
        internal Label label_VerifyStatus = new Label();
        internal Label label_ChipCode = new Label();
        internal Label label_WriteTotalCnt = new Label();
        internal TextBox textBox_TotalCnt = new TextBox();
        internal Label label_WritePassedCnt = new Label();
        internal TextBox textBox_PassedCnt = new TextBox();
        internal Label label_WriteFailedCnt = new Label();
        internal TextBox textBox_FailedCnt = new TextBox();

        /// <summary>
        /// Added last, at index 8.
        /// </summary>
        internal TabItem tabItemS6 = new TabItem();
        internal TextBox textBox_RegBC = new TextBox();
        internal TextBox textBox_RegBD = new TextBox();
        internal Button btn_CodeTest = new Button();
        internal Button btnDebug = new Button();
        internal Button btnStartBw = new Button();
        internal Button btn_OnOffTest = new Button();

        /// <summary>
        /// Order matters in this method. The title bar, menu, options row, status bar and left
        /// panel are docked before tabControl1 is added; a DockPanel hands out space in child
        /// order, and with LastChildFill true by default the last child, tabControl1, fills the
        /// rest. Because the status bar is docked Bottom before the left panel, it spans the full
        /// width. Each control goes into exactly one parent. Slider maxima plus
        /// IsSnapToTickEnabled, with its default TickFrequency of 1, keep the listed sliders on
        /// whole numbers.
        /// </summary>
        private void InitializeComponent()
        {
            DockPanel root = new DockPanel();
            Content = root;

            StackPanel titleBar = new StackPanel { Orientation = Orientation.Horizontal };
            AddDocked(root, titleBar, Dock.Top);
            AddAll(titleBar, SWIcon, SWTitle, SWTitle1, btn_WinMin, btn_WinMax, btn_WinClose);

            Menu menu = new Menu();
            menu.Items.Add(menuOpen);
            menu.Items.Add(MenuSave);
            menu.Items.Add(MenuLoadDefaultCfg);
            menu.Items.Add(MenuDebug);
            menu.Items.Add(MenuStop);
            menu.Items.Add(menuAbout);
            AddDocked(root, menu, Dock.Top);

            StackPanel options = new StackPanel { Orientation = Orientation.Horizontal };
            AddDocked(root, options, Dock.Top);
            AddAll(options, checkBox_SimulateComm, checkBox_AutoExitMsgBox);

            statusBar1.Items.Add(new StatusBarItem { Content = StatusLed });
            AddDocked(root, statusBar1, Dock.Bottom);

            StackPanel leftPanel = new StackPanel();
            AddDocked(root, leftPanel, Dock.Left);
            AddAll(leftPanel, treeView1);
            AddAll(AddGroup(leftPanel, groupBox1),
                textBox_SlvID, label44, textBox_UID1, label45, textBox_SetI2CAddr, textBox_SetChipID, btn_ReadID, btn_WriteID);

            root.Children.Add(tabControl1);

            // hall settings
            Panel tab7 = AddTab(tabItem7);
            AddAll(AddGroup(tab7, groupBox_TempParamCfg),
                label115, label116, label117, label118, label119, label120, label121, label122, label123,
                label124, label125, label126, label127, label128, label129, label130, label1301,
                comboBox_HallMode, radioBtn_HallComMd0, radioBtn_HallComMd1, radioBtn_HallComMd3,
                radioBtn_Hall0RevDis, radioBtn_Hall0RevEn, radioBtn_Hall1RevDis, radioBtn_Hall1RevEn,
                radioBtn_Hall2RevDis, radioBtn_Hall2RevEn, comboBox_HallFgMd,
                radioBtn_HallForMdDis, radioBtn_HallForMDEn, radioBtn_HallStaMdDis, radioBtn_HallStaMdEn,
                radioBtn_HallCorMdDis, radioBtn_HallCorMdEn, radioBtn_HallPllDis, radioBtn_HallPllEn,
                radioBtn_HallLockSwiDis, radioBtn_HallLockSwiEn, radioBtn_HallStaOpDis, radioBtn_HallStaOpEn,
                radioBtn_HallCalMdDis, radioBtn_HallCallMdEn, radioBtn_HallSvMdDis, radioBtn_HallSvMdEn,
                radioBtn_HallLockExtEn, radioBtn_HallLockExtDis, slider_HallLockSel, textBlock_HallLockSel,
                slider_HallSwiMd, textBlock_HallSwiMd, label_HallPu, radioBtn_HallPu0, radioBtn_HallPu1);
            FillGrid(grid_HallLACurve, 1, contentCtrl_HallLaCurve, textBlock_HallLaCurvePosition);
            AddAll(AddGroup(tab7, groupBox_HallLeadAngle),
                label131, slider_HallLa0, textBlock_HallLa0,
                label132, slider_HallLa125, textBlock_HallLa125,
                label133, slider_HallLa250, textBlock_HallLa250,
                label134, slider_HallLa375, textBlock_HallLa375,
                label135, slider_HallLa500, textBlock_HallLa500,
                label136, slider_HallLa625, textBlock_HallLa625,
                label137, slider_HallLa750, textBlock_HallLa750,
                label138, slider_HallLa875, textBlock_HallLa875,
                label139, slider_HallLa999, textBlock_HallLa999,
                grid_HallLACurve, radioBtn_HallLimSel0, radioBtn_HallLimSel1, radioBtn_HallRsv1_0, radioBtn_HallRsv1_1);

            // motor and FOC parameters
            Panel tab1 = AddTab(tabItem1);
            AddAll(AddGroup(tab1, groupBox_mortorHwParam),
                label_JiDuiShu, textBox_JiDuiShu, label_DianZu, textBox_DianZu, label_DianGan, textBox_DianGan,
                label_FanDianDongShi, textBox_FanDianDongShi, label_CaiYandDianZu, textBox_CaiYandDianZu,
                label_FanDaBeiShu, comboBox_FanDaBeiShu, textBox_RV, radioButton_VdcAdj12, radioButton_VdcAdj65);
            bullet_dt.Child = txtBlock_DTSEL;
            AddAll(ebw_atobw_dock, label_EBW, textBox_EBw, label_AtoBw, textBox_AtoBw);
            AddAll(AddGroup(tab1, groupBox_FOCParamerters),
                comboBox_SMPMode, label10, slider_BaseFreq, txtBlock_BaseFreq, label_BaseFreq,
                label_PllSmo, radioButton_PllSmo_Dis, radioButton_PllSmo_En,
                label11, slider_SampleTime, txtBlock_SampleTime, label_SampleTime,
                label_AOEN, radioBtn_MfpDis, radioBtn_MfpEn,
                label12, slider_SPDBw, txtBlock_SpdBw, label_AOEK3, textBox_MfpEk3,
                label_EBWMode, slider_EBWMode, txtBlock_EBwMode,
                label5, radioButton_StaPll_Dis, radioButton_StaPll_En,
                label14, slider_LeadAngle, txtBlock_LeadAngle, label_Angle,
                label6, cmb_SegEn, label15, slider_EKNum, txtBlock_EKNum,
                label_SinAtan, radioButton_Atan_Dis, radioButton_Atan_En,
                slider_TSMIN, txtBlock_TSMIN, label_DTSEL0, slider_DTSEL, bullet_dt, label_DTSEL,
                ebw_atobw_dock, label_ksiled, slider_KSILDE, txtBlock_KSILDE);
            AddAll(AddGroup(tab1, groupBox_StartConfig),
                comboBox_ContrlMode, textBox_StartCurrent, label2001, slider_EFreQAcc, textBlock_EFreQAcc,
                start_duty, slider_startduty, textBolck_startDuty, slider_EFreQMin, textBlock_EFreQMin,
                radioButton_CloSpeed_0x, radioButton_CloSpeed_1x, radioButton_CloSpeed_2x, radioButton_CloSpeed_4x,
                label29, radioButton_EFreQHold_1x, radioButton_EFreQHold_2x, radioButton_EFreQHold_4x, radioButton_EFreQHold_8x);
            AddAll(AddGroup(tab1, groupBox_RunConfig),
                textBox_DQKp, radioButton_StaIncTime_1s, radioButton_StaIncTime_2s, radioButton_StaIncTime_4s, radioButton_StaIncTime_6s,
                textBox_DQKi, slider_StbInc, textBlock_StbInc, textBox_WKp, slider_StaInc, textBlock_StaInc,
                textBox_WKi, radioBtn_ITripEn0, radioBtn_ITripEn1, slider_tblock, textBlock_tblock);

            // start-up and speed control
            Panel tab2 = AddTab(tabItem2);
            FillGrid(align_grid, 4,
                label49, comboBox_RPDAlign, label50, label51,
                slider_AlignDuty, textBlock_AlignDuty, duty_param, slider_AlignTime,
                textBlock_AlignTime, align_time_param);
            AddAll(AddGroup(tab2, groupBox_AligneCfg), align_grid);
            AddAll(uniformgrid_rvs_algin_en, radioBtn_RvsAlignEn0, radioBtn_RvsAlignEn1);
            AddAll(AddGroup(tab2, groupBox_ShunniWindConfig),
                comboBox_RSDMode, label82, label1287, uniformgrid_rvs_algin_en,
                radioBtn_IsdFltSel0, radioBtn_IsdFltSel1, radioBtn_IsdFltSel2, radioBtn_IsdFltSel3,
                slider_StaticSpeed, textBlock_StaticSpeed,
                radioBtn_ForwardStaSpeed_1x, radioBtn_ForwardStaSpeed_2x, radioBtn_ForwardStaSpeed_4x, radioBtn_ForwardStaSpeed_8x,
                slider_ReverseBrakeSpeed, textBlock_ReverseBrakeSpeed,
                textBox_HaDu, slider_duty, textblock_hall_duty,
                textBox_HaDi, slider_time, textblock_hall_time,
                textBox_align_speed, slider_hall_align_speed, textblock_hall_align_speed, comboBox_RsdBrakeEn);
            AddAll(unifrom_pwmonoffhys, radioButton_PwmOnOffhys0, radioButton_PwmOnOffhys1);
            FillGrid(spd_ctrl_grid, 3, comboBox_SpdCtrlMD, label41, unifrom_pwmonoffhys);
            AddAll(AddGroup(tab2, groupBox_OtherConfig),
                spd_ctrl_grid, label_quicksta, radioBtn_QuickStaDis, radioBtn_QuickStaEn,
                label_gliblk, radioBtn_GliBlkEn0, radioBtn_GliBlkEn1,
                textBox_LimitSpeed, label_MinSpeed, label_MaxSpeed, textBox_MinSpeed, textBox_MaxSpeed,
                label_XON0, label_XON, slider_XON, textBox_XON, textBlock_XON, label_XON_Percent,
                slider_XMax, textBox_XMax, textBlock_XMax, label_XMax,
                slider_XON0, textBox_XON0, textBlock_XON0, label_XON0_Percent);
            // The readout sits beside the grid, since each curve redraw clears the grid's children.
            AddAll(AddGroup(tab2, groupBox_Curve), gridCLCurve, labelPWM, labelRPM);

            // extended settings
            Panel tab3 = AddTab(tabItem3);
            AddAll(AddGroup(tab3, groupBox_ExtendCfg),
                label_AdcVRef, radioBtn_45V, radioBtn_50V, radioBtn_30V, radioBtn_40V,
                label_pwmflt, radioBtn_PwmFltEn0, radioBtn_PwmFltEn1);
            Panel curveCfgBody = AddGroup(tab3, groupBox_CurveCfg);
            AddAll(AddGroup(curveCfgBody, align_cfg1),
                label53, radioBtn_RPD11_2us, radioBtn_RPD11_4us,
                label52, radioBtn_RPD10_6us, radioBtn_RPD10_4us,
                label56, slider_RPD21, textBlock_RPD21,
                label55, radioBtn_RPD20_6us, radioBtn_RPD20_4us,
                label54, slider_RPD12, textBlock_RPD12);
            AddAll(unifromgrid_thecompmd, radioBtn_ThecompMd0, radioBtn_ThecompMd1);
            AddAll(AddGroup(curveCfgBody, spd_cfg1),
                label_StartClk, comboBox_StartClk, label_SpeedVSet, comboBox_SpeedVSet,
                label_CmpModeSel, comboBox_CmpModeSel, label_ThecompMd, unifromgrid_thecompmd);

            // protection and output settings
            Panel tab8 = AddTab(tabItem8);
            AddAll(uniformgrid_itripsrc, radioBtn_ItripSrc0, radioBtn_ItripSrc1);
            AddAll(uniform_OcpDis, radioBtn_OcpDis0, radioBtn_OcpDis1);
            AddAll(uniformgrid_ocpmod, radioBtn_OcpMod0, radioBtn_OcpMod1, radioBtn_OcpMod2);
            AddAll(uniformgrid_ocpsel, radioBtn_OcpSel0, radioBtn_OcpSel1, radioBtn_OcpSel2, radioBtn_OcpSel3);
            AddAll(uniform_OuvpThr, radioBtn_OuvpThr0, radioBtn_OuvpThr1);
            AddAll(uniform_OtpDis, radioBtn_OtpDis0, radioBtn_OtpDis1);
            AddAll(uniformgrid_lcpen, radioBtn_IripRe0, radioBtn_IripRe1);
            AddAll(wp_spdblk0, textBox_SpdBlk0, textBlock_SpdBlk0_InSpeed, textBlock_SpdBlk0_OutSpeed);
            AddAll(wp_spdblk1, textBox_SpdBlk1, textBlock_SpdBlk1_InSpeed, textBlock_SpdBlk1_OutSpeed);
            AddAll(wp_spdblk2, textBox_SpdBlk2, textBlock_SpdBlk2_InSpeed, textBlock_SpdBlk2_OutSpeed);
            AddAll(wp_spdblk_wid, textBox_SpdBlkWid, textBlock_SpdBlkWid_Speed);
            AddAll(unifromgrid_pwmfltset, radioBtn_PwrFltSel0, radioBtn_PwrFltSel1, radioBtn_PwrFltSel2, radioBtn_PwrFltSel3);
            AddAll(Ug_DirInv, radioBtn_DirInv0, radioBtn_DirInv1);
            AddAll(unifromgrid_diren0, radioBtn_DirEn00, radioBtn_DirEn01);
            AddAll(uniform_BW_en, radioBtn_udcBwDis, radioBtn_udcBwEn);
            AddAll(unifromgrid_fgidleset, radioBtn_FgIdleSetDis, radioBtn_FgIdleSetEn);
            AddAll(unifromgrid_rdspu, radioBtn_RdsPu0, radioBtn_RdsPu1);
            AddAll(unifromgrid_ed_rev, radioBtn_LowSpdEn0, radioBtn_LowSpdEn1);
            AddAll(unifromgrid_gfmod, radioBtn_FgMod0, radioBtn_FgMod1);
            AddAll(unifrom_fg_pu, radioBtn_FgPu0, radioBtn_FgPu1);
            AddAll(unifromgrid_fgclosedelayset, radioBtn_04s, radioBtn_08s, radioBtn_12s, radioBtn_16s);
            AddAll(tab8,
                comboBox_FaultRestoreTimes, radioBtn_LossPhaseDis, radioBtn_LossPhaseEn, textBox_LPNorhCur,
                radioBtn_Lock0Dis, radioBtn_Lock0En, textBox_LockMinSpeed,
                lock1, radioBtn_Lock1Dis, radioBtn_Lock1En, lockmaxspeed, textBox_LockMaxSpeed,
                lock2, radioBtn_Lock2Dis, radioBtn_Lock2En, label_LimitEn, com_LimitEn,
                lockemf, slider_LockEmf, TextBox_LockEmf,
                label_LimitITrip, slider_LimitITrip, textBox_LimitITrip,
                label_ItripSrc, uniformgrid_itripsrc, label_OcpDis, uniform_OcpDis,
                label_OcpDa, textBox_OcpDa, textBlock_OcpDa_Voltage,
                label_OcpMod, uniformgrid_ocpmod, label_OcpSel, uniformgrid_ocpsel,
                label_OuvpThr, uniform_OuvpThr,
                label_OvpThr, slider_OvpThr, textBox_OvpThr, label_OvpThrUnit,
                label_UvpThr, slider_UvpThr, textBox_UvpThr, label_UvpThrUnit,
                label_OtpDis, uniform_OtpDis, label_OtpAdj, comboBox_OtpAdj,
                label_LtpSel, comboBox_LtpSel, label_LtpAdj, comboBox_LtpAdj,
                label_LcpDa, textBox_LcpDa, label_LcpSel, comboBox_LcpSel,
                label_IripRe, uniformgrid_lcpen, label_ntc, radioBtn_EtcEn0, radioBtn_EtcEn1,
                slider_LockEmfThd, textBlock_LockEmfThd,
                radioBtn_CarrierSel0, radioBtn_CarrierSel1, radioBtn_CarrierSel2, radioBtn_CarrierSel3,
                comboBox_SlpDis, radioBtn_McOffSel0, radioBtn_McOffSel1, radioBtn_McOffSel2, radioBtn_McOffSel3,
                lb_spdblk0, wp_spdblk0, lb_spdblk1, wp_spdblk1, lb_spdblk2, wp_spdblk2, lb_spdblk_wid, wp_spdblk_wid,
                slider_TheCompSel, textBox_TheCompSel, label_PwrFltSel, unifromgrid_pwmfltset,
                radioBtn_Cmp0Phy0, radioBtn_Cmp0Phy1, radioBtn_Cmp0Phy2, radioBtn_Cmp0Phy3,
                lb_DirInv, Ug_DirInv, label_DirEn0, unifromgrid_diren0,
                lb_LimitSel, slider_LimitSel, textBlock_LimitSel, radioBtn_UdcUqEn0, radioBtn_UdcUqEn1,
                label_LowSpdSel, cmb_LowSpdSel, label_chargesel, comboBox_chargesel,
                label_udcBW_en, uniform_BW_en, label_udcBW, slider_udcBW, textBox_udcBW, textBlock_udcBW,
                label_udc_bw_adj, udc_bw_adj, bw_adj, btn_advancedOptions,
                comboBox_FgDiv, label_FgIdleSet, unifromgrid_fgidleset, comboBox_FgMul,
                label_RDSPU, unifromgrid_rdspu, label_FgRdMd, comboBox_FgRdMd,
                label_rdrev, unifromgrid_ed_rev, label_FgMod, unifromgrid_gfmod,
                label_fg_pu, unifrom_fg_pu, label_FGCloseDelaySet, unifromgrid_fgclosedelayset);

            // debugging and on/off test
            Panel tab4 = AddTab(tabItem4);
            AddAll(AddGroup(tab4, groupBox4),
                label87, label88, radioBtn_dbgmd0, radioBtn_dbgmd1, radioBtn_dbgmd2, radioBtn_dbgmd3,
                label89, label90, label91, label92, label93, slider_SpdCtrl, textBox_SpdCtrl,
                label94, radioBtn_MotorDirDis, radioBtn_MotorDirEn, radioBtn_PwmDis, radioBtn_PwmEn,
                comboBox_FocDebug12, comboBox_FocDebug34, textBox_MotorStatus, lblMessage, flagEllipse,
                label_Speed, textBox_TargetSpeed, label_rpm);
            AddAll(AddGroup(tab4, groupBox5),
                label30, textBox_FaultStatus, textBox_FaultStatus2,
                ellipse_DuZhan, ellipse_LossPhase, ellipse_OverVoltage, ellipse_uvpsw,
                ellipse_OverTemp, ellipse_OverCurrent, ellipse_IrefErr, ellipse_HallAbn,
                label_DuZhan, label_PhaseLoss, label_OVOL, label_UVPSW, label_TSD, label_OCP, lavel_hall_abn,
                ellipse_UnderVoltage, ellipse_ltp, ellipse_lcp);
            AddAll(AddGroup(tab4, groupBox7),
                label31, label_OMEGA, label_UDC, label_WOUT, label_UQ, label_UD, label_IA_MAX, label_IB_MAX,
                label_ITRIP, label_HallOmega, label_IPDPOSITION,
                textBox_THETA, textBox_OMEGA, textBox_UDC, textBox_WOUT, textBox_UQ, textBox_UD,
                textBox_IA_MAX, textBox_IB_MAX, textBox_ITRIP, textBox_HallOmega, textBox_IPDPOSITION,
                label_IA_AREF, label_IB_AREF, label_IC_AREF, label_EMF, label_PWM_REAL, label_IQFDB,
                label_tim_arr, label_IC_MAX, label_POWER, label_RSV,
                textBox_IA_AREF, textBox_IB_AREF, textBox_IC_AREF, textBox_EMF, textBox_PWM_REAL,
                textBox_IQFDB, textBox_tim_arr, textBox_IC_MAX, textBox_POWER, textBox_RSV,
                textBox_StatusReg_SpdCtrl);
            AddAll(AddGroup(tab4, groupBox2),
                label_OnOffEn, label_StartDuty, label_StopDuty, label_TotalCnt, label_StartTime, label_StopTime,
                label_ExeCnt, label_FailCnt, checkBox_EnNewOnOffTest,
                textBox_StartDuty, textBox_StopDuty, textBox_TotalOnOffCnt, textBox_StartDurationTime,
                textBox_StopDurationTime, textBox_DoneCnt, textBox_FailCnt,
                label_StartUnit, label_StopUnit, label_StartDurationUnit, label_StopDurationUnit, checkBox_DirSwitch);

            // register settings
            Panel tab5 = AddTab(tabItem5);
            AddAll(AddGroup(tab5, groupBox_TempSolution),
                label21, label22, label23, comboBox_HallMd, comboBox_HallSwiMd, comboBox_PwmFlgSel,
                label73, label84, textBox_A8, label48, label57, label58,
                textBox_A9, textBox_AA, textBox_AB, textBox_AC, label59, label68, textBox_AD,
                label70, label71, label85, textBox_AE, textBox_AF, textBox_B0, textBox_B1,
                label43, label46, label47, textBox_B2, textBox_B3, textBox_B4,
                label95, label96, label97, textBox_B5, textBox_B6, textBox_B7,
                label98, textBox_94, label99, textBox_mpf_k3, label100, textBox_B8,
                label101, textBox_B9, label102, textBox_BA, label103, textBox_BB,
                label104, textBox_BC, label105, textBox_BD, label106, textBox_BE,
                label107, textBox_BF, label108, textBox_97, label109, textBox_98,
                label110, textBox_99, label111, textBox_9A, label112, textBox_9B,
                label113, textBox_A1, label114, textBox_A2);

            // code file, writing and verifying
            Panel tab6 = AddTab(tabItem6);
            AddAll(tab6,
                btn_Generate, btn_Open, label_CodeFile, textBox_CodeFile, label_SrcCrc, label_SrcCodeFile,
                label_CodeFileAddress, label_Bin_I2CAddr, checkBox_EnableWritingMode, btn_WriteEfuse, btn_Verify,
                label_WriteFile, label_VerifyFile, ellipse_Verify, label_TargetCrc, label_VerifyStatus, label_ChipCode,
                label_WriteTotalCnt, textBox_TotalCnt, label_WritePassedCnt, textBox_PassedCnt,
                label_WriteFailedCnt, textBox_FailedCnt);

            Panel tabS6 = AddTab(tabItemS6);
            AddAll(tabS6, textBox_RegBC, textBox_RegBD, btn_CodeTest, btnDebug, btnStartBw, btn_OnOffTest);

            // captions
            Title = WINDOW_TITLE + WINDOW_BANNER;
            SWTitle.Content = WINDOW_TITLE;
            SWTitle1.Content = WINDOW_BANNER;
            btn_WinMin.Content = "-";
            btn_WinMax.Content = "[ ]";
            btn_WinClose.Content = "X";
            menuOpen.Header = "Open";
            MenuSave.Header = "Save As";
            MenuLoadDefaultCfg.Header = "Load Default";
            MenuDebug.Header = "Debug";
            MenuStop.Header = "Stop";
            menuAbout.Header = "About";
            checkBox_SimulateComm.Content = "Simulate Comm";
            checkBox_AutoExitMsgBox.Content = "Auto Exit Message Box";
            groupBox1.Header = "Device";
            label44.Content = "Slave ID";
            label45.Content = "UID1";
            btn_ReadID.Content = "Read ID";
            btn_WriteID.Content = "Write ID";
            tabItem7.Header = "Hall";
            groupBox_TempParamCfg.Header = "Hall Settings";
            groupBox_HallLeadAngle.Header = "Hall Lead Angle";
            tabItem1.Header = "Motor & FOC";
            groupBox_mortorHwParam.Header = "Motor Hardware";
            groupBox_FOCParamerters.Header = "FOC Parameters";
            groupBox_StartConfig.Header = "Start Config";
            groupBox_RunConfig.Header = "Run Config";
            tabItem2.Header = "Start & Speed";
            groupBox_AligneCfg.Header = "Align Config";
            groupBox_ShunniWindConfig.Header = "Wind Handling (RSD)";
            groupBox_OtherConfig.Header = "Speed Control";
            groupBox_Curve.Header = "Control Curve";
            tabItem3.Header = "Extended";
            groupBox_ExtendCfg.Header = "Extended Config";
            groupBox_CurveCfg.Header = "Curve Config";
            align_cfg1.Header = "IPD Align";
            spd_cfg1.Header = "Speed Config";
            tabItem8.Header = "Protection";
            btn_advancedOptions.Content = "Advanced Options";
            tabItem4.Header = "Debugging";
            groupBox4.Header = "Debug";
            groupBox5.Header = "Fault Status";
            groupBox7.Header = "Status Registers";
            groupBox2.Header = "On/Off Test";
            checkBox_EnNewOnOffTest.Content = "Enable On/Off Test";
            checkBox_DirSwitch.Content = "Direction Switch";
            tabItem5.Header = "Registers";
            groupBox_TempSolution.Header = "Register Settings";
            tabItem6.Header = "Code File";
            btn_Generate.Content = "Generate";
            btn_Open.Content = "Open";
            label_CodeFile.Content = "Code File";
            label_SrcCodeFile.Content = "Source CRC";
            label_CodeFileAddress.Content = "I2C Address";
            label_WriteFile.Content = "Write File";
            label_VerifyFile.Content = "Verify File";
            label_ChipCode.Content = "Chip CRC";
            label_WriteTotalCnt.Content = "Total";
            label_WritePassedCnt.Content = "Passed";
            label_WriteFailedCnt.Content = "Failed";
            checkBox_EnableWritingMode.Content = "Enable Writing Mode";
            btn_WriteEfuse.Content = "Write";
            btn_Verify.Content = "Verify";
            tabItemS6.Header = "Run";
            btn_CodeTest.Content = "Code Test";
            btnDebug.Content = "Debug";
            btnStartBw.Content = "Stop";
            btn_OnOffTest.Content = "Test";

            // The blink storyboards of ExecuteDebugOpt find their targets by name.
            NameScope.SetNameScope(this, new NameScope());
            flagEllipse.Name = "flagEllipse";
            StatusLed.Name = "StatusLed";
            RegisterName(flagEllipse.Name, flagEllipse);
            RegisterName(StatusLed.Name, StatusLed);

            // HandleParamDisplay fills these pairs through the text, and ConverUIToParam reads the
            // text back, so slider and text follow each other. The curve code parses the XON0, XON
            // and XMax text blocks, so they start as numbers.
            BindSliderText(slider_BaseFreq, txtBlock_BaseFreq);
            BindSliderText(slider_SampleTime, txtBlock_SampleTime);
            BindSliderText(slider_SPDBw, txtBlock_SpdBw);
            BindSliderText(slider_EBWMode, txtBlock_EBwMode);
            BindSliderText(slider_LeadAngle, txtBlock_LeadAngle);
            BindSliderText(slider_EKNum, txtBlock_EKNum);
            BindSliderText(slider_TSMIN, txtBlock_TSMIN);
            BindSliderText(slider_DTSEL, txtBlock_DTSEL);
            BindSliderText(slider_KSILDE, txtBlock_KSILDE);
            BindSliderText(slider_EFreQAcc, textBlock_EFreQAcc);
            BindSliderText(slider_EFreQMin, textBlock_EFreQMin);
            BindSliderText(slider_startduty, textBolck_startDuty);
            BindSliderText(slider_StbInc, textBlock_StbInc);
            BindSliderText(slider_StaInc, textBlock_StaInc);
            BindSliderText(slider_tblock, textBlock_tblock);
            BindSliderText(slider_duty, textblock_hall_duty);
            BindSliderText(slider_time, textblock_hall_time);
            BindSliderText(slider_hall_align_speed, textblock_hall_align_speed);
            BindSliderText(slider_XON, textBox_XON);
            BindSliderText(slider_XMax, textBox_XMax);
            BindSliderText(slider_XON0, textBox_XON0);
            textBlock_XON0.Text = "0";
            textBlock_XON.Text = "0";
            textBlock_XMax.Text = "0";
            BindSliderText(slider_RPD21, textBlock_RPD21);
            BindSliderText(slider_RPD12, textBlock_RPD12);
            BindSliderText(slider_HallLockSel, textBlock_HallLockSel);
            BindSliderText(slider_HallLa0, textBlock_HallLa0);
            BindSliderText(slider_HallLa125, textBlock_HallLa125);
            BindSliderText(slider_HallLa250, textBlock_HallLa250);
            BindSliderText(slider_HallLa375, textBlock_HallLa375);
            BindSliderText(slider_HallLa500, textBlock_HallLa500);
            BindSliderText(slider_HallLa625, textBlock_HallLa625);
            BindSliderText(slider_HallLa750, textBlock_HallLa750);
            BindSliderText(slider_HallLa875, textBlock_HallLa875);
            BindSliderText(slider_HallLa999, textBlock_HallLa999);
            BindSliderText(slider_LockEmf, TextBox_LockEmf);
            BindSliderText(slider_LimitITrip, textBox_LimitITrip);
            BindSliderText(slider_LockEmfThd, textBlock_LockEmfThd);
            BindSliderText(slider_TheCompSel, textBox_TheCompSel);
            BindSliderText(slider_LimitSel, textBlock_LimitSel);
            BindSliderText(slider_udcBW, textBlock_udcBW);
            BindSliderText(udc_bw_adj, bw_adj);
            BindSliderText(slider_SpdCtrl, textBox_SpdCtrl);
            // The box follows LcpDa, so the override of HandleLcpDaValue shows and is read back.
            textBox_LcpDa.SetBinding(TextBox.TextProperty, new Binding("LcpDa") { Source = m_paramClass, Mode = BindingMode.TwoWay });

            // window, timers and worker
            SourceInitialized += win_SourceInitialized;
            Loaded += Window_Loaded;
            Closing += Window_Closing;
            KeyDown += Window_KeyDown;
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Tick += timer_Tick;
            Downloadtimer.Interval = TimeSpan.FromMilliseconds(100);
            Downloadtimer.Tick += Downloadtimer_Tick;
            OnTimer.Tick += timer_OnTick;
            OffTimer.Tick += timer_OffTick;
            OnOffTimer.Tick += OnOffTimer_Tick;
            readTimer.Interval = TimeSpan.FromMilliseconds(100);
            readTimer.Tick += readTimer_Tick;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += bw_DoWork;
            bw.ProgressChanged += bw_ProgressChanged;
            bw.RunWorkerCompleted += CompleteWork;

            // controls
            menuOpen.Click += menuOpen_Click;
            MenuSave.Click += MenuSave_Click;
            MenuLoadDefaultCfg.Click += MenuLoadDefaultCfg_Click;
            MenuDebug.Click += MenuDebug_Click;
            MenuStop.Click += MenuStop_Click;
            menuAbout.Click += menuAbout_Click;
            checkBox_AutoExitMsgBox.Click += checkBox_AutoExitMsgBox_Click;
            textBox_SlvID.LostFocus += textBox_SlvID_LostFocus;
            textBox_UID1.LostFocus += textBox_UID1_LostFocus;
            btn_WinMin.Click += btn_WinMin_Click;
            btn_WinMax.Click += btn_WinMax_Click;
            btn_WinClose.Click += btn_WinClose_Click;
            btn_ReadID.Click += btn_ReadID_Click;
            btn_WriteID.Click += btn_WriteID_Click;
            tabControl1.SelectionChanged += tabControl1_SelectionChanged;
            comboBox_HallMode.SelectionChanged += comboBox_HallMode_SelectionChanged;
            comboBox_HallFgMd.SelectionChanged += comboBox_HallFgMd_SelectionChanged;
            radioBtn_HallSvMdDis.Checked += radioBtn_HallSvMdDis_Checked;
            radioBtn_HallSvMdEn.Checked += radioBtn_HallSvMdEn_Checked;
            slider_HallLockSel.ValueChanged += slider_HallLockSel_ValueChanged;
            slider_HallSwiMd.ValueChanged += slider_HallSwiMd_ValueChanged;
            slider_HallLa0.ValueChanged += slider_HallLa0_ValueChanged;
            slider_HallLa125.ValueChanged += slider_HallLa125_ValueChanged;
            slider_HallLa250.ValueChanged += slider_HallLa250_ValueChanged;
            slider_HallLa375.ValueChanged += slider_HallLa375_ValueChanged;
            slider_HallLa500.ValueChanged += slider_HallLa500_ValueChanged;
            slider_HallLa625.ValueChanged += slider_HallLa625_ValueChanged;
            slider_HallLa750.ValueChanged += slider_HallLa750_ValueChanged;
            slider_HallLa875.ValueChanged += slider_HallLa875_ValueChanged;
            slider_HallLa999.ValueChanged += slider_HallLa999_ValueChanged;
            grid_HallLACurve.MouseMove += grid_HallLACurve_MouseMove;
            textBox_JiDuiShu.KeyDown += textBox_JiDuiShu_KeyDown;
            textBox_JiDuiShu.LostFocus += textBox_JiDuiShu_LostFocus;
            textBox_DianZu.LostFocus += textBox_DianZu_LostFocus;
            textBox_DianGan.LostFocus += textBox_DianGan_LostFocus;
            textBox_FanDianDongShi.LostFocus += textBox_FanDianDongShi_LostFocus;
            textBox_CaiYandDianZu.LostFocus += textBox_CaiYandDianZu_LostFocus;
            comboBox_FanDaBeiShu.SelectionChanged += comboBox_FanDaBeiShu_SelectionChanged;
            textBox_RV.LostFocus += textBox_RV_LostFocus;
            radioButton_VdcAdj12.Checked += radioButton_VdcAdj12_Checked;
            radioButton_VdcAdj65.Checked += radioButton_VdcAdj65_Checked;
            comboBox_SMPMode.SelectionChanged += comboBox_SMPMode_SelectionChanged;
            radioButton_PllSmo_Dis.Checked += radioButton_PllSmo_Dis_Checked;
            radioButton_PllSmo_En.Checked += radioButton_PllSmo_En_Checked;
            radioBtn_MfpDis.Checked += radioBtn_MfpDis_Checked;
            textBox_MfpEk3.LostFocus += textBox_MfpEk3_LostFocus;
            textBox_EBw.LostFocus += textBox_EBw_LostFocus;
            textBox_AtoBw.LostFocus += textBox_AtoBw_LostFocus;
            comboBox_ContrlMode.SelectionChanged += comboBox_ContrlMode_SelectionChanged;
            textBox_StartCurrent.LostFocus += textBox_StartCurrent_LostFocus;
            textBox_DQKp.LostFocus += textBox_DQKp_LostFocus;
            textBox_DQKi.LostFocus += textBox_DQKi_LostFocus;
            textBox_WKp.LostFocus += textBox_WKp_LostFocus;
            textBox_WKi.LostFocus += textBox_WKi_LostFocus;
            comboBox_RPDAlign.SelectionChanged += comboBox_RPDAlign_SelectionChanged;
            slider_AlignDuty.ValueChanged += slider_AlignDuty_ValueChanged;
            slider_AlignTime.ValueChanged += slider_AlignTime_ValueChanged;
            comboBox_RSDMode.SelectionChanged += comboBox_RSDMode_SelectionChanged;
            radioBtn_RvsAlignEn0.Checked += radioBtn_RvsAlignEn0_Checked;
            radioBtn_RvsAlignEn1.Checked += radioBtn_RvsAlignEn1_Checked;
            comboBox_RsdBrakeEn.SelectionChanged += comboBox_RsdBrakeEn_SelectionChanged;
            comboBox_SpdCtrlMD.SelectionChanged += comboBox_SpdCtrlMD_SelectionChanged;
            textBox_LimitSpeed.LostFocus += textBox_LimitSpeed_LostFocus;
            textBox_MinSpeed.KeyDown += textBox_MinSpeed_KeyDown;
            textBox_MinSpeed.LostFocus += textBox_MinSpeed_LostFocus;
            textBox_MaxSpeed.KeyDown += textBox_MaxSpeed_KeyDown;
            textBox_MaxSpeed.LostFocus += textBox_MaxSpeed_LostFocus;
            slider_XON.ValueChanged += slider_XON_ValueChanged;
            textBox_XON.LostFocus += textBox_XON_LostFocus;
            slider_XMax.ValueChanged += slider_XMax_ValueChanged;
            slider_XON0.ValueChanged += slider_XON0_ValueChanged;
            textBox_XON0.LostFocus += textBox_XON0_LostFocus;
            gridCLCurve.MouseMove += gridCLCurve_MouseMove;
            comboBox_StartClk.SelectionChanged += comboBox_StartClk_SelectionChanged;
            comboBox_CmpModeSel.SelectionChanged += comboBox_CmpModeSel_SelectionChanged;
            radioBtn_ThecompMd0.Checked += radioBtn_ThecompMd0_Checked;
            radioBtn_ThecompMd1.Checked += radioBtn_ThecompMd1_Checked;
            comboBox_FaultRestoreTimes.SelectionChanged += comboBox_FaultRestoreTimes_SelectionChanged;
            textBox_LPNorhCur.LostFocus += textBox_LPNorhCur_LostFocus;
            textBox_LockMinSpeed.LostFocus += textBox_LockMinSpeed_LostFocus;
            textBox_LockMaxSpeed.LostFocus += textBox_LockMaxSpeed_LostFocus;
            slider_LimitITrip.ValueChanged += slider_LimitITrip_ValueChanged;
            textBox_OcpDa.KeyDown += textBox_OcpDa_KeyDown;
            textBox_OcpDa.LostFocus += textBox_OcpDa_LostFocus;
            slider_OvpThr.ValueChanged += slider_OvpThr_ValueChanged;
            slider_UvpThr.ValueChanged += slider_UvpThr_ValueChanged;
            radioBtn_OtpDis0.Checked += radioBtn_OtpDis0_Checked;
            radioBtn_OtpDis1.Checked += radioBtn_OtpDis1_Checked;
            comboBox_OtpAdj.SelectionChanged += comboBox_OtpAdj_SelectionChanged;
            comboBox_LtpAdj.SelectionChanged += comboBox_LtpAdj_SelectionChanged;
            comboBox_SlpDis.SelectionChanged += comboBox_SlpDis_SelectionChanged;
            textBox_SpdBlk0.KeyDown += textBox_SpdBlk0_KeyDown;
            textBox_SpdBlk0.LostFocus += textBox_SpdBlk0_LostFocus;
            textBox_SpdBlk1.KeyDown += textBox_SpdBlk1_KeyDown;
            textBox_SpdBlk1.LostFocus += textBox_SpdBlk1_LostFocus;
            textBox_SpdBlk2.KeyDown += textBox_SpdBlk2_KeyDown;
            textBox_SpdBlk2.LostFocus += textBox_SpdBlk2_LostFocus;
            textBox_SpdBlkWid.KeyDown += textBox_SpdBlkWid_KeyDown;
            textBox_SpdBlkWid.LostFocus += textBox_SpdBlkWid_LostFocus;
            slider_TheCompSel.ValueChanged += slider_TheCompSel_ValueChanged;
            slider_LimitSel.ValueChanged += slider_LimitSel_ValueChanged;
            btn_advancedOptions.Click += btn_advancedOptions_Click;
            comboBox_FgDiv.SelectionChanged += comboBox_FgDiv_SelectionChanged;
            comboBox_FgMul.SelectionChanged += comboBox_FgMul_SelectionChanged;
            comboBox_FgRdMd.SelectionChanged += comboBox_FgRdMd_SelectionChanged;
            radioBtn_FgMod0.Checked += radioBtn_FgMod0_Checked;
            radioBtn_FgMod1.Checked += radioBtn_FgMod1_Checked;
            radioBtn_FgPu0.Checked += radioBtn_FgPu0_Checked;
            radioBtn_FgPu1.Checked += radioBtn_FgPu1_Checked;
            textBox_SpdCtrl.LostFocus += textBox_SpdCtrl_LostFocus;
            comboBox_FocDebug12.SelectionChanged += comboBox_FocDebug12_SelectionChanged;
            comboBox_FocDebug34.SelectionChanged += comboBox_FocDebug34_SelectionChanged;
            checkBox_EnNewOnOffTest.Click += checkBox_EnNewOnOffTest_Click;
            checkBox_DirSwitch.Checked += checkBox_DirSwitch_Checked;
            checkBox_DirSwitch.Unchecked += checkBox_DirSwitch_Checked;
            btn_Generate.Click += btn_Generate_Click;
            btn_Open.Click += btn_Open_Click;
            checkBox_EnableWritingMode.Click += checkBox_EnableWritingMode_Click;
            btn_WriteEfuse.Click += btn_WriteEfuse_Click;
            btn_Verify.Click += btn_Verify_Click;
            textBox_PassedCnt.KeyDown += textBox_PassedCnt_KeyDown;
            textBox_PassedCnt.LostFocus += textBox_PassedCnt_LostFocus;
            textBox_FailedCnt.KeyDown += textBox_FailedCnt_KeyDown;
            textBox_FailedCnt.LostFocus += textBox_FailedCnt_LostFocus;
            textBox_RegBC.PreviewTextInput += textBox_RegBC_PreviewTextInput;
            textBox_RegBD.PreviewTextInput += textBox_RegBD_PreviewTextInput;
            btn_CodeTest.Click += btn_CodeTest_Click;
            btnDebug.Click += btnDebug_Click;
            btnStartBw.Click += btnStartBw_Click;
            btn_OnOffTest.Click += btn_OnOffTest_Click;

            SetRadioGroup("HallComMd", radioBtn_HallComMd0, radioBtn_HallComMd1, radioBtn_HallComMd3);
            SetRadioGroup("Hall0Rev", radioBtn_Hall0RevDis, radioBtn_Hall0RevEn);
            SetRadioGroup("Hall1Rev", radioBtn_Hall1RevDis, radioBtn_Hall1RevEn);
            SetRadioGroup("Hall2Rev", radioBtn_Hall2RevDis, radioBtn_Hall2RevEn);
            SetRadioGroup("HallForMd", radioBtn_HallForMdDis, radioBtn_HallForMDEn);
            SetRadioGroup("HallStaMd", radioBtn_HallStaMdDis, radioBtn_HallStaMdEn);
            SetRadioGroup("HallCorMd", radioBtn_HallCorMdDis, radioBtn_HallCorMdEn);
            SetRadioGroup("HallPll", radioBtn_HallPllDis, radioBtn_HallPllEn);
            SetRadioGroup("HallLockSwi", radioBtn_HallLockSwiDis, radioBtn_HallLockSwiEn);
            SetRadioGroup("HallStaOp", radioBtn_HallStaOpDis, radioBtn_HallStaOpEn);
            SetRadioGroup("HallCalMd", radioBtn_HallCalMdDis, radioBtn_HallCallMdEn);
            SetRadioGroup("HallSvMd", radioBtn_HallSvMdDis, radioBtn_HallSvMdEn);
            SetRadioGroup("HallLockExt", radioBtn_HallLockExtEn, radioBtn_HallLockExtDis);
            SetRadioGroup("HallPu", radioBtn_HallPu0, radioBtn_HallPu1);
            SetRadioGroup("HallLimSel", radioBtn_HallLimSel0, radioBtn_HallLimSel1);
            SetRadioGroup("HallRsv1", radioBtn_HallRsv1_0, radioBtn_HallRsv1_1);
            SetRadioGroup("VdcAdj", radioButton_VdcAdj12, radioButton_VdcAdj65);
            SetRadioGroup("PllSmo", radioButton_PllSmo_Dis, radioButton_PllSmo_En);
            SetRadioGroup("Mfp", radioBtn_MfpDis, radioBtn_MfpEn);
            SetRadioGroup("StaPll", radioButton_StaPll_Dis, radioButton_StaPll_En);
            SetRadioGroup("Atan", radioButton_Atan_Dis, radioButton_Atan_En);
            SetRadioGroup("CloSpeed", radioButton_CloSpeed_0x, radioButton_CloSpeed_1x, radioButton_CloSpeed_2x, radioButton_CloSpeed_4x);
            SetRadioGroup("EFreQHold", radioButton_EFreQHold_1x, radioButton_EFreQHold_2x, radioButton_EFreQHold_4x, radioButton_EFreQHold_8x);
            SetRadioGroup("StaIncTime", radioButton_StaIncTime_1s, radioButton_StaIncTime_2s, radioButton_StaIncTime_4s, radioButton_StaIncTime_6s);
            SetRadioGroup("ITripEn", radioBtn_ITripEn0, radioBtn_ITripEn1);
            SetRadioGroup("RvsAlignEn", radioBtn_RvsAlignEn0, radioBtn_RvsAlignEn1);
            SetRadioGroup("IsdFltSel", radioBtn_IsdFltSel0, radioBtn_IsdFltSel1, radioBtn_IsdFltSel2, radioBtn_IsdFltSel3);
            SetRadioGroup("ForwardStaSpeed", radioBtn_ForwardStaSpeed_1x, radioBtn_ForwardStaSpeed_2x, radioBtn_ForwardStaSpeed_4x, radioBtn_ForwardStaSpeed_8x);
            SetRadioGroup("PwmOnOffhys", radioButton_PwmOnOffhys0, radioButton_PwmOnOffhys1);
            SetRadioGroup("QuickSta", radioBtn_QuickStaDis, radioBtn_QuickStaEn);
            SetRadioGroup("GliBlkEn", radioBtn_GliBlkEn0, radioBtn_GliBlkEn1);
            SetRadioGroup("AdcVRef", radioBtn_45V, radioBtn_50V, radioBtn_30V, radioBtn_40V);
            SetRadioGroup("PwmFltEn", radioBtn_PwmFltEn0, radioBtn_PwmFltEn1);
            SetRadioGroup("RPD11", radioBtn_RPD11_2us, radioBtn_RPD11_4us);
            SetRadioGroup("RPD10", radioBtn_RPD10_6us, radioBtn_RPD10_4us);
            SetRadioGroup("RPD20", radioBtn_RPD20_6us, radioBtn_RPD20_4us);
            SetRadioGroup("ThecompMd", radioBtn_ThecompMd0, radioBtn_ThecompMd1);
            SetRadioGroup("LossPhase", radioBtn_LossPhaseDis, radioBtn_LossPhaseEn);
            SetRadioGroup("Lock0", radioBtn_Lock0Dis, radioBtn_Lock0En);
            SetRadioGroup("Lock1", radioBtn_Lock1Dis, radioBtn_Lock1En);
            SetRadioGroup("Lock2", radioBtn_Lock2Dis, radioBtn_Lock2En);
            SetRadioGroup("ItripSrc", radioBtn_ItripSrc0, radioBtn_ItripSrc1);
            SetRadioGroup("OcpDis", radioBtn_OcpDis0, radioBtn_OcpDis1);
            SetRadioGroup("OcpMod", radioBtn_OcpMod0, radioBtn_OcpMod1, radioBtn_OcpMod2);
            SetRadioGroup("OcpSel", radioBtn_OcpSel0, radioBtn_OcpSel1, radioBtn_OcpSel2, radioBtn_OcpSel3);
            SetRadioGroup("OuvpThr", radioBtn_OuvpThr0, radioBtn_OuvpThr1);
            SetRadioGroup("OtpDis", radioBtn_OtpDis0, radioBtn_OtpDis1);
            SetRadioGroup("IripRe", radioBtn_IripRe0, radioBtn_IripRe1);
            SetRadioGroup("EtcEn", radioBtn_EtcEn0, radioBtn_EtcEn1);
            SetRadioGroup("CarrierSel", radioBtn_CarrierSel0, radioBtn_CarrierSel1, radioBtn_CarrierSel2, radioBtn_CarrierSel3);
            SetRadioGroup("McOffSel", radioBtn_McOffSel0, radioBtn_McOffSel1, radioBtn_McOffSel2, radioBtn_McOffSel3);
            SetRadioGroup("PwrFltSel", radioBtn_PwrFltSel0, radioBtn_PwrFltSel1, radioBtn_PwrFltSel2, radioBtn_PwrFltSel3);
            SetRadioGroup("Cmp0Phy", radioBtn_Cmp0Phy0, radioBtn_Cmp0Phy1, radioBtn_Cmp0Phy2, radioBtn_Cmp0Phy3);
            SetRadioGroup("DirInv", radioBtn_DirInv0, radioBtn_DirInv1);
            SetRadioGroup("DirEn0", radioBtn_DirEn00, radioBtn_DirEn01);
            SetRadioGroup("UdcUqEn", radioBtn_UdcUqEn0, radioBtn_UdcUqEn1);
            SetRadioGroup("UdcBw", radioBtn_udcBwDis, radioBtn_udcBwEn);
            SetRadioGroup("FgIdleSet", radioBtn_FgIdleSetDis, radioBtn_FgIdleSetEn);
            SetRadioGroup("RdsPu", radioBtn_RdsPu0, radioBtn_RdsPu1);
            SetRadioGroup("LowSpdEn", radioBtn_LowSpdEn0, radioBtn_LowSpdEn1);
            SetRadioGroup("FgMod", radioBtn_FgMod0, radioBtn_FgMod1);
            SetRadioGroup("FgPu", radioBtn_FgPu0, radioBtn_FgPu1);
            SetRadioGroup("FgCloseDelay", radioBtn_04s, radioBtn_08s, radioBtn_12s, radioBtn_16s);
            SetRadioGroup("DbgMd", radioBtn_dbgmd0, radioBtn_dbgmd1, radioBtn_dbgmd2, radioBtn_dbgmd3);
            SetRadioGroup("MotorDir", radioBtn_MotorDirDis, radioBtn_MotorDirEn);
            SetRadioGroup("Pwm", radioBtn_PwmDis, radioBtn_PwmEn);

            // parameter controls: combo items and slider ranges
            foreach (string item in new[] { "5 segment", "7 segment (run)", "7 segment (start)", "7 segment (start and run)" })
                cmb_SegEn.Items.Add(item);
            foreach (string item in new[] { "Mode 0", "Mode 1", "Mode 5", "Mode 7" })
                comboBox_HallMode.Items.Add(item);
            for (int i = 0; i < 4; i++)
            {
                comboBox_HallFgMd.Items.Add(i.ToString());
                comboBox_LtpSel.Items.Add(i.ToString());
                comboBox_LcpSel.Items.Add(i.ToString());
                cmb_LowSpdSel.Items.Add(i == 3 ? "3 (99% Vdc)" : i.ToString());
            }
            for (int i = 0; i < 16; i++)
                comboBox_CmpModeSel.Items.Add(string.Format("0x{0:X2}", i));
            foreach (string item in new[] { "1us", "1.2us", "1.5us", "2us" })
                comboBox_chargesel.Items.Add(item);
            com_LimitEn.Items.Add("Disable");
            com_LimitEn.Items.Add("Enable");
            for (int i = 0; i < 8; i++)
            {
                comboBox_HallMd.Items.Add(i.ToString());
                comboBox_HallSwiMd.Items.Add(m_clsDlgItemSet45.GetHallSwiStrByIdx((byte)i));
            }
            comboBox_PwmFlgSel.Items.Add("0");
            comboBox_PwmFlgSel.Items.Add("1");
            // widths as CalculateParam packs them; whole steps only
            foreach (Slider slider in new[] { slider_HallLa0, slider_HallLa125, slider_HallLa250, slider_HallLa375, slider_HallLa500,
                slider_HallLa625, slider_HallLa750, slider_HallLa875, slider_HallLa999, slider_AlignDuty, slider_AlignTime,
                slider_TheCompSel, slider_TSMIN })
                slider.Maximum = 15;
            foreach (Slider slider in new[] { slider_HallLockSel, slider_HallSwiMd, slider_KSILDE, slider_udcBW })
                slider.Maximum = 7;
            foreach (Slider slider in new[] { slider_OvpThr, slider_UvpThr })
                slider.Maximum = 31;
            slider_LimitITrip.Maximum = 63;
            slider_RPD12.Maximum = 63;
            slider_LimitSel.Maximum = 3;
            slider_RPD21.Maximum = 3;
            foreach (Slider slider in new[] { slider_HallLa0, slider_HallLa125, slider_HallLa250, slider_HallLa375, slider_HallLa500,
                slider_HallLa625, slider_HallLa750, slider_HallLa875, slider_HallLa999, slider_AlignDuty, slider_AlignTime,
                slider_TheCompSel, slider_TSMIN, slider_HallLockSel, slider_HallSwiMd, slider_KSILDE, slider_udcBW,
                slider_OvpThr, slider_UvpThr, slider_LimitITrip, slider_RPD12, slider_LimitSel, slider_RPD21,
                slider_startduty, slider_duty, slider_time, slider_hall_align_speed })
                slider.IsSnapToTickEnabled = true;
        }

        /// <summary>
        /// Wraps a new WrapPanel in a ScrollViewer as the tab's content and appends the tab, so tab
        /// order is call order. HorizontalScrollBarVisibility keeps its ScrollViewer default of
        /// Disabled, so the WrapPanel is measured at the viewport width and wraps groups into rows.
        /// Only vertical scrolling appears, and only when needed. It is an instance method because
        /// it appends to tabControl1.
        /// </summary>
        private Panel AddTab(TabItem tab)
        {
            WrapPanel body = new WrapPanel();
            tab.Content = new ScrollViewer { Content = body, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            // Items.Add appends, so the new tab's index equals the number of tabs added before it.
            tabControl1.Items.Add(tab);
            // Returns the inner panel rather than the tab, so callers add groups and controls
            // straight into the scrolling area.
            return body;
        }

        /// <summary>
        /// Gives the group a WrapPanel body, adds the group to parent at once and returns the body.
        /// AddAll(AddGroup(...), ...) can therefore fill a group in one expression, and groups
        /// appear in the order AddGroup is called.
        /// </summary>
        private static Panel AddGroup(Panel parent, GroupBox group)
        {
            WrapPanel body = new WrapPanel();
            group.Content = body;
            parent.Children.Add(group);
            return body;
        }

        /// <summary>
        /// Sets the DockPanel.Dock attached property and then appends. The attached value is read
        /// during layout, so these two steps could come in either order, but the order of Add calls
        /// decides which docked child claims space first.
        /// </summary>
        private static void AddDocked(DockPanel parent, UIElement element, Dock dock)
        {
            DockPanel.SetDock(element, dock);
            parent.Children.Add(element);
        }

        /// <summary>
        /// Appends in argument order, which becomes display order in a WrapPanel. An element that
        /// already has a parent makes Children.Add throw InvalidOperationException, and a null
        /// entry makes it throw ArgumentNullException.
        /// </summary>
        private static void AddAll(Panel parent, params UIElement[] elements)
        {
            foreach (UIElement element in elements)
            {
                parent.Children.Add(element);
            }
        }

        /// <summary>
        /// Lays elements out row by row: element i goes to row i / columns and column i % columns,
        /// and an auto-height row is added each time i reaches a multiple of columns. With 4
        /// columns and 10 elements, rows start at i = 0, 4 and 8, giving three rows, and element 9
        /// ends in row 2, column 1. An empty list adds only the columns. A columns value of zero
        /// makes i % columns throw DivideByZeroException on the first element.
        /// </summary>
        private static void FillGrid(Grid grid, int columns, params UIElement[] elements)
        {
            for (int i = 0; i < columns; i++)
            {
                // A new ColumnDefinition has Width 1*, so all columns share the grid's width
                // equally.
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }
            for (int i = 0; i < elements.Length; i++)
            {
                // True at i = 0 as well, so the first row exists before the first element is
                // placed in it.
                if (i % columns == 0)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                // Integer division: with 3 columns, elements 0 to 2 go to row 0 and element 3 to
                // row 1.
                Grid.SetRow(elements[i], i / columns);
                Grid.SetColumn(elements[i], i % columns);
                grid.Children.Add(elements[i]);
            }
        }

        /// <summary>
        /// Sets one GroupName on every given button. Without a name, WPF makes radio buttons
        /// exclusive among siblings of the same parent; many pairs here share a single WrapPanel,
        /// so they would all become one group. With distinct names, each pair or set is exclusive
        /// only within itself, and giving two sets the same name would merge them.
        /// </summary>
        private static void SetRadioGroup(string groupName, params RadioButton[] buttons)
        {
            foreach (RadioButton button in buttons)
            {
                button.GroupName = groupName;
            }
        }
    }
} // namesapce
