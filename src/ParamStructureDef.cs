/*
 * Declares configuration data as an enum of control-loop modes and a set of sequential-layout
 * structs. Each struct groups related register and parameter fields: Hall sensing, lead angle,
 * protection, FOC, start-up, run gains, speed curve, on/off test and more. One object holds a
 * public field per struct. The structs carry no logic; callers read and write their members
 * directly, and every value starts at zero because nothing initialises them. Field order inside
 * each struct defines its marshalled offsets. The constructor only captures the application's main
 * window for later use.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;

namespace FT8101Debugger
{
    /// <summary>
    /// Plain value storage with no validation or change notification; the constructor is its only
    /// behaviour.
    /// </summary>
    public class ParamStructureDef
    {
        /// <summary>
        /// A const, so code in other assemblies that uses it has 250 fixed in at build time.
        /// </summary>
        public const int MAX_VALUE = 250;

        /// <summary>
        /// Numbering is implicit after the first member: voltage loop 0, current loop 1, speed loop
        /// 2. Casting 2 gives the speed loop, while 3 or more casts without error to an unnamed
        /// value.
        /// </summary>
        public enum E_ControlMode
        {
            eFT32_CTRL_VOLTAGE_LOOP = 0,
            eFT32_CTRL_CURRENT_LOOP,
            eFT32_CTRL_SPEED_LOOP,
        };

        /// <summary>
        /// Starts as 0, the voltage-loop member, until something assigns it.
        /// </summary>
        public E_ControlMode m_eCtrlMode;


        /// <summary>
        /// Sequential layout keeps declaration order when marshalled. This struct comes to 4 bytes:
        /// a 2-byte short, one byte, then one padding byte so the size is a multiple of the short's
        /// alignment.
        /// </summary>
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_AppStartupCfg
        {
            public short i16SensorMode;
            public byte byCircuitType;
        };

        /// <summary>
        /// Struct-typed fields are stored inline. Writing through the field, e.g.
        /// m_sAppStartupCfg.byCircuitType = 1, changes this object, while editing a copy in a local
        /// variable does not.
        /// </summary>
        public S_AppStartupCfg m_sAppStartupCfg;




        //Hall相关参数
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_HallParamCfg
        {
            public byte byHallMd;                       //hall计算位置模式 0：霍尔AB展开求模  1：霍尔角度计算模式  2：霍尔AB正余弦环形查表
            public byte byHallComMd;                    //霍尔校准模式  0：模拟算法校准  1：FG
            public byte byHall0RevEn;                   //hall0取反
            public byte byHall1RevEn;                   //hall1取反
            public byte byHall2RevEn;                   //hall2取反
            public byte byHallFgMd;                     //使用内部优化霍尔FG  0：不使用   1：使用
            public byte byHallForMd;                    //通过电角度占空比判断霍尔方向？？？  0:利用电角度占空比正反转启动  1：通过占空比半周期变化判断方向
            public byte byHallStaMd;                    //霍尔启动方式  0：捕获第一个边缘判断方向  1：捕获第二个边缘判断方向 
            public byte byHallCorMd;                    //霍尔相位补偿方式  0：补偿对应电流相同  1:补偿对应电流相反
            /// <summary>
            /// Nine bytes come before this float, so marshalling adds three padding bytes and
            /// places it at offset 12. The thirteen bytes after it occupy offsets 16 to 28, and the
            /// struct rounds up to 32 bytes. Inserting or reordering a field moves every later
            /// offset.
            /// </summary>
            public float fHallLockSel;                  //电机堵转电流设定
            public byte byHallPllEn;                    //霍尔pll使能
            public byte byHallLockSwi;                  //堵转硬件保护使能
            public byte byHallStaOp;                    //霍尔启动时占空比模式
            public byte byHallStartDuty;                //霍尔方向判断使用的占空比
            public byte byHallSwiMd;                    //霍尔切换角补偿模式
            public byte byHallCalMd;                    //霍尔校准使能
            public byte byHallSvMd;                     //霍尔主从模式选择
            public byte byHallLockExt;                  //霍尔堵转时间
            public byte byHallLimSel;                   //霍尔堵转电流选择
            public byte byHallRsv1;                    //功能暂不公布  
            public byte byHaDu;                         //霍尔检测盲区功能 
            public byte byHaTi;                         //霍尔检测盲区功能 
            public byte byHallAlignSpeed;               //预对准霍尔模式的速度 
        }
        /// <summary>
        /// Zero-initialised like every struct field here: all bytes 0 and the float 0.0.
        /// </summary>
        public S_HallParamCfg m_sHallParamCfg;


        //霍尔启动超前角无霍尔运行参数
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_HallLeadAngelMfpCfg
        {
            public byte byHallLA0;                      //霍尔超前角默认参数,原来是Sta5
            public byte byHallLA125;                    //霍尔超前角
            public byte byHallLA250;                    //霍尔超前角
            public byte byHallLA375;                    //霍尔超前角
            public byte byHallLA500;                    //霍尔超前角
            public byte byHallLA625;                    //霍尔超前角
            public byte byHallLA750;                    //霍尔超前角
            public byte byHallLA875;                    //霍尔超前角
            public byte byHallLA999;                    //霍尔超前角
            public byte byMfpEn;                        //无感模式下功能使能
            /// <summary>
            /// Ten bytes come before this float, so two padding bytes put it at offset 12. The four
            /// bytes after it bring the marshalled size to 20.
            /// </summary>
            public float fMfpEk3;                       //无感启动过渡结束的值                
            public byte byCarrierSel;                   //载波选择 0：不使用分配的载波  1：使用分配的载波
            public byte byRdsPu;                        //上拉电阻使能位
            public byte byHallPu;                       //霍尔上拉电阻使能位
            public byte byOuvpThr;                      //欠压过压进入异常的门限
        }
        public S_HallLeadAngelMfpCfg m_sHallLAMfpCfg;



  
        //其他寄存器设置  S5
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_OhterParamS5Cfg
        {
            public byte byMcOffSel;                     //待机模式选择
            public byte byIdleTime;                     //软件芯片待机时间
            public byte byTsdSel;                       //IC自带过热保护模式选择  0：关闭  1：恒温脉冲  2常温休眠
            public byte byOvpThr;                       //高压保护时间
            public byte byPwrFltSel;                    //三种异常事件发生计数模式
            public byte byEtcEn;                        //使能ATO来识别电源过流关断？？？？
            public byte byPwrAmpSel;                    //过压和欠压时输出关闭的管子选择
            public byte byLimitSel;                     //逐波限流功能使能
            public byte byITripEn;                      //ITrip引脚的电流限制使能
            public byte byLimitITrip;                   //逐波限流和ITrip引脚输入电流限制模式
            public byte byIsdMd2Time;                   //硬件Isense过流关断后1秒钟内如果电流未降为0，发出霍尔堵转模式二
            public byte byIsdFltSel;                    //处于硬件Isense关断状态，关管时间设置
            public byte byIsdThr;                       //Isense的过流阈值
            public byte byITripRe;                      //ITrip输入过流阈值
            public byte byUvpThr;                       //欠压保护阈值
            /// <summary>
            /// Fifteen bytes come first, so one padding byte aligns this ushort to offset 16. The
            /// four ushorts fill offsets 16 to 23, and each can hold 0 to 65535.
            /// </summary>
            public ushort wSpdBlk0;                      //第一个速度屏蔽区
            public ushort wSpdBlk1;                      //第二个速度屏蔽区
            public ushort wSpdBlk2;                      //第三个速度屏蔽区
            public ushort wSpdBlkWid;                    //速度屏蔽区区宽
            public byte byTheCompSel;                   //逐波限流比较器输出手动计数选择          需要组合控制  0：输出经过过流关断  1：经过过流关断以后，ITRIP有效
            public byte byOcpDa;                        //逐波限流过流阈值
            public byte byCmp0ModSel;                   //比较器开始比较模式选择
            public byte byCmp0Hys;                      //比较器迟滞
            public byte byAmpSingle;                    //电流采样是使用单相还是两相
            public byte byAmpFs;                        //电流采样电阻取样阻值选择
            public byte byOvpDis;                       //IC过压保护功能禁能
            public byte byOcpDis;                       //IC过流保护功能启动
            public byte byOcpSel;                       //IC过流保护触发源选择
            public byte byOcpMod;                       //IC过流保护模式选择
            public byte byStallTstQMax;                 //电机堵转时Q轴电流允许的最大值
            public byte byStallTstInc;                  //电机0速堵转检测时Q轴增加的步长
            public byte byDirInv;                       //Hall引脚输入取反
            public byte byDirEn0;                       //速度使能作为方向输入功能使能
            public byte byDirEn1;                       //速度使能引脚作为反向刹车功能开关
            public byte byUdcUqEn;                      //总线电压波动补偿功能
            public byte byUdcBwEn;                      //总线电压低通滤波器
            public byte byUdcBw;                        //总线采样低通滤波
            /// <summary>
            /// Eighteen bytes sit at offsets 24 to 41, so this float starts at 44 and the last byte
            /// sits at 48, giving 52 bytes marshalled. It is separate storage from fDianGan in
            /// S_MotorParamHwCfg.
            /// </summary>
            public float fludcDianGan;                  //电机电感
            public byte byLimitEn;                      //逐波限流功能开关
        }

        public S_OhterParamS5Cfg m_sOtherParamS5Cfg;


        //电机硬件值配置
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_MotorParamHwCfg
        {
            public byte byJiDuiShu;                     //电机极对数
            /// <summary>
            /// Bytes and floats alternate, so padding appears three times. The four floats sit at
            /// 4, 8, 12 and 16, byFanDaBeiShu at 20, fRV at 24 and byVdcAdj at 28, giving 32 bytes
            /// marshalled.
            /// </summary>
            public float fDianZu;                       //电机电阻
            public float fDianGan;                      //电机电感
            public float fFanDianDongShi;               //电机反电势
            public float fCaiYangDDianZu;               //采样电阻
            public byte byFanDaBeiShu;                  //反电势放大倍数
            /// <summary>
            /// fRV also exists in S_SpecialRegCfg; the two are independent values.
            /// </summary>
            public float fRV;                           //速度设定参数  
            public byte byVdcAdj;					    //过压保护欠压保护阈值调整
        }

        public S_MotorParamHwCfg m_sMotorParamHwCfg;


        //FOC相关参数
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_FocParamCfg
        {
            public byte bySMPMode;                    //FOC估算模式 0：第一种估算模式  1：第二种估算模式
            public byte byStaTsam0En;                 //启动时Tsamp0的使能位
            public byte byPllSmoEn;                   //PLL估算器使能
            public byte byStaPllEn;                   //启动平滑过渡阶段的PLL开关控制
            public byte bySeg7En;                     //扇区判断方式  1：7段式SVPWM  0：5段式SVPWM
            public byte bySta7SegEn;                  //启动是是否采用7段式SVPWM  
            public byte byAtanEn;                     //ANGLE使能位
            public byte byStaSin;                     //启动阶段正弦波的使能
            public ushort wFreqBase;                   //各类频率设置基准，用户只能使用预设的值  300KHz ~16M
            public byte bySampleTime;                 //估算采样周期点
            public byte bySpdBw;                      //速度补偿观测器PT2带宽
            public byte byEbwMode;                    //反电势计算选择Kt还是Kp+Ki
            /// <summary>
            /// Eight bytes, a ushort at offset 8 and two bytes at 10 and 11 put this float at 12
            /// with no padding. Later members land at 16 (byEkNum), 18 (wEbw), 20 (fAtoBw), 24
            /// (byTSMIN), 28 (fDTSEL) and 32, giving 36 bytes marshalled.
            /// </summary>
            public float fLeadAngleSet;               //超前角
            public byte byEkNum;                      //观测器系数，使用PLL带宽模式进行选择
            public ushort wEbw;                       //速度补偿功能速度下限
            public float fAtoBw;                      //速度补偿，基于电角度加速度的带宽值
            public byte byTSMIN;                      //电机启动时最小扇区调制时间
            public float fDTSEL;                      //不使用电流重构点
            public byte byKSILDE;                     //PID闭环随启动原件逐渐生效
        }

        public S_FocParamCfg m_sFocParamCfg;



        //预定子模式
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_RpdAlignCfg
        {
            /// <summary>
            /// Ten single bytes with no padding, so the marshalled size is 10 and each offset
            /// equals the member's position.
            /// </summary>
            public byte byRpdAlignEn;
            public byte byAlignTime;
            public byte byAlignDuty;
            public byte byRPD10;
            public byte byRPD11;
            public byte byRPD12;
            public byte byRPD20;
            public byte byRPD21;
            public byte byRPD123_2;
            /// <summary>
            /// This byRvsAlignEn and the one in S_SpecialRegCfg are distinct fields; setting one
            /// leaves the other unchanged.
            /// </summary>
            public byte byRvsAlignEn;
       }

        public S_RpdAlignCfg m_sIpdAlignCfg;


        //启动过程中可设置的参数配置项
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_StartCfg
        {
            /// <summary>
            /// A plain byte, not E_ControlMode; nothing here converts between it and m_eCtrlMode.
            /// </summary>
            public byte byControlMode;                  //控制模式
            public float fStartCurrent;                 //启动过程中参考的Iq轴值
            public byte byFocEfreqAccx;                 //启动过程中Vf比值
            public float fFocEfreqMinx;                 //专家模式中电角度速度爬升的起始的速度值，使用RPM
            public byte byFocEfreqHold;                 //开环时Q轴电流保持的功能使能
            public byte byCloSpeed;                     //从开环到闭环切换的阈值
        }
        public S_StartCfg m_sStartCfg;


        //运行参数配置
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_RunCfg
        {
            public byte byStaIncTime;               //启动过程中PID增加的过度时间
            public byte byStbInc;                   //启动过程中PWM的每个脉冲加减标志位
            public byte byStaInc;                   //启动过程中PWM占空比增加步长使能
            /// <summary>
            /// Gains are floats with about seven significant digits, so a value like 0.1 is held as
            /// the nearest float, not exactly.
            /// </summary>
            public float fDqKp;                     //运行过程中Kp
            public float fDqKi;                     //运行过程中Ki 
            public float fWKp;                       //速度环中的Kp
            public float fWKi;                       //速度环中的Ki
            public byte byTBlock;                   //触发堵转的超时时间
            public byte byGliBlkEn;                 //三相互锁使能
            public byte byLowSpdEn;                 //低速状态节能截止功能使能
            public byte byPwmFltEn;                 //PWM异常关断功能使能
            public byte byItripSrc;                 //PWM异常关断触发后恢复方式
            public byte byPwmOnoffhys;              //死区时间注入电角度方式使能
            public byte byPwmOnoffhysClk;           //死区时间注入电角度方式使能
        };


        public S_RunCfg m_sRunCfg;



        //专家模式参数配置
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_SpecialRegCfg
        {
            /// <summary>
            /// Many members repeat names from other structs: byOcpSel, byTsdSel, byOvpDis,
            /// byOcpDis, byRvsAlignEn, fRV, byVspDivSel, byUvloSel and byLcpHys. Each copy is its
            /// own storage, and nothing keeps them equal.
            /// </summary>
            public byte byOcpSel;                       //过流保护时间是否和器件原件共用
            public byte byIsdDirRev;                    //根据霍尔方向调整Iq正负
            public byte byOvpSel;                       //外部过压关机电平选择
            public byte byTsdSel;                       //配置环境温度高于60度后，继进行触发电流减半，移相120度
            public byte byDzSet;                        //待机模式下Rdz配置
            public byte byDpmDis;                       //逐波限流控制功能禁止
            public byte byOvpDis;                       //外部过压保护功能禁止
            public byte byOcpDis;                       //过流保护功能禁止
            public byte byTsdDis;                       //过热保护功能禁止
            public byte byFocDis;                       //FOC功能禁止
            public byte byBootMod;                      //芯片上电或复位后进入后台模式，可以通过SPI修改寄存器配置
            public byte byUvloDis;                      //Uvlo功能
            public byte byIdleBrakeEn;                  //待机刹车使能
            public byte byTSMin;                        //最小扇区时间配置
            public byte byRvsAlignEn;                   //强制预定子时，反方向运行
            public byte byRvsCutSel;                    //停机判断阈值
            public byte byNewSingle;                    //单电阻采样部分驱动电平转换成脉冲采样
            public byte byDigTst;                       //数字芯片测试模式，默认禁止
            public byte byDigMoniCt;                    //数字芯片ASDIO端口输出选择
            /// <summary>
            /// Nineteen bytes come first, so one padding byte puts fRV at offset 20. The twenty
            /// bytes after it fill 24 to 43, for 44 bytes marshalled.
            /// </summary>
            public float fRV;                           //速度设定参数
            public byte byTestMode;                     //老化过程中脉冲的接受和发生方式
            public byte byIrefDis;                      //关断Iref模块
            public byte ItripTrgDlyDis;                 //ITrip触发延时关断功能关闭
            public byte AnTrgDlyDis;                    //Analog比较器延时触发关断功能禁止
            public byte byOutMap;                       //相位输出对应关系
            public byte byLRev;                         //刹车方向调整
            public byte bySvpwmDis;                     //SVPWM功能禁止
            public byte byFocLdVoltKp;                  //Id环的积分增益值可配置
            public byte byFocLqVoltKp;                  //Iq环的积分增益值可配置
            public byte byFocFluxVoltKp;                //Flux环的积分增益值可配置
            public byte byOtpMod;                       //外部过热保护检测方式选择
            public byte byHallOvMd;                     //Hall堵转时一直过零检测有效
            public byte byHallLttEn;                    //霍尔次数寄存器开关设置
            public byte byDrvDisMod;                    //电机堵转时PWM占空比相位打开方式配置
            public byte byStallTstEn;                   //堵转检测后的PWM占空比为0的时间
            public byte byCmp0CkSel;                    //充放电检测使用数字比较器
            public byte byVspDivSel;                    //校准电压源配置为1.5v
            public byte byUvloSel;                      //UVLO欠压保护阈值
            public byte byLtpHysPd;                     //用户外部低温保护参考电压迟滞控制
            public byte byLcpHys;                       //用户外部低电量保护参考电压迟滞控制
        };

        public S_SpecialRegCfg m_eSpecialRegCfg;

        //扩展参数配置
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_ExtendParamCfg
        {
            public byte bySpeedVSet;
            public byte byVRefSel;
            public byte byFgTimeSel;
            /// <summary>
            /// A uint despite the w prefix; three bytes come before it, so one padding byte places
            /// it at offset 4.
            /// </summary>
            public uint wLimitSpeed;
            public byte byAddr_A8;
            public byte byAddr_A9;
            public byte byAddr_AA;
            public byte byAddr_AB;
            public byte byAddr_AC;
            public byte byAddr_AD;
            public byte byAddr_AE;
            public byte byAddr_AF;
            public byte byAddr_B0;
            public byte byAddr_B1;
            public byte byAddr_B2;
            public byte byAddr_B3;
            public byte byAddr_B4;
            public byte byAddr_B5;
            public byte byAddr_B6;
            public byte byAddr_B7;
            public byte byAddr_94;
            /// <summary>
            /// Seventeen bytes at offsets 8 to 24 push this float to 28. The fifteen bytes after it
            /// run from 32 to 46, so the struct marshals to 48 bytes.
            /// </summary>
            public float fMpf_K3;
            public byte byAddr_B8;
            public byte byAddr_B9;
            public byte byAddr_BA;
            public byte byAddr_BB;
            public byte byAddr_BC;
            public byte byAddr_BD;
            public byte byAddr_BE;
            public byte byAddr_BF;
            public byte byAddr_97;
            public byte byAddr_98;
            public byte byAddr_99;
            public byte byAddr_9A;
            public byte byAddr_9B;
            public byte byAddr_A1;
            public byte byAddr_A2;
        }

        public S_ExtendParamCfg m_sExtendCfg;

        //速度目标配置
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_TargetSpeedCurveCfg
        {
            public byte byXON0;                       //占空比低于这个比时，速度为0
            public byte byX_ON;                       //VSP配置开机阈值
            public byte byX_Max;                      //VSP 占空比为最大时对应的占空比
            public byte byPreCtrlMode;                //速度输出选择
            /// <summary>
            /// wMinSpeed is a ushort (0 to 65535) while wMaxSpeed is a uint, so a minimum above
            /// 65535 cannot be stored even though the maximum can.
            /// </summary>
            public ushort wMinSpeed;                   //VSP开机阈值，对应的速度
            public uint wMaxSpeed;                    //最大占空比对应的速度
            public float fMinCurrent;                 //占空比开机阈值对应的Iq的值
            public float fMaxCurrent;                 //最大占空比对应的Iq的值
            public float fMinPower;                   //占空比开机阈值对应的功率
            public float fMaxPower;                   //最大占空比对应的功率
            public float fMinSpeedVol;                //速度占空比判断最小电压阈值
            public float fMaxSpeedVol;                //速度占空比判断最大电压阈值
            public byte byYMaxSel;                    //电流指令参考速度转换系数放大倍数
            public byte byPwmX98En;                   //PWM速度指令
            public byte byY_ON;                       //5%速度
            public byte byY_25;                       //25%速度
            public byte byY_50;                       //50%速度
            public byte byY_75;                       //75%速度
        }

        public S_TargetSpeedCurveCfg m_sTargetSpdCurve;



        //其他寄存器SPI
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_OtherCfg
        {
            /// <summary>
            /// Thirteen single bytes with no padding, marshalled as 13 bytes in declaration order.
            /// </summary>
            public byte bySpdCtrlMd;                  //速度控制模式
            public byte byPwmOffDis;                  //PWM占空比为0时，模式输出禁止
            public byte byPwmRevEn;                   //PWM控制方向
            public byte byQuickSta;                   //快速启动使能
            public byte byCurveEnSpd;                 //速度曲线从PWM输入计算的速度值
            public byte byFgMul;                      //FV输出倍频值
            public byte byFgDiv;                      //FV输出分频值
            public byte byFgIdleSet;                  //休眠状态，FV输出控制
            public byte byFgSet;                      //FV输出控制位
            public byte byFgRd;                       //电机运行状态上报方式
            public byte byStartClk;                   //启动频率
            public byte byFgRdMd;                     //霍尔FG取反输出
            public byte bySlpDis;                     //SLP引脚功能选择设置
        }

        public S_OtherCfg m_sOhterCfg;


        //保护相关参数设置
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_ProtectCfg
        {
            /// <summary>
            /// A byte, so values up to 255 fit; nothing in this struct restricts it to 0 to 15.
            /// </summary>
            public byte byFaultRecovTimes;                     //异常恢复时间【0-15】
            public byte byLock0;                               //0速堵转检测使能
            public byte byLock1;                               //一阶转换堵转检测位
            public byte byLock2;                               //二所转换堵转检测位
            public byte byLossPhaseEn;                         //三相缺相检测使能
            /// <summary>
            /// Five bytes come first, so three padding bytes place this uint at offset 8; both
            /// speed limits take 0 to 4294967295.
            /// </summary>
            public uint wLockMinSpeed;                          //运行状态下，电机堵转检测速度下限
            public uint wLocMaxSpeed;                          //启动状态下，电机切换到闭环模式，在堵转保护检测到堵转需要重新切换到无感启动的速度的上限
            public byte byLockEmfThd;                          //堵转需要重启模式切换时，堵转状态下电机实际反电势下降倍数
            /// <summary>
            /// byLockEmfThd and fLockEmf have the same description but are separate fields of
            /// different types; nothing ties their values.
            /// </summary>
            public float fLockEmf;                             //发生堵转需要重启模式切换时，堵转状态下电机实际反电势下降倍数
            public float fLpNorhCurrent;                       //0速堵转检测时，PID闭环控制切换到电角度加速时的电流阈值
            public byte byOtpAdj;                              //芯片外部高温保护输入阈值调整 0：AVREF 为1V  1：AVREF为1.5V
            public byte byLtpAdj;                              //芯片外部低温保护输入阈值调整 0：VREF 电压为1V 1：VREF电压为1.5V
        }

        public S_ProtectCfg m_sProtectCfg;



        //开关机测试配置
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_OnOffTestCfg
        {
            public byte byOnOffTestEn;                  //开关机测试使能位
            public byte byStartDuty;                    //启动占空比
            public byte byStopDuty;                     //停止占空比
            public byte byStartDuration;                //启动持续时间
            public byte byStopDuration;                 //停止持续时间
            /// <summary>
            /// Each ushort counter tops out at 65535.
            /// </summary>
            public ushort wTotalSetCnt;                  //预设的开关机总次数
            public ushort wExecutedCnt;                  //已经执行的开关机次数
            public ushort wFailCnt;                      //失败次数
            public ushort wPassCnt;                      //成功次数

            /// <summary>
            /// Doubles align to 8 bytes. Five bytes and four ushorts end at offset 14, so dTgtSpeed
            /// starts at 16, the next doubles at 24 and 32, and byDirSwitch at 40, giving 48 bytes
            /// marshalled.
            /// </summary>
            public double   dTgtSpeed;                   //目标转速
            public double   dMinDetectTime;              //最小检测时间
            public double   dMaxDetectTime;              //最大检测时间
            public byte     byDirSwitch;                 //方向切换选项
        };

        public S_OnOffTestCfg m_sOnOffTestCfg;


        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_OnOffTestRecordCfg
        {
            public DateTime dtBeginTime;                // 开始时间
            public DateTime dtEndTime;                  // 结束时间
            public double   dTimeInterval;              // 时刻间隔
            public double   dCurSpeed;                  // 当前转速
            /// <summary>
            /// strStatus is the only string in these structs, so it is the only member that the
            /// Unicode CharSet affects. Until assigned it is null, and the DateTime fields hold
            /// DateTime.MinValue.
            /// </summary>
            public string   strStatus;                  // 状态
            public byte     byPassStatus;               // 成功状态
        }


        //窗机处理相关参数配置
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_WindHandleCfg
        {
            public byte byRsdEn;                     //窗机功能使能
            public byte byRsdMode;                   //窗机恢复模式
            /// <summary>
            /// Two bytes come first, so six padding bytes put this double at offset 8. The six
            /// bytes after it fill 16 to 21, and the struct rounds to 24 bytes marshalled.
            /// </summary>
            public double dStaticSpeed;              //切换到上拖为正常状态的速度阈值           
            public byte byRevBrakeSpeed;              //上拖立即反向的扭转速度阈值
            public byte byForwardStaSpeed;            //上拖为正常状态的速度阈值 
            public byte byRSD230;                     //预留参数
            public byte byRSD231;                     //预留参数
            public byte byRsdHallFilter;              //窗机霍尔滤波使能
            public byte byRsdBrakeEn;                 //刹车使能
        };

        public S_WindHandleCfg m_sWindHandleCfg;



        //用户参数－－控制模式和芯片信息确认区
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct S_UserStatusInfoCtrlCfg
        {
            /// <summary>
            /// Nine single bytes, marshalled as 9 bytes with no padding.
            /// </summary>
            public byte bySlaveId;                    //XIC使用，FT8101_CPGA和26脚没使用
            public byte UID1;                         //CPGA使用
            public byte bySpdCtrl;                    //速度模块配置
            public byte bySpiDebug;                   //是否使用了SPI配置
            public byte byDbgMd;                      //调试模式，功能引脚上芯片内部信号
            public byte byMotorDir;                   //电机转向
            public byte byPwmEn;                      //PWM使能
            public byte byFDS0;                       //系统设计编码
            public byte byFDS1;                       //调试使用，如果使用上位机，12个字节填充0 
        }

        public S_UserStatusInfoCtrlCfg m_sUserStatusInfoCfg;

        /// <summary>
        /// Reads Application.Current.MainWindow, so it must run on the application's UI thread
        /// after the main window is assigned. If no Application exists, Current is null and this
        /// throws. If the window is of another type, the cast throws InvalidCastException, and if
        /// none is set the property is null.
        /// </summary>
        public ParamStructureDef()
        {
            mainWindow = (MainWindow)(Application.Current.MainWindow);
        }
        MainWindow kd;
        /// <summary>
        /// Reads and writes kd with no checks, so assigning it later replaces the window captured
        /// by the constructor.
        /// </summary>
        public MainWindow mainWindow
        {
            get { return kd; }
            set { kd = value; }
        }
    }
}
