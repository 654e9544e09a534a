/*
 * Turns the motor settings in m_sMotorParamCfg, several m_paramClass values and two window
 * controls into a 62-byte image in m_byEfuseArr, bytes 0 to 61. Physical quantities such as
 * currents, speeds, inductance and gains are first scaled against the ADC reference, the shunt
 * current range and the speed base. They are then squeezed into short codes and packed bit by bit.
 * Several selectors change what bytes mean, chiefly hallMode, byHallSvMd and byMfpEn. Along the
 * way the scaling results are kept in m_fHW_RSHUNT, m_fHW_AMPGAIN, m_fHW_ADC_REF and
 * m_fMotorSpeedBase, and the slave ID and power selection are written back into the configuration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace FT8101Debugger
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 
        /// <summary>
        /// Every path that finishes writes each of the 62 bytes and returns true. Bad input shows
        /// up only as an exception, for example from parsing the slave ID text, and by then bytes 0
        /// to 2 are already written. Because it reads textBox_SlvID and radioBtn_udcBwDis, it has
        /// to run on the thread that owns the window.
        /// </summary>
        bool CalculateParam()
        {
            // The seven-segment value is read here as a two-bit selector and split into two flags
            // by the switch further down, which overwrites sta7segEn for the values 0 to 3.
            byte is7segEn = m_sMotorParamCfg.m_sFocParamCfg.bySeg7En;
            byte sta7segEn = m_sMotorParamCfg.m_sFocParamCfg.bySta7SegEn;
            byte staplli = m_sMotorParamCfg.m_sFocParamCfg.byStaPllEn;
            byte tsamen = m_sMotorParamCfg.m_sFocParamCfg.byStaTsam0En;
            byte plloen = m_sMotorParamCfg.m_sFocParamCfg.byPllSmoEn;
            byte smpMode = m_sMotorParamCfg.m_sFocParamCfg.bySMPMode;
            byte rpd_mode = m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn;
            byte startupmode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            byte fgCtrl = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
            byte restimes = m_sMotorParamCfg.m_sProtectCfg.byFaultRecovTimes;
            byte lp_enab = m_sMotorParamCfg.m_sProtectCfg.byLossPhaseEn;
            byte lock0 = m_sMotorParamCfg.m_sProtectCfg.byLock0;
            byte lock1 = m_sMotorParamCfg.m_sProtectCfg.byLock1;
            byte lock2 = m_sMotorParamCfg.m_sProtectCfg.byLock2;
            byte rsden = m_sMotorParamCfg.m_sWindHandleCfg.byRsdEn;
            byte ocpsel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpSel;
            byte acsmEn = m_sMotorParamCfg.m_sOhterCfg.bySlpDis;
            byte ovpsel = m_sMotorParamCfg.m_eSpecialRegCfg.byOvpSel;
            byte dpmdis = m_sMotorParamCfg.m_eSpecialRegCfg.byDpmDis;
            byte ovpdis = m_sMotorParamCfg.m_eSpecialRegCfg.byOvpDis;

            byte ocpdis = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDis;
            byte tsddis = m_sMotorParamCfg.m_eSpecialRegCfg.byTsdDis;
            byte focdis = m_sMotorParamCfg.m_eSpecialRegCfg.byFocDis;
            byte boot_od = m_sMotorParamCfg.m_eSpecialRegCfg.byBootMod;
            byte uvlodis = m_sMotorParamCfg.m_eSpecialRegCfg.byUvloDis;
            byte abkmd = m_sMotorParamCfg.m_eSpecialRegCfg.byIdleBrakeEn;
            byte rsdbrake = m_sMotorParamCfg.m_sWindHandleCfg.byRsdBrakeEn;

            byte dtsel = m_sMotorParamCfg.m_sFocParamCfg.byTSMIN;
            // The carrier selector is swapped for the value whose reciprocal becomes tsamp. 0
            // gives 25000, 1 gives 16600, 2 gives 40000 and any other selector gives 20000, so
            // selector 0 leads to tsamp = 1 / 25000 = 0.00004. The raw selector is read again
            // later for the packed byte, because this variable no longer holds it.
            UInt16 curcosf01 = m_sMotorParamCfg.m_sHallLAMfpCfg.byCarrierSel;

            if (curcosf01 == 0)
            {
                curcosf01 = 25000;
            }
            else if (curcosf01 == 1)
            {
                curcosf01 = 16600;
            }
            else if (curcosf01 == 2)
            {
                curcosf01 = 40000;
            }
            else
            {
                curcosf01 = 20000;
            }

            byte trAlignEn = m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn;
            byte rev_stop_type = m_sMotorParamCfg.m_eSpecialRegCfg.byRvsCutSel;
            byte newsinen = m_sMotorParamCfg.m_eSpecialRegCfg.byNewSingle;
            byte digtst = m_sMotorParamCfg.m_eSpecialRegCfg.byDigTst;
            float fRvalue = m_sMotorParamCfg.m_sMotorParamHwCfg.fRV;
            byte curve_fg = m_sMotorParamCfg.m_sOhterCfg.byCurveEnSpd;
            byte fgmul = m_sMotorParamCfg.m_sOhterCfg.byFgMul;
            byte fgdiv = m_sMotorParamCfg.m_sOhterCfg.byFgDiv;
            byte fgidle = m_sMotorParamCfg.m_sOhterCfg.byFgIdleSet;
            byte fgset = m_sMotorParamCfg.m_sOhterCfg.byFgSet;
            byte floading = m_sMotorParamCfg.m_sOhterCfg.byFgRd;

            byte vref_sel = m_sMotorParamCfg.m_sExtendCfg.byVRefSel;
            // adcref, fIref and Vlimit_itrip are the scaling bases for nearly every later current,
            // gain and coefficient code, so they must be computed before any of those is encoded.
            float adcref = GetAdcRefVoltage(vref_sel);
            // fIref scales adcref by fRV and divides by 1.732. It is the current base that the FF,
            // GG, ebw and decoupling coefficients are compared against.
            float fIref = (float)(adcref * fRvalue / 1.732);

            byte ampGainSel = m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu;
            float ampgain = GetAmpGain(ampGainSel);
            float Rshunt = m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu;
            // Vlimit_itrip is the current whose amplified shunt voltage equals adcref: with adcref
            // 5, gain 8 and a 0.05 ohm shunt it is 5 / 8 / 0.05 = 12.5. A zero gain or shunt gives
            // infinity here, and that value then flows into every coefficient built from it.
            float Vlimit_itrip = (float)(adcref / ampgain / Rshunt);

            // These fields keep the hardware scaling beyond this method and are refreshed on each
            // call, before any byte past index 2 is written.
            m_fHW_RSHUNT = Rshunt;
            m_fHW_AMPGAIN = ampgain;
            m_fHW_ADC_REF = adcref;
            byte ItripTrgDlyDis = m_sMotorParamCfg.m_eSpecialRegCfg.ItripTrgDlyDis;
            byte AnTrgDlyDis = m_sMotorParamCfg.m_eSpecialRegCfg.AnTrgDlyDis;
            // Bytes 0 to 2 hold single-bit flags in their high bits only, and the low bits stay
            // zero. Flags are added after shifting, so each has to be 0 or 1; a larger value would
            // carry into the neighbouring bit.
            m_byEfuseArr[0] = (byte)((ItripTrgDlyDis << 7) + (AnTrgDlyDis << 6));
            byte outmap = m_sMotorParamCfg.m_eSpecialRegCfg.byOutMap;
            byte lrev = m_sMotorParamCfg.m_eSpecialRegCfg.byLRev;
            byte OtpMod = m_sMotorParamCfg.m_eSpecialRegCfg.byOtpMod;
            m_byEfuseArr[1] = (byte)((OtpMod << 7) + (ovpsel << 6) + (outmap << 5) + (lrev << 4) + (dpmdis << 3));
            byte svpwmdis = m_sMotorParamCfg.m_eSpecialRegCfg.bySvpwmDis;
            m_byEfuseArr[2] = (byte)((svpwmdis << 7) + (focdis << 6) + (boot_od << 5));

            // From here on bytes are addressed as index plus an offset, so offsets 0 through 58
            // cover bytes 3 to 61.
            byte index = 3;
            string slvIdStr = textBox_SlvID.Text;
            // The text is parsed as hexadecimal, so "1A" gives 26. Text that is not hex, or that
            // exceeds FF, makes Convert.ToByte throw. The value is stored into the configuration
            // and read back before packing.
            byte slaveId = Convert.ToByte(slvIdStr, 16);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = slaveId;
            slaveId = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId;

            // The slave ID is shifted into bits 7 to 1 and the byte cast drops its top bit, so
            // only seven bits survive. ID 0x1A becomes 0x34, with uvlodis in bit 0.
            m_byEfuseArr[index] = (byte)((slaveId << 1) + (uvlodis & 0x01));

            byte stasin = m_sMotorParamCfg.m_sFocParamCfg.byStaSin;
            byte atanen = m_sMotorParamCfg.m_sFocParamCfg.byAtanEn;
            byte spdvul = m_sMotorParamCfg.m_sExtendCfg.bySpeedVSet;
            byte irefdis = m_sMotorParamCfg.m_eSpecialRegCfg.byIrefDis;

            // Multi-bit fields are masked before shifting, while single-bit flags are used as they
            // are. ampGainSel is the same selector that fed GetAmpGain above, so the packed gain
            // code matches the gain used in the scaling.
            m_byEfuseArr[index + 1] = (byte)((stasin << 7) + (atanen << 6) + ((spdvul & 0x03) << 4) + ((ampGainSel & 0x03) << 2) + (acsmEn << 1) + irefdis);
            byte curcosf01Out = m_sMotorParamCfg.m_sHallLAMfpCfg.byCarrierSel;
            byte rdsrhl = m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode;
            // The raw carrier selector goes in bits 7 and 6, not the value chosen from it above.
            m_byEfuseArr[index + 2] = (byte)((curcosf01Out << 6) + ((rdsrhl & 0x03) << 4) + ((startupmode & 0x03) << 2) + (fgCtrl & 0x03));

            // When the new sine option is on, the sampling mode is forced to 2 before packing,
            // whatever bySMPMode held.
            if (newsinen == 1)
            {
                smpMode = 2;
            }
            // The selector's bit 1 becomes sta7segEn and bit 0 becomes is7segEn, so 2 gives
            // sta7segEn 1 and is7segEn 0. Values above 3 match no case, and both variables keep
            // what was read from the configuration.
            switch (is7segEn)
            {
                case 0:
                    sta7segEn = 0;
                    is7segEn = 0;
                    break;
                case 1:
                    sta7segEn = 0;
                    is7segEn = 1;
                    break;
                case 2:
                    sta7segEn = 1;
                    is7segEn = 0;
                    break;
                case 3:
                    sta7segEn = 1;
                    is7segEn = 1;
                    break;
            }
            m_byEfuseArr[index + 3] = (byte)((sta7segEn << 7) + (staplli << 6) + (rsdbrake << 5) + (abkmd << 4) + (is7segEn << 3) + (plloen << 2) + (smpMode & 0x3));
            float leadAngle = m_sMotorParamCfg.m_sFocParamCfg.fLeadAngleSet;
            // The lead angle code is three bits wide but spread over two bytes. Bits 1 and 0 sit
            // at the top of index + 4, and bit 2 ends up in bit 0 of index + 5.
            byte leadnagle = GetLeadAnglebyValue(leadAngle);
            m_byEfuseArr[index + 4] = (byte)(((leadnagle & 0x3) << 6) + ((restimes & 0x3) << 4) + (lp_enab << 3) + (lock2 << 2) + (lock1 << 1) + lock0);
            byte fgloading = m_sMotorParamCfg.m_sOhterCfg.byFgRdMd;
            byte fgidleset = m_sMotorParamCfg.m_sOhterCfg.byFgIdleSet;

            // The >> 2 picks bit 2 of the lead angle code. For a code of 5 (binary 101), index + 4
            // gets 01 in bits 7 and 6 and this byte gets 1 in bit 0.
            m_byEfuseArr[index + 5] = (byte)(((fgdiv & 0x3) << 6) + ((fgmul & 0x3) << 4) + (fgidleset << 3) + (fgloading << 1) + ((leadnagle & 0x7) >> 2));

            byte pwmrevEn = m_sMotorParamCfg.m_sOhterCfg.byPwmRevEn;
            byte pwmoffdis = m_sMotorParamCfg.m_sOhterCfg.byPwmOffDis;
            byte quick_sta = m_sMotorParamCfg.m_sOhterCfg.byQuickSta;
            byte stbInc = m_sMotorParamCfg.m_sRunCfg.byStaIncTime;
            byte fgTimeSel = m_sMotorParamCfg.m_sExtendCfg.byFgTimeSel;

            // stbInc is shifted without a mask, so it has to fit the two bits between quick_sta
            // and fgTimeSel.
            m_byEfuseArr[index + 6] = (byte)((curve_fg << 7) + (pwmrevEn << 6) + (pwmoffdis << 5) + (quick_sta << 4) + (stbInc << 2) + (fgTimeSel & 0x3));

            byte forwardstart = m_sMotorParamCfg.m_sWindHandleCfg.byForwardStaSpeed;
            byte rev_brkth = m_sMotorParamCfg.m_sWindHandleCfg.byRevBrakeSpeed;
            // The configured reverse brake speed is replaced by its code from GetRevBrakeSpeed,
            // and only the code's low four bits are packed into index + 8.
            rev_brkth = GetRevBrakeSpeed(rev_brkth);
            byte stasdthr = GetStaticSpeed(m_sMotorParamCfg.m_sWindHandleCfg.dStaticSpeed);

            byte lowspd_stadis = m_sMotorParamCfg.m_sOtherParamS5Cfg.byIsdMd2Time;

            m_byEfuseArr[index + 7] = (byte)(((forwardstart & 0x03) << 6) + ((lowspd_stadis & 0x07) << 3) + (stasdthr & 0x07));
            byte hallsta = m_sMotorParamCfg.m_sHallParamCfg.byHallStaOp;
            float startupCurrent = m_sMotorParamCfg.m_sStartCfg.fStartCurrent;


            float calculatevalue = startupCurrent * Rshunt * ampgain;
            calculatevalue = calculatevalue / adcref;
            UInt32 iQF = GetQFamatVal(calculatevalue, 15);
            // GetIValue gives the start current code. Bits 9 to 13 of it form the five-bit
            // stacurrent_q, so a result of 0x1400 gives 0x0A.
            UInt32 stacurrent = GetIValue(startupCurrent);
            UInt32 stacurrent_q = (stacurrent >> 9);
            stacurrent_q = stacurrent_q & 0x1f;
            if (stacurrent_q > 31)
            {
                stacurrent_q = 31;
            }
            // When the Hall start option is on, the computed current code is replaced by
            // byHallStartDuty, which is then packed with the same five-bit split.
            if (hallsta == 1)
            {
                stacurrent_q = m_sMotorParamCfg.m_sHallParamCfg.byHallStartDuty;
            }
            byte align_duty = m_sMotorParamCfg.m_sIpdAlignCfg.byAlignDuty;
            byte align_time = m_sMotorParamCfg.m_sIpdAlignCfg.byAlignTime;
            byte rpd10 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD10;
            byte rpd11 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD11;
            byte rpd12 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD12;
            byte rpd20 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD20;
            byte rpd21 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD21;
            byte trRpdSel = 0;
            if (m_byPreRpdAlignSel == 0 && rpd_mode == 0)
            {
                trRpdSel = 0;
            }
            else if (m_byPreRpdAlignSel != 0 && rpd_mode == 0)
            {
                trRpdSel = m_byPreRpdAlignSel;
            }
            else
            {
                trRpdSel = rpd_mode;
            }


            // stacurrent_q is split: bits 3 to 0 go into the high nibble here, and bit 4 goes into
            // bit 0 of index + 9. A value of 0x1A puts 0xA here and 1 there.
            m_byEfuseArr[index + 8] = (byte)(((stacurrent_q & 0xF) << 4) + (rev_brkth & 0xF));
            byte staefreqaccx = m_sMotorParamCfg.m_sStartCfg.byFocEfreqAccx;
            byte IdqStbinc = m_sMotorParamCfg.m_sRunCfg.byStbInc;
            byte Idqstaic = m_sMotorParamCfg.m_sRunCfg.byStaInc;
            // staefreqaccx is split the same way: bit 0 goes in bit 7 of this byte, and bits 4 to
            // 1 go in the low nibble of index + 10.
            m_byEfuseArr[index + 9] = (byte)(((staefreqaccx & 0x1) << 7) + ((IdqStbinc & 0x7) << 4) + ((Idqstaic & 0x7) << 1) + ((stacurrent_q & 0x10) >> 4));
            float focefreqminx = m_sMotorParamCfg.m_sStartCfg.fFocEfreqMinx;
            byte focefreqminx_q = GetFocEFreqMinVal(focefreqminx);
            m_byEfuseArr[index + 10] = (byte)(((focefreqminx_q & 0xF) << 4) + ((staefreqaccx >> 1) & 0xF));

            UInt16 freqbase = m_sMotorParamCfg.m_sFocParamCfg.wFreqBase;
            // The base frequency is stored only as an index from GetFreqBaseIdx. The raw freqbase
            // is still used below for speedbase and the bandwidth codes.
            byte freqbase_q = (byte)GetFreqBaseIdx(freqbase);
            byte motorCtrlFgSpd = m_sMotorParamCfg.m_sStartCfg.byCloSpeed;
            byte iqholdControl = m_sMotorParamCfg.m_sStartCfg.byFocEfreqHold;

            m_byEfuseArr[index + 11] = (byte)(((freqbase_q & 0xF) << 4) + ((motorCtrlFgSpd & 0x3) << 2) + (iqholdControl & 0x3));

            byte jidushu = m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;

            // The same float division as CacluCurrenAndSpeedBase, so 1000 Hz and 7 pole pairs
            // give 8571.43. A jidushu of 0 gives infinity.
            float speedbase = 60f * freqbase / jidushu;
            m_fMotorSpeedBase = speedbase;
            // Lock speeds are taken relative to m_fMotorSpeedBase, so that field is set first. The
            // minimum lock speed keeps bits 9 to 14 of the GetQFamatVal result and saturates at
            // 15, because only four bits are packed.
            float losspd = m_sMotorParamCfg.m_sProtectCfg.wLockMinSpeed / m_fMotorSpeedBase;

            UInt32 Clk = GetQFamatVal(losspd, 15);

            byte losockspd = (byte)((Clk >> 9) & 0x3F);
            if (losockspd > 15)
            {
                losockspd = 15;
            }
            float lomaxspd = m_sMotorParamCfg.m_sProtectCfg.wLocMaxSpeed / m_fMotorSpeedBase;
            UInt32 lomaxspd_F = GetQFamatVal(lomaxspd, 15);

            // The maximum lock speed keeps bits 8 to 14, seven bits in all. In the hallMode 0
            // layout, bits 5 to 2 go to the high nibble of index + 12, bit 6 to bit 3 of index +
            // 13, and bits 1 and 0 to bits 2 and 1 of index + 13.
            byte lomaxspd_Q = (byte)((lomaxspd_F >> 8) & 0x7F);
            if (lomaxspd_Q > 127)
            {
                lomaxspd_Q = 127;
            }

            byte hallMode = m_sMotorParamCfg.m_sHallParamCfg.byHallMd;
            // hallMode keeps only three bits. Zero selects one layout for index + 12 to 14 and
            // index + 37 to 38, and any other value reuses those bytes for Hall options.
            hallMode &= 7;
            byte reserved94 = m_sMotorParamCfg.m_sExtendCfg.byAddr_94;

            byte hallfgmd = m_sMotorParamCfg.m_sHallParamCfg.byHallFgMd;
            byte hallformd = m_sMotorParamCfg.m_sHallParamCfg.byHallForMd;
            byte hallstamd = m_sMotorParamCfg.m_sHallParamCfg.byHallStaMd;
            byte hallcoremd = m_sMotorParamCfg.m_sHallParamCfg.byHallCorMd;
            int hallockSel = m_clsDlgItemSet45.GetHallLockSelByIdx(m_sMotorParamCfg.m_sHallParamCfg.fHallLockSel);
            // When hallMode is not 0, the lock speed fields are not stored at all. This byte
            // instead carries Hall flags and the three-bit lock selection from
            // GetHallLockSelByIdx.
            if (hallMode == 0)
                m_byEfuseArr[index + 12] = (byte)((((lomaxspd_Q >> 2) & 0xf) << 4) + (losockspd & 0x0f));
            else
                m_byEfuseArr[index + 12] = (byte)(((hallfgmd & 0x03)<<6) + ((hallformd & 0x1)<<5) + ((hallstamd &0x1)<<4) + ((hallcoremd&1) << 3) + (hallockSel & 7));

            float lppointscurrent = m_sMotorParamCfg.m_sProtectCfg.fLpNorhCurrent;
            uint i_q = GetIValue(lppointscurrent);
            byte Lpcurrentqvalu = 0;
            // The loss-phase current is squeezed into four bits. Codes 0 to 7 step by 128 below
            // 1024, codes 8 to 15 step by 1024 below 8192, and anything larger saturates at 15.
            // For example, 512 gives 4 and 2048 gives 8 + 2 = 10.
            if (i_q < 1024)
            {
                Lpcurrentqvalu = (byte)((i_q >> 7) & 0x7);
            }
            else if (i_q < 8192)
            {
                Lpcurrentqvalu = (byte)(8+((i_q >> 10) & 0x7));
            }
            else
            {
                Lpcurrentqvalu = 15;
            }

            uint LpNormalPt_q = i_q;

            byte lockEmfThd = m_sMotorParamCfg.m_sProtectCfg.byLockEmfThd;
            float lockEmfThdVol = m_sMotorParamCfg.m_sProtectCfg.fLockEmf;
            // The lock EMF code is split in the hallMode 0 layout: the code shifted right by two
            // is added into index + 13, and its low two bits go into index + 14.
            byte lockemfvol_q = GetLockEmfVal(lockEmfThdVol);
            byte emfthd = m_sMotorParamCfg.m_eSpecialRegCfg.byHallOvMd;

            byte rdspu_hallpu = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallPu;
            byte hallpllen = m_sMotorParamCfg.m_sHallParamCfg.byHallPllEn;
            byte hallLockSwi = m_sMotorParamCfg.m_sHallParamCfg.byHallLockSwi;

            // Both layouts keep the loss-phase current code in the high nibble; only the low
            // nibble changes meaning with hallMode.
            if (hallMode == 0)
                m_byEfuseArr[index + 13] = (byte)((Lpcurrentqvalu << 4) + ((lomaxspd_Q >> 6) & 1) * 8 + ((lomaxspd_Q & 3) << 1) + (lockemfvol_q >> 2));
            else
                m_byEfuseArr[index + 13] = (byte)((Lpcurrentqvalu << 4) + ((emfthd & 1) << 3) + ((rdspu_hallpu & 1) << 2) + ((hallpllen & 1) << 1) + (hallLockSwi & 1));

            byte speedBW = m_sMotorParamCfg.m_sFocParamCfg.bySpdBw;
            byte ebwmode = m_sMotorParamCfg.m_sFocParamCfg.byEbwMode;
            byte ekn = m_sMotorParamCfg.m_sFocParamCfg.byEkNum;
            byte hallLockExt = m_sMotorParamCfg.m_sHallParamCfg.byHallLockExt;
            byte lttexit = m_sMotorParamCfg.m_eSpecialRegCfg.byHallLttEn;
            if (hallMode == 0)
                m_byEfuseArr[index + 14] = (byte)((speedBW << 6) + (ebwmode << 4) + (ekn << 2) + (lockemfvol_q & 3));
            else
                m_byEfuseArr[index + 14] = (byte)((speedBW << 6) + (ebwmode << 4) + (ekn << 2) + ((hallLockExt & 1) << 1) + (lttexit & 1));

            // byMfpEn (ldqmode) chooses between two formula sets for FF, GG and HH, and changes
            // what index + 25, 26 and 36 hold. byHallSvMd (motorprortect) replaces several of
            // those bytes with Hall lead-angle table entries.
            byte ldqmode = m_sMotorParamCfg.m_sHallLAMfpCfg.byMfpEn;
            byte motorprortect = m_sMotorParamCfg.m_sHallParamCfg.byHallSvMd;

            UInt32 FF = 0;
            float Idv1_2_q = 0;
            // The inductance is fDianGan when radioBtn_udcBwDis is checked and fludcDianGan
            // otherwise; a null IsChecked counts as unchecked. The same value feeds FF, GG, HH,
            // both ebw codes and the decoupling ratios.
            if (radioBtn_udcBwDis.IsChecked == true)
            {
                Idv1_2_q = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan;
            }
            else
            {
                Idv1_2_q = m_sMotorParamCfg.m_sOtherParamS5Cfg.fludcDianGan;
            }
	        float rs=m_sMotorParamCfg.m_sMotorParamHwCfg.fDianZu;	

            // tsamp is the reciprocal of the value picked from the carrier selector, for example
            // 0.00004 for selector 0.
            float tsamp = (float)(1.0 / curcosf01);

            // With byMfpEn at 0, FF is L / (L + R * tsamp) converted with argument 15. With L =
            // 0.001, R = 1 and tsamp = 0.00004 this is 0.001 / 0.00104, about 0.9615, and it stays
            // below 1 for positive inputs.
            if (ldqmode == 0)
            {
                float filtercoef = Idv1_2_q / (Idv1_2_q + rs * tsamp);
                FF = GetQFamatVal(filtercoef, 15);
            }

            else
            {
                // The other formula set scales L / tsamp by 0.024 and by the ratio of the two
                // current bases, and uses 13 instead of 15 as the GetQFamatVal argument.
                float filtercoef = (float)(0.024 * (Idv1_2_q / tsamp) * (Vlimit_itrip / fIref));
                FF = GetQFamatVal(filtercoef, 13);
            }
            // FF, GG and HH are each clamped to 16 through 32767, which keeps them inside 15 bits
            // for the bit slices taken below.
            if (FF < 16)
            {
                FF = 16;
            }
            else if (FF > 32767)
            {
                FF = 32767;
            }

            UInt32 GG = 0;
            if (ldqmode == 0)
            {
                // In the first set, GG is tsamp / (L + R * tsamp) converted from the Vlimit_itrip
                // range to the fIref range. The second set uses R alone with the inverse ratio and
                // argument 11.
                float gainCoef = (tsamp / (Idv1_2_q + rs * tsamp)) * (fIref / Vlimit_itrip);
                GG = GetQFamatVal(gainCoef, 13);
            }
            else
            {
                float gainCoef = rs * Vlimit_itrip / fIref;
                GG = GetQFamatVal(gainCoef, 11);
            }
            if (GG < 16)
            {
                GG = 16;
            }
            else if (GG > 32767)
            {
                GG = 32767;
            }

            float fFanDianDongShi = m_sMotorParamCfg.m_sMotorParamHwCfg.fFanDianDongShi;
            // emfVal scales the back-EMF constant by speedbase and divides by 1000. In the first
            // set, HH is tsamp / (L + R * tsamp) times emfVal over Vlimit_itrip; the second set
            // takes fMfpEk3 directly with argument 8.
            float emfVal = (float)(speedbase * fFanDianDongShi / 1000);
            UInt32 HH = 0;
            if (ldqmode == 0)
            {
                float hhCoef = (tsamp / (Idv1_2_q + rs * tsamp) * (emfVal / Vlimit_itrip));
                HH = GetQFamatVal (hhCoef, 15);
            }
            else
            {
                float hhCoef = m_sMotorParamCfg.m_sHallLAMfpCfg.fMfpEk3;
                HH = GetQFamatVal(hhCoef, 8);
            }
            if (HH < 16)
            {
                HH = 16;
            }
            else if (HH > 32767)
            {
                HH = 32767;
            }


            byte freqSample = m_sMotorParamCfg.m_sFocParamCfg.bySampleTime;
            byte pwmOnOffHys = 0;
            // When fgCtrl is 3, both the PWM on/off hysteresis and index + 28 take the Clk-named
            // settings instead of the usual ones.
            if (fgCtrl == 3)
            {
                pwmOnOffHys = m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhysClk;
            }
            else
            {
                pwmOnOffHys = m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhys;
            }
            byte Tim_RdsPu = m_sMotorParamCfg.m_sHallLAMfpCfg.byRdsPu;
            byte hallLA0 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA0;
            byte hallLA125 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA125;
            byte hallLA250 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA250;
            byte hallLA375 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA375;

            // When byHallSvMd is 1, index + 15 to 17 carry Hall lead-angle entries, two four-bit
            // entries per byte, and no FF, GG or HH bits.
            if (motorprortect == 1)
            {
                m_byEfuseArr[index + 15] = (byte)((pwmOnOffHys << 4) + ((freqSample & 0x7) << 1) + Tim_RdsPu);
                m_byEfuseArr[index + 16] = (byte)(((hallLA125 & 0xF) << 4) + (hallLA0 & 0xF));
                m_byEfuseArr[index + 17] = (byte)(((hallLA375 & 0xF) << 4) + (hallLA250 & 0xF));
            }
            else
            {
                // Otherwise the coefficients are sliced across bytes. FF bits 10 to 8 go to the
                // top of index + 15 and FF bits 14 to 11 to the low nibble of index + 16. GG bits
                // 9 to 6 fill the high nibble of index + 16 and GG bits 14 to 10 the low five bits
                // of index + 17. HH bits 8 to 6 take the top three bits of index + 17, and HH bits
                // 14 to 9 go into index + 18.
                if (ldqmode == 0)
                {
                    m_byEfuseArr[index + 15] = (byte)(((FF >> 8) & 0x7)*32 + (pwmOnOffHys << 4) + ((freqSample & 0x7) << 1) + Tim_RdsPu);
                    m_byEfuseArr[index + 16] = (byte)(((GG >> 6) & 0xF)*16 + ((FF >> 11) & 0xF));
                    m_byEfuseArr[index + 17] = (byte)(((HH >> 6) & 0x7)*32 + ((GG >> 10) & 0x1F));
                }
                else
                {
                    m_byEfuseArr[index + 15] = (byte)(((FF >> 8) & 0x7)*32 + (pwmOnOffHys << 4) + ((freqSample & 0x7) << 1) + Tim_RdsPu);
                    m_byEfuseArr[index + 16] = (byte)(((GG >> 6) & 0xF)*16 + ((FF >> 11) & 0xF));
                    m_byEfuseArr[index + 17] = (byte)(((HH >> 6) & 0x7)*32 + ((GG >> 10) & 0x1F));
                }
            }
            // fDqKp becomes a five-bit code. Values up to 64 give 0, values below 1024 give codes
            // 1 to 15 in steps of 64, exactly 1024 gives 16, values below 16384 give 16 plus value
            // >> 10, and larger values saturate at 31. A converted value of 512 gives 8, and 3072
            // gives 19.
            float kp = m_sMotorParamCfg.m_sRunCfg.fDqKp;
            UInt32 dqkp_Q12 = GetQFamatVal(kp, 12);
            byte dkpVal = 0;
            if (dqkp_Q12 <= 64)
            {
                dkpVal = 0;
            }
            else if (dqkp_Q12 < 1024)
            {
                dkpVal = (byte)((dqkp_Q12 >> 6) & 0xF);
            }
            else if (dqkp_Q12 == 1024)
            {
                dkpVal = 16;
            }
            else if (dqkp_Q12 < 16384)
            {
                dkpVal = (byte)(16 + ((dqkp_Q12 >> 10) & 0xF));
            }
            else
            {
                dkpVal = 0x1F;
            }

            float ki = m_sMotorParamCfg.m_sRunCfg.fDqKi;
            UInt32 dqki_q15 = GetQFamatVal(ki, 15);

            // fDqKi uses a floating five-bit code where the top two bits pick a range and the low
            // three bits a slice of the value. Values up to 1 give 0, below 16 give value >> 1,
            // below 128 give 8 plus value >> 4, below 1024 give 16 plus value >> 7, below 8192
            // give 24 plus value >> 10, and larger values give 31. For example, 300 gives 16 + 2 =
            // 18.
            byte dkiVal = 0;
            if (dqki_q15 <= 0x1)
            {
                dkiVal = 0;
            }
            else if (dqki_q15 < 16)
            {
                dkiVal = (byte)((dqki_q15 >> 1) & 0x07);
            }
            else if (dqki_q15 < 128)
            {
                dkiVal = (byte)(8 + ((dqki_q15 >> 4) & 0x7));
            }
            else if (dqki_q15 < 1024)
            {
                dkiVal = (byte)(16 + ((dqki_q15 >> 7) & 0x7));
            }
            else if (dqki_q15 < 8192)
            {
                dkiVal = (byte)(24 + ((dqki_q15 >> 10) & 0x7));
            }
            else
            {
                dkiVal = 0x1f;
            }

            byte limitSpeedSel = m_sMotorParamCfg.m_sHallParamCfg.byHallLimSel;
            byte hallrsv1 = m_sMotorParamCfg.m_sHallParamCfg.byHallRsv1;
            byte hallLA500 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA500;
            if (motorprortect == 1)
            {
                // In both layouts the byte cast keeps only the low two bits of the proportional
                // code, in bits 7 and 6. Its remaining three bits go into index + 19 below the
                // integral code.
                m_byEfuseArr[index + 18] = (byte)((dkpVal << 6) + (hallLA500 & 0xf));
            }
            else
            {
                m_byEfuseArr[index + 18] = (byte)((dkpVal << 6) + ((HH >> 9) & 0x3F));
            }
            // dkiVal is at most 31, so shifting it by three keeps all five bits in bits 7 to 3.
            m_byEfuseArr[index + 19] = (byte)((dkiVal << 3) + ((dkpVal >> 2) & 0x07));

            // fWKp and fWKi are encoded with exactly the same five-bit rules as fDqKp and fDqKi
            // above.
            float kpw = m_sMotorParamCfg.m_sRunCfg.fWKp;
            UInt32 wKp_Q12 = GetQFamatVal(kpw, 12);

            byte wkpVal = 0;
            if (wKp_Q12 <= 64)
            {
                wkpVal = 0;
            }
            else if (wKp_Q12 < 1024)
            {
                wkpVal = (byte)((wKp_Q12 >> 6) & 0xF);
            }
            else if (wKp_Q12 == 1024)
            {
                wkpVal = 16;
            }
            else if (wKp_Q12 < 16384)
            {
                wkpVal = (byte)(16 + ((wKp_Q12 >> 10) & 0xF));
            }
            else
            {
                wkpVal = 0x1F;
            }

            float ki_w = m_sMotorParamCfg.m_sRunCfg.fWKi;
            UInt32 wKi_q15 = GetQFamatVal(ki_w, 15);

            byte wkiVal = 0;
            if (wKi_q15 <= 0x1)
            {
                wkiVal = 0;
            }
            else if (wKi_q15 < 16)
            {
                wkiVal = (byte)((wKi_q15 >> 1) & 0x07);
            }
            else if (wKi_q15 < 128)
            {
                wkiVal = (byte)(8 + ((wKi_q15 >> 4) & 0x7));
            }
            else if (wKi_q15 < 1024)
            {
                wkiVal = (byte)(16 + ((wKi_q15 >> 7) & 0x7));
            }
            else if (wKi_q15 < 8192)
            {
                wkiVal = (byte)(24 + ((wKi_q15 >> 10) & 0x7));
            }
            else
            {
                wkiVal = 0x1F;
            }
            // wkiVal << 5 keeps only its low three bits in this byte. The top two bits are stored
            // in bits 1 and 0 of index + 21.
            m_byEfuseArr[index + 20] = (byte)((wkiVal << 5) + (wkpVal & 0x1F));

            byte smo_zd = m_sMotorParamCfg.m_sRunCfg.byTBlock;
            byte zcgl = m_sMotorParamCfg.m_sRunCfg.byGliBlkEn;
            byte zcldsd = m_sMotorParamCfg.m_sRunCfg.byLowSpdEn;
            byte pwm_fltEn = m_sMotorParamCfg.m_sRunCfg.byPwmFltEn;
            byte itripSrc = m_sMotorParamCfg.m_sRunCfg.byItripSrc;

            m_byEfuseArr[index + 21] = (byte)((itripSrc << 7) + (pwm_fltEn << 6) + (zcldsd << 5) + (zcgl << 4) + ((smo_zd & 0x3) << 2) + ((wkiVal >> 3) & 0x03));

            // The speed limit is stored as a fraction of speedbase times 256. It is first clamped
            // below speedbase, so the ratio stays under 1 and the product fits a byte. With
            // speedbase 8571.43, a limit of 4000 gives 119, and any limit of 8571 or more is cut
            // to 8570 and gives 255.
            UInt32 maxSpdVol = m_sMotorParamCfg.m_sExtendCfg.wLimitSpeed;
            if (maxSpdVol >= (UInt32)speedbase)
                maxSpdVol = (UInt32)(speedbase - 1);
            byte limitSpdRate = (byte)(256 * (maxSpdVol / speedbase));
            m_byEfuseArr[index + 22] = limitSpdRate;

            float fato_bw = m_sMotorParamCfg.m_sFocParamCfg.fAtoBw;
            // fAtoBw is scaled by a fixed factor over freqbase and truncated, then given an
            // eight-bit floating code. The top two bits pick a shift of 0, 3, 6 or 9, and the low
            // six bits hold the slice. 1000 gives 128 + 15 = 143, zero gives 1, and 32768 or more
            // gives 255.
            UInt32 ato_bw_q = (UInt32)(43751.073828125 * fato_bw / freqbase);
            byte ato_bw = 0;
            if (ato_bw_q < 1)
            {
                ato_bw = 1;
            }
            else if (ato_bw_q < 64)
            {
                ato_bw = (byte)(ato_bw_q & 0x3F);
            }
            else if (ato_bw_q < 512)
            {
                ato_bw = (byte)(64 + ((ato_bw_q >> 3) & 0x3F));
            }
            else if (ato_bw_q < 4096)
            {
                ato_bw = (byte)(128 + ((ato_bw_q >> 6) & 0x3F));
            }
            else if (ato_bw_q < 32768)
            {
                ato_bw = (byte)(192 + ((ato_bw_q >> 9) & 0x3F));
            }
            else
            {
                ato_bw = 0xff;
            }

            // This coefficient is cst_2PI times the bandwidth squared times tsamp over freqbase.
            // It is converted with argument 15 and then given the same eight-bit code as ato_bw.
            float c_filter_coef = (float)(cst_2PI * fato_bw * fato_bw * tsamp / freqbase);
            UInt32 c_filter_coef_q = GetQFamatVal(c_filter_coef, 15);

            byte filterCoef = 0;
            if (c_filter_coef_q < 1)
            {
                filterCoef = 1;
            }
            else if (c_filter_coef_q < 64)
            {
                filterCoef = (byte)(c_filter_coef_q & 0x3F);
            }
            else if (c_filter_coef_q < 512)
            {
                filterCoef = (byte)(64 + ((c_filter_coef_q >> 3) & 0x3F));
            }
            else if (c_filter_coef_q < 4096)
            {
                filterCoef = (byte)(128 + ((c_filter_coef_q >> 6) & 0x3F));
            }
            else if (c_filter_coef_q < 32768)
            {
                filterCoef = (byte)(192 + ((c_filter_coef_q >> 9) & 0x3F));
            }
            else
            {
                filterCoef = 0xFF;
            }

            m_byEfuseArr[index + 23] = ato_bw;
            m_byEfuseArr[index + 24] = filterCoef;

            UInt16 ebw = m_sMotorParamCfg.m_sFocParamCfg.wEbw;
            // Both ebw values are built from wEbw, the inductance, the resistance and the ratio
            // Vlimit_itrip / fIref. Each is converted with argument 11 and given the same
            // eight-bit floating code. They are stored only when byHallSvMd is not 1 and byMfpEn
            // is 0.
            float fWeb = (float)((10.68141450881958 * ebw * Idv1_2_q - rs) * Vlimit_itrip / fIref);
            UInt32 Gweb = GetQFamatVal(fWeb, 11);
            float fWebv1_2_q = (float)(cst_2PI * ebw * cst_2PI * ebw * Idv1_2_q * tsamp * Vlimit_itrip / fIref);
            UInt32 Gwebv1_2_q = GetQFamatVal(fWebv1_2_q, 11);
            byte ebwVal = 0;
            byte ebwV1_2 = 0;
            if (Gweb < 1)
            {
                ebwVal = 1;
            }
            else if (Gweb < 64)
            {
                ebwVal = (byte)(Gweb & 0x3F);
            }
            else if (Gweb < 512)
            {
                ebwVal = (byte)(64 + ((Gweb >> 3) & 0x3F));
            }
            else if (Gweb < 4096)
            {
                ebwVal = (byte)(128 + ((Gweb >> 6) & 0x3F));
            }
            else if (Gweb < 32768)
            {
                ebwVal = (byte)(192 + ((Gweb >> 9) & 0x3F));
            }
            else
            {
                ebwVal = 0xFF;
            }

            if (Gwebv1_2_q < 1)
            {
                ebwV1_2 = 1;
            }
            else if (Gwebv1_2_q < 64)
            {
                ebwV1_2 = (byte)(Gwebv1_2_q & 0x3F);
            }
            else if (Gwebv1_2_q < 512)
            {
                ebwV1_2 = (byte)(64 + ((Gwebv1_2_q >> 3) & 0x3F));
            }
            else if (Gwebv1_2_q < 4096)
            {
                ebwV1_2 = (byte)(128 + ((Gwebv1_2_q >> 6) & 0x3F));
            }
            else if (Gwebv1_2_q < 32768)
            {
                ebwV1_2 = (byte)(192 + ((Gwebv1_2_q >> 9) & 0x3F));
            }
            else
            {
                ebwV1_2 = 0xFF;
            }
            byte hallLA625 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA625;
            byte hallLA750 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA750;
            byte hallLA875 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA875;
            byte hallLA999 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA999;

            // When byHallSvMd is 1, four more Hall lead-angle entries go here. Otherwise byMfpEn 0
            // stores the two ebw codes, and byMfpEn 1 stores the low byte of FF, HH bits 2 and 1,
            // and the low six bits of GG.
            if (motorprortect == 1)
            {
                m_byEfuseArr[index + 25] = (byte)(((hallLA750 & 0xF) << 4) + (hallLA625 & 0xF));
                m_byEfuseArr[index + 26] = (byte)(((hallLA999 & 0xF) << 4) + (hallLA875 & 0xF));
            }
            else
            {
                if (ldqmode == 0)
                {
                    m_byEfuseArr[index + 25] = ebwVal;
                    m_byEfuseArr[index + 26] = ebwV1_2;
                }
                else
                {
                    m_byEfuseArr[index + 25] = (byte)(FF & 0xFF);
                    m_byEfuseArr[index + 26] = (byte)(((HH >> 1 & 3) << 6) + (GG & 0x3F));
                }
            }
            #region target spd curve point

            byte targetspdcurveTypeOn = m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON;
            byte targetspdcurveTypeCut = m_sMotorParamCfg.m_sTargetSpdCurve.byX_Max;
            byte targetspdcurveTypeFlat = m_sMotorParamCfg.m_sTargetSpdCurve.byXON0;
            UInt16 wMinSpeed = m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed;
            UInt32 wMaxSpeed = m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed;
            float fMinCurrent = m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent;
            UInt32 Imin_q = GetIValue(fMinCurrent);
            float fMaxCurrent = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent;
            UInt32 Imax_q = GetIValue(fMaxCurrent);
            float fMinPower = 0;
            float fMaxPower = 0;
            float pmax_current_div = 0;
            // Only startupmode 3 computes the power scale. For every other mode, fMinPower,
            // fMaxPower and pmax_current_div stay 0.
            if (startupmode == 3)
            {
                fMinPower = m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower;
                fMaxPower = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower;
                float fMaxIrel = (float)(adcref * fRvalue);
                float pmax_current = Vlimit_itrip * 2 * fMaxIrel;
                // pmax_current is twice Vlimit_itrip times adcref * fRV. Its ratio to fMaxPower is
                // truncated to ushort and turned into a divisor by GetPowerExponent, and the
                // divided value is the scale for the power end points below.
                ushort Pmax_q = (ushort)(pmax_current / fMaxPower);
                ushort ispcexpp_q = GetPowerExponent(Pmax_q);
                pmax_current_div = pmax_current / ispcexpp_q;
            }

            byte uvlo_prot_lv = m_sMotorParamCfg.m_sTargetSpdCurve.byPwmX98En;
            byte mantainY01 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_ON;
            byte targetspdcurveyCut = m_sMotorParamCfg.m_sTargetSpdCurve.byY_25;
            byte targetspdcurveyflat = m_sMotorParamCfg.m_sTargetSpdCurve.byY_50;
            byte targetspdcurveyon = m_sMotorParamCfg.m_sTargetSpdCurve.byY_75;

            // The byte cast keeps bits 4 to 0 of byX_ON in bits 7 to 3. Its bits 6 and 5 go into
            // index + 28 only when fgCtrl is not 3.
            m_byEfuseArr[index + 27] = (byte)((targetspdcurveTypeOn << 3) + (uvlo_prot_lv << 2) + (trAlignEn << 1) + rev_stop_type);
            #region Filling HighSpeedMax Speed MinSpeed

            // The curve end points are a 12-bit maximum and an 11-bit minimum, with a scale that
            // depends on startupmode. Any mode other than 0 to 3 leaves both at 0.
            UInt16 wPwmMaxVal = 0;
            UInt16 wPwmMinVal = 0;
            if (startupmode == 0)
            {
                float fMaxSpeedVol = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol;
                float fMinSpeedVol = m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol;
                if (fMaxSpeedVol > 0)
                {
                    // In mode 0 the settings are percentages with a step of 100 / 4096, so 50
                    // percent gives 50 * 40.96 - 1 = 2047. The minimum divides by (100 / 2048) /
                    // 2, the same step, so 20 percent gives 818. Non-positive settings give 0, and
                    // the results are clamped to 4095 and 2047.
                    wPwmMaxVal = (UInt16)(fMaxSpeedVol / (100.0 / 4096.0) - 1);
                    if (wPwmMaxVal > 4095)
                        wPwmMaxVal = 4095;
                }
                else
                    wPwmMaxVal = 0;
                if (fMinSpeedVol > 0)
                {
                    wPwmMinVal = (UInt16)(fMinSpeedVol / ((100.0 / 2048) / 2) - 1);
                    if (wPwmMinVal > 2047)
                        wPwmMinVal = 2047;
                }
                else
                    wPwmMinVal = 0;
            }
            else if ((startupmode == 2) || (startupmode == 3))
            {
                if (startupmode == 2)
                {
                    // Mode 2 scales the target speeds against speedbase. With speedbase 8571.43, a
                    // maximum of 3000 gives 4095 * 0.35 = 1433.
                    wPwmMaxVal = (UInt16)(4095 * (wMaxSpeed / speedbase));
                    if (wPwmMaxVal > 4095)
                        wPwmMaxVal = 4095;
                    wPwmMinVal = (UInt16)(4095 * (wMinSpeed / speedbase));
                    if (wPwmMinVal > 2047)
                        wPwmMinVal = 2047;
                }
                else
                {
                    // Mode 3 scales the power limits against pmax_current_div in the same way.
                    wPwmMaxVal = (UInt16)(4095 * (fMaxPower / pmax_current_div));
                    if (wPwmMaxVal > 4095)
                        wPwmMaxVal = 4095;
                    wPwmMinVal = (UInt16)(4095 * (fMinPower / pmax_current_div));
                    if (wPwmMinVal > 2047)
                        wPwmMinVal = 2047;
                }
            }
            else if (startupmode == 1)
            {
                // Mode 1 compares the GetIValue current codes with 16384, so a code of 8192 gives
                // 4095 * 0.5 = 2047.
                wPwmMaxVal = (UInt16)(4095 * (Imax_q / 16384.0));
                if (wPwmMaxVal > 4095)
                    wPwmMaxVal = 4095;
                wPwmMinVal = (UInt16)(4095 * (Imin_q / 16384.0));
                if (wPwmMinVal > 2047)
                    wPwmMinVal = 2047;
            }
            byte startClk = 0;

            // When fgCtrl is 3, this byte holds only the start clock in bits 7 and 6. Otherwise it
            // holds bits 5 to 0 of byX_Max in bits 7 to 2, plus bits 6 and 5 of byX_ON.
            if (fgCtrl == 3)
            {
                startClk = m_sMotorParamCfg.m_sOhterCfg.byStartClk;
                m_byEfuseArr[index + 28] = (byte)((startClk & 0x3) << 6);
            }
            else
            {
                m_byEfuseArr[index + 28] = (byte)((targetspdcurveTypeCut << 2) + ((targetspdcurveTypeOn >> 5) & 0x03));
            }

            // The 11-bit minimum is split: its bits 6 to 0 fill bits 7 to 1 here, above bit 6 of
            // byX_Max, and its bits 10 to 7 go into the low nibble of index + 30. The 12-bit
            // maximum puts bits 3 to 0 in the high nibble of index + 30 and bits 11 to 4 in index
            // + 31.
            m_byEfuseArr[index + 29] = (byte)((wPwmMinVal << 1) + (byte)((targetspdcurveTypeCut >> 6) & 1));
            m_byEfuseArr[index + 30] = (byte)((wPwmMaxVal << 4) + (byte)((wPwmMinVal >> 7) & 0xF));
            m_byEfuseArr[index + 31] = (byte)((wPwmMaxVal >> 4) & 0xFF);
            #endregion
            #endregion

            #region WD stalldis OVP

            byte mcoffsel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byMcOffSel;
            // lcpda from m_paramClass is scattered over several bytes: bit 0 here, bit 1 in index
            // + 40, bits 2, 3 and 4 in index + 48, and bit 5 in index + 49.
            byte lcpda = m_paramClass.LcpDa;
            byte ovpthr = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOvpThr;

            m_byEfuseArr[index + 32] = (byte)(((mcoffsel & 0x3) << 6) + ((lcpda & 0x1) << 5) + (ovpthr & 0x1F));

            #endregion

            #region idletime DTSEL PowerSEL
            // Only the low two bits of byIdleTime and three bits of the GetDtSelByValue code are
            // kept. The power selection takes the low three bits.
            UInt16 idletime = m_sMotorParamCfg.m_sOtherParamS5Cfg.byIdleTime;
            byte dtsel_q = GetDtSelByValue(m_sMotorParamCfg.m_sFocParamCfg.fDTSEL);
            // m_byPowerSel is copied into byPwrAmpSel and read back, so the configuration holds
            // the value that gets packed.
            byte powersel = m_byPowerSel;
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byPwrAmpSel = powersel;
            powersel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byPwrAmpSel;


            m_byEfuseArr[index + 33] = (byte)(((idletime & 0x3) << 6) + ((dtsel_q & 0x7) << 3) + (powersel & 0x7));
            #endregion

            #region itrip ocp
            byte ITripEn = m_sMotorParamCfg.m_sOtherParamS5Cfg.byITripEn;
            byte ocp_thr = m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitITrip;
            // Bit 6 repeats byMfpEn, so the packed image records which coefficient layout index +
            // 25, 26 and 36 use.
            m_byEfuseArr[index + 34] = (byte)((ITripEn << 7) + ((ldqmode & 0x1) << 6) + (ocp_thr & 0x3F));
            #endregion

            #region low level speed protect
            byte isdFltSel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byIsdFltSel;
            byte I_trip_Re = m_sMotorParamCfg.m_sOtherParamS5Cfg.byITripRe;
            byte RSD_HOLD_CNT = m_sMotorParamCfg.m_sWindHandleCfg.byRSD230;

            // dtsel here is byTSMIN read at the start, not the fDTSEL code used for index + 33. It
            // is shifted into the high nibble without a mask.
            m_byEfuseArr[index + 35] = (byte)((dtsel << 4) + ((isdFltSel & 0x3) << 2) + ((I_trip_Re & 0x1) << 1) + (RSD_HOLD_CNT & 0x1));
            #endregion

            #region uvpthr
            byte cknmodit = m_sMotorParamCfg.m_sFocParamCfg.byKSILDE;
            byte uvpthr = m_sMotorParamCfg.m_sOtherParamS5Cfg.byUvpThr;

            // With byMfpEn at 0 the top three bits carry byKSILDE; otherwise they carry HH bits 5
            // to 3. Both layouts keep uvpthr in the low five bits.
            switch (ldqmode)
            {

                case 0:
                    m_byEfuseArr[index + 36] = (byte)((cknmodit << 5) + (uvpthr & 0x1F));
                    break;
                default:
                    m_byEfuseArr[index + 36] = (byte)((((HH >> 3) & 7) << 5) + (uvpthr & 0x1F));
                    break;
            }

            #endregion

            #region pwrflt_set
            byte pwrFltSel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byPwrFltSel;

            // When hallMode is 0, the alignment mode picks the extra fields. Modes 2 and 3 store
            // one RPD10 bit and one RPD11 bit, mode 4 stores two RPD21 bits, and any other mode
            // stores the low align_time bits. The next byte holds byRPD123_2 for modes 2 to 4, and
            // otherwise the align duty and the upper align_time bits.
            if ((hallMode & 7) == 0)
            {
                switch (rpd_mode)
                {
                    case 2:
                    case 3:
                        rpd10 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD10;
                        rpd11 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD11;
                        m_byEfuseArr[index + 37] = (byte)(((rpd10 & 1) << 7) + ((rpd11 & 1) << 6) + ((rpd_mode & 7) << 3) + (hallMode & 7));
                        break;
                    case 4:
                        rpd21 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD21;
                        m_byEfuseArr[index + 37] = (byte)(((rpd21 & 3) << 6) + ((rpd_mode & 7) << 3) + (hallMode & 7));
                        break;
                    default:
                        m_byEfuseArr[index + 37] = (byte)(((align_time & 3) << 6) + ((rpd_mode & 7) << 3) + (hallMode & 7));
                        break;
                }

                switch (rpd_mode)
                {
                    case 2:
                    case 3:
                    case 4:
                        UInt16 rpd123_part2 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD123_2;
                        rpd123_part2 &= 0x3F;
                        m_byEfuseArr[index + 38] = (byte)((pwrFltSel << 6) + (rpd123_part2));

                        break;
                    default:
                        m_byEfuseArr[index + 38] = (byte)((pwrFltSel << 6) + ((align_duty & 0xf) << 2) + ((align_time >> 2) & 0x3));
                        break;
                }
            }
            else
            {
                // When hallMode is not 0, index + 37 and 38 carry the Hall option fields from
                // m_sHallParamCfg. hallMode stays in the low three bits of index + 37, and
                // pwrFltSel stays in bits 7 and 6 of index + 38, in both layouts.
                byte hallcommd = m_sMotorParamCfg.m_sHallParamCfg.byHallComMd;
                byte hallrev2en = m_sMotorParamCfg.m_sHallParamCfg.byHall2RevEn;
                byte hallrev1en = m_sMotorParamCfg.m_sHallParamCfg.byHall1RevEn;
                byte hallrev0en = m_sMotorParamCfg.m_sHallParamCfg.byHall0RevEn;
                m_byEfuseArr[index + 37] = (byte)(((hallcommd & 3) << 6) + ((hallrev2en & 1) << 5) + ((hallrev1en & 1) << 4) + ((hallrev0en & 1) << 3) + (hallMode & 7));
                byte hallstaop = m_sMotorParamCfg.m_sHallParamCfg.byHallStaOp;
                byte hallswimd = m_sMotorParamCfg.m_sHallParamCfg.byHallSwiMd;
                byte hallcalmd = m_sMotorParamCfg.m_sHallParamCfg.byHallCalMd;
                byte hallsvmd = m_sMotorParamCfg.m_sHallParamCfg.byHallSvMd;
                m_byEfuseArr[index + 38] = (byte)((pwrFltSel << 6) + ((hallstaop & 1) << 5) + ((hallswimd & 7) << 2) + ((hallcalmd & 1) << 1) + (hallsvmd & 1));
            }
            #endregion

            #region OTHER
            float v_kp = m_sMotorParamCfg.m_eSpecialRegCfg.byFocLdVoltKp;
            float q_kp = m_sMotorParamCfg.m_eSpecialRegCfg.byFocLqVoltKp;
            float v_kp_sense = m_sMotorParamCfg.m_eSpecialRegCfg.byFocFluxVoltKp;
            // qRatio and dRatio scale the inductance and the two voltage gains by speedbase
            // (through cst_2PI and 60) and by the current-base ratio, in units of 1/256.
            // decoupleRatio then scales qRatio by the back-EMF term. Each UInt16 cast truncates.
            UInt16 qRatio = (UInt16)(Idv1_2_q * q_kp * (speedbase * cst_2PI * Vlimit_itrip / (60.0 * fIref)) * 256.0);
            float tmpVal = Idv1_2_q;
            UInt16 dRatio = (UInt16)(tmpVal * v_kp * (speedbase * cst_2PI * Vlimit_itrip / (60.0 * fIref)) * 256.0);
            UInt16 decoupleRatio = (UInt16)(qRatio * (fFanDianDongShi * speedbase * cst_2PI / (60000.0 * fIref)));
            byte dratio_L = 0;
            byte dratio_H = 0;
            byte harzhi = 0;
            // The ratios use a five-bit code: values up to 240 give value >> 4 (0 to 15), values
            // up to 3840 give 16 plus value >> 8, and larger values saturate at 31. A dRatio of
            // 1000 gives 16 + 3 = 19.
            if (dRatio <= 240)
            {
                dratio_L = (byte)((dRatio >> 4) & 0xF);
            }
            else if (dRatio <= 3840)
            {
                dratio_L = (byte)((((dRatio >> 8) & 0xF) + 16));
            }
            else
            {
                dratio_L = 31;
            }

            if (qRatio <= 240)
            {
                dratio_H = (byte)((qRatio >> 4) & 0xF);
            }
            else if (qRatio <= 3840)
            {
                dratio_H = (byte)((((qRatio >> 8) & 0xF) + 16));
            }
            else
            {
                dratio_H = 31;
            }
            harzhi = (byte)(decoupleRatio >> 7);
            // When byHallSvMd is 1, index + 39 and 40 take Hall alignment settings, with HaTi
            // split across both bytes. Otherwise dratio_H is split the same way: its low three
            // bits sit above dratio_L in index + 39, its bits 4 and 3 go in index + 40, and
            // decoupleRatio >> 7 fills bits 6 to 2.
            if (motorprortect == 1)
            {
                byte HaDu = m_sMotorParamCfg.m_sHallParamCfg.byHaDu;
                byte HaTi = m_sMotorParamCfg.m_sHallParamCfg.byHaTi;
                byte halvspd = m_sMotorParamCfg.m_sHallParamCfg.byHallAlignSpeed;
                m_byEfuseArr[index + 39] = (byte)(((HaTi & 7) << 5) + (HaDu & 0x1F));
                m_byEfuseArr[index + 40] = (byte)((((lcpda >> 1) & 1) << 7) + ((halvspd & 0x1F) << 2) + ((HaTi >> 3) & 3));
            }
            else
            {
                byte dra = dratio_H;
                byte dri = dratio_L;
                m_byEfuseArr[index + 39] = (byte)(((dra & 7) << 5) + (dri & 0x1F));
                byte har = harzhi;
                m_byEfuseArr[index + 40] = (byte)((((lcpda >> 1) & 1) << 7) + ((har & 0x1F) << 2) + ((dra >> 3) & 3));
            }
            // Only the low byte of each speed block value is stored.
            m_byEfuseArr[index + 41] = (byte)m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0;

            m_byEfuseArr[index + 42] = (byte)m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1;

            m_byEfuseArr[index + 43] = (byte)m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2;

            byte spd3_blk_sel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byTheCompSel;
            byte spd_blk_wid = (byte)m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid;

            m_byEfuseArr[index + 44] = (byte)(((spd3_blk_sel & 0xF) << 4) + (spd_blk_wid & 0xF));

            byte cmp0_fsm_mode_sel = (byte)(m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0ModSel & 0x3);
            // byCmp0ModSel holds two two-bit fields: bits 1 and 0 give the first and bits 3 and 2
            // the second, so 0x9 gives 1 and 2.
            byte cmp0_rsd_mode_sel = (byte)((m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0ModSel & 0xC) >> 2);
            byte cmp0_hys_sel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0Hys;
            byte cmp0_ckn = m_sMotorParamCfg.m_eSpecialRegCfg.byCmp0CkSel;
            m_byEfuseArr[index + 45] = (byte)(((cmp0_fsm_mode_sel & 3) << 6) + ((cmp0_rsd_mode_sel & 3) << 4) + ((cmp0_hys_sel & 3) << 2) + (cmp0_ckn & 3));

            byte shldsd_mode_sel = m_paramClass.LowSpdSel;
            m_byEfuseArr[index + 46] = (byte)((shldsd_mode_sel << 6) + (m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDa & 0x3F));

            byte amp_single = m_sMotorParamCfg.m_sOtherParamS5Cfg.byAmpSingle;
            byte amp_fs = m_sMotorParamCfg.m_sOtherParamS5Cfg.byAmpFs;
            byte ocpmod = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpMod;

            m_byEfuseArr[index + 47] = (byte)(((amp_single & 1) << 7) + ((amp_fs & 1) << 6) + ((ovpdis & 1) << 5) + ((ocpdis & 1) << 4) + ((ocpsel & 3) << 2) + (ocpmod & 3));

            byte cknmod = m_sMotorParamCfg.m_sOtherParamS5Cfg.byEtcEn;
            byte ouvpthr = m_sMotorParamCfg.m_sHallLAMfpCfg.byOuvpThr;
            byte lttsel = m_sMotorParamCfg.m_eSpecialRegCfg.byStallTstEn;
            byte dirrev = m_sMotorParamCfg.m_sOtherParamS5Cfg.byDirInv;
            byte dirEn0 = m_sMotorParamCfg.m_sOtherParamS5Cfg.byDirEn0;
            m_byEfuseArr[index + 48] = (byte)((cknmod << 7) + ((ouvpthr & 1) << 6) + (((lcpda >> 4) & 1) << 5) + (((lcpda >> 3) & 1) << 4) + ((lttsel & 1) << 3) + ((dirrev & 1) << 2) + (((lcpda >> 2) & 1) << 1) + (dirEn0 & 1));

            byte ymZpd = m_sMotorParamCfg.m_sOtherParamS5Cfg.byUdcUqEn;
            byte limtsel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitSel;
            byte otpHys = m_sMotorParamCfg.m_sProtectCfg.byOtpAdj;
            byte ltpHys = m_sMotorParamCfg.m_sProtectCfg.byLtpAdj;
            m_byEfuseArr[index + 49] = (byte)((((lcpda >> 5) & 1) << 7) + ((ymZpd & 1) << 6) + ((limtsel & 3) << 4) + ((otpHys & 3) << 2) + (ltpHys & 3));

            byte vspDivSel = m_sMotorParamCfg.m_eSpecialRegCfg.byVspDivSel;
            byte uvloSel = m_paramClass.UvloSel;
            byte ltpHysPd = m_sMotorParamCfg.m_eSpecialRegCfg.byLtpHysPd;
            byte lcp_hys = m_sMotorParamCfg.m_eSpecialRegCfg.byLcpHys;
            byte fgMode = m_paramClass.FgMod;
            byte fgPu = m_paramClass.FgPu;

            m_byEfuseArr[index + 50] = (byte)((vspDivSel << 7) + (uvloSel << 6) + (ltpHysPd << 5) + (lcp_hys << 4) + (fgMode << 3) + (fgPu << 2) + (vref_sel & 3));

            byte ChargeSel = m_paramClass.ChargeSel;
            byte lcpsel = m_paramClass.LcpSel;
            byte ThecompMd = m_paramClass.ThecompMd;
            byte LtpSel = m_paramClass.LtpSel;
            byte otpdis = m_paramClass.OtpDis;

            m_byEfuseArr[index + 51] = (byte)((ChargeSel << 6) + (lcpsel << 4) + (ThecompMd << 3) + (LtpSel << 1) + (otpdis & 1));

            // These two bytes are copied unchanged from the extended settings.
            m_byEfuseArr[index + 52] = m_sMotorParamCfg.m_sExtendCfg.byAddr_BC;
            m_byEfuseArr[index + 53] = m_sMotorParamCfg.m_sExtendCfg.byAddr_BD;

            byte qgTime = 0;
            byte motorRevDir = m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir;
            byte pwmEn = m_sMotorParamCfg.m_sUserStatusInfoCfg.byPwmEn;

            byte manualCtrlEn02 = m_sMotorParamCfg.m_eSpecialRegCfg.byTestMode;

            byte dgb_mode = m_sMotorParamCfg.m_sUserStatusInfoCfg.byDbgMd;
            byte toad_mode = 1;
            byte sta_revdir = m_sMotorParamCfg.m_eSpecialRegCfg.byIsdDirRev; ;

            // qgTime and toad_mode are fixed locals, so bit 2 of this byte is always 0 and bit 0
            // is always 1.
            m_byEfuseArr[index + 54] = (byte)(((dgb_mode & 3) << 6) + ((sta_revdir & 1) << 5) + ((pwmEn & 1) << 4) + ((manualCtrlEn02 & 1) << 3) + ((qgTime & 1) << 2) + ((motorRevDir & 1) << 1) + (toad_mode & 1));

            byte FDS0 = m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS0;
            byte FDS1 = m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS1;
            byte fdgnValue;
            // The two four-bit values share one byte, with byFDS1 in the high nibble.
            fdgnValue = (byte)(((FDS1 & 0x0f) << 4) + (FDS0 & 0x0f));
            m_byEfuseArr[index + 55] = fdgnValue;

            float fSPDctr = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl;
            float fSPDctrTemp = 40.96f;
            // The speed command is multiplied by 40.96, truncated, and shifted left by four inside
            // the UInt16, so only its low 12 bits survive. The result is stored high byte first in
            // index + 56 and 57.
            UInt16 wSpdctr = (UInt16)(fSPDctrTemp * fSPDctr);
            wSpdctr = (UInt16)(wSpdctr << 4);
            m_byEfuseArr[index + 56] = (byte)((wSpdctr >> 8) & 0xff);
            m_byEfuseArr[index + 57] = (byte)((wSpdctr) & 0xff);


            byte dio_monit_ct = m_sMotorParamCfg.m_eSpecialRegCfg.byDigMoniCt;
            // dio_monit_ct is shifted without a mask, so only its two low bits fit above the six
            // digtst bits.
            m_byEfuseArr[index + 58] = (byte)((dio_monit_ct << 6) + (digtst & 0x3f));
            #endregion
            // The return value is constant. An out-of-range setting shows up only as a different
            // packed code, never as false.
            return true;
        }
        #endregion
    }
}
