/*
 * Fills the main window's hall tab, register tab and remaining FOC and protection controls from
 * its motor parameter set, with two helpers that turn hall codes into shown text.
 * HandleParamDisplay fetches the window and its m_sMotorParamCfg on every call, then writes field
 * after field into radio buttons, combo boxes, sliders and text boxes; the method itself writes
 * nothing back into the config. Flags pick one of two buttons by zero versus nonzero, four-way
 * selectors and register combos mask their codes, and the hall lock text goes through the clamp in
 * GetHallLockSelByIdx. Setting a control can fire its change handler, so the order of the writes
 * matters where a handler touches other controls.
 */
using System;

namespace FT8101Debugger
{
    /// <summary>
    /// Display part for the settings MainWindow.HandleParamDisplay leaves alone: the hall tab, the
    /// register tab and the remaining FOC and protection options. The window is looked up only when
    /// HandleParamDisplay runs, so the object can be created in a field initializer.
    /// </summary>
    public class C_DlgItemSetting45
    {
        /// <summary>
        /// Holds no state; every value comes from the window at call time, so one instance can be
        /// reused for any number of refreshes.
        /// </summary>
        public C_DlgItemSetting45()
        {
        }

        /// <summary>
        /// The hall lock slider holds the selection index itself; it is rounded and kept to the
        /// 3-bit code that CalculateParam packs, so 7.4 gives 7 and 9 gives 7.
        /// </summary>
        public int GetHallLockSelByIdx(float fHallLockSel)
        {
            // Math.Round with no mode rounds halves to the even neighbour, so 2.5 gives 2, 3.5
            // gives 4 and 7.5 gives 8, which the clamp below then turns into 7.
            int idx = (int)Math.Round(fHallLockSel);
            // Negative inputs end at 0: -0.6 rounds to -1 and is raised to 0.
            if (idx < 0)
                idx = 0;
            else if (idx > 7)
                idx = 7;
            return idx;
        }

        /// <summary>
        /// Text of a hall switch-angle compensation mode. Only the low 3 bits are packed, so 9
        /// reads as mode 1.
        /// </summary>
        public string GetHallSwiStrByIdx(byte byHallSwiMd)
        {
            // The mask yields an int from 0 to 7, so the text is always "Mode " followed by a
            // single digit; 7 gives "Mode 7" and 8 gives "Mode 0".
            return "Mode " + (byHallSwiMd & 7).ToString();
        }

        /// <summary>
        /// Copies the current config into the controls, one way, in the order hall, FOC and
        /// start-up, protection, register. It must run on the UI thread, since it reads
        /// Application.Current.MainWindow and sets WPF control properties.
        /// </summary>
        public void HandleParamDisplay()
        {
            // The cast assumes the application's main window is a MainWindow; any other window
            // type makes it throw.
            MainWindow mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            ParamStructureDef cfg = mainWindow.m_sMotorParamCfg;

            //hall
            byte byHallMd = cfg.m_sHallParamCfg.byHallMd;

            // Three-way choice: 0 and 1 have their own buttons, and every other value, such as 2
            // or 255, checks radioBtn_HallComMd3.
            if (cfg.m_sHallParamCfg.byHallComMd == 0)
                mainWindow.radioBtn_HallComMd0.IsChecked = true;
            else if (cfg.m_sHallParamCfg.byHallComMd == 1)
                mainWindow.radioBtn_HallComMd1.IsChecked = true;
            else
                mainWindow.radioBtn_HallComMd3.IsChecked = true;

            // Each flag pair below checks the first button for 0 and the second for any nonzero
            // value; nothing is set to false here, so clearing the other button of a pair is left
            // to WPF radio-button grouping.
            if (cfg.m_sHallParamCfg.byHall0RevEn == 0) mainWindow.radioBtn_Hall0RevDis.IsChecked = true;
            else mainWindow.radioBtn_Hall0RevEn.IsChecked = true;
            if (cfg.m_sHallParamCfg.byHall1RevEn == 0) mainWindow.radioBtn_Hall1RevDis.IsChecked = true;
            else mainWindow.radioBtn_Hall1RevEn.IsChecked = true;
            if (cfg.m_sHallParamCfg.byHall2RevEn == 0) mainWindow.radioBtn_Hall2RevDis.IsChecked = true;
            else mainWindow.radioBtn_Hall2RevEn.IsChecked = true;

            // The stored byte is used as the item index unmasked, unlike the register combos at
            // the end.
            mainWindow.comboBox_HallFgMd.SelectedIndex = cfg.m_sHallParamCfg.byHallFgMd;

            if (cfg.m_sHallParamCfg.byHallForMd == 0) mainWindow.radioBtn_HallForMdDis.IsChecked = true;
            else mainWindow.radioBtn_HallForMDEn.IsChecked = true;
            if (cfg.m_sHallParamCfg.byHallStaMd == 0) mainWindow.radioBtn_HallStaMdDis.IsChecked = true;
            else mainWindow.radioBtn_HallStaMdEn.IsChecked = true;
            if (cfg.m_sHallParamCfg.byHallCorMd == 0) mainWindow.radioBtn_HallCorMdDis.IsChecked = true;
            else mainWindow.radioBtn_HallCorMdEn.IsChecked = true;
            if (cfg.m_sHallParamCfg.byHallPllEn == 0) mainWindow.radioBtn_HallPllDis.IsChecked = true;
            else mainWindow.radioBtn_HallPllEn.IsChecked = true;
            if (cfg.m_sHallParamCfg.byHallLockSwi == 0) mainWindow.radioBtn_HallLockSwiDis.IsChecked = true;
            else mainWindow.radioBtn_HallLockSwiEn.IsChecked = true;
            if (cfg.m_sHallParamCfg.byHallStaOp == 0) mainWindow.radioBtn_HallStaOpDis.IsChecked = true;
            else mainWindow.radioBtn_HallStaOpEn.IsChecked = true;
            if (cfg.m_sHallParamCfg.byHallCalMd == 0) mainWindow.radioBtn_HallCalMdDis.IsChecked = true;
            else mainWindow.radioBtn_HallCallMdEn.IsChecked = true;
            if (cfg.m_sHallParamCfg.byHallSvMd == 0) mainWindow.radioBtn_HallSvMdDis.IsChecked = true;
            else mainWindow.radioBtn_HallSvMdEn.IsChecked = true;
            if (cfg.m_sHallParamCfg.byHallLockExt == 0) mainWindow.radioBtn_HallLockExtDis.IsChecked = true;
            else mainWindow.radioBtn_HallLockExtEn.IsChecked = true;
            if (cfg.m_sHallParamCfg.byHallLimSel == 0) mainWindow.radioBtn_HallLimSel0.IsChecked = true;
            else mainWindow.radioBtn_HallLimSel1.IsChecked = true;
            if (cfg.m_sHallParamCfg.byHallRsv1 == 0) mainWindow.radioBtn_HallRsv1_0.IsChecked = true;
            else mainWindow.radioBtn_HallRsv1_1.IsChecked = true;
            // Pull-up flag read from m_sHallLAMfpCfg, not m_sHallParamCfg, although it sits with
            // the hall options.
            if (cfg.m_sHallLAMfpCfg.byHallPu == 0) mainWindow.radioBtn_HallPu0.IsChecked = true;
            else mainWindow.radioBtn_HallPu1.IsChecked = true;

            // Inverse of comboBox_HallMode_SelectionChanged: stored 3 and 5 are the items 2 and 3 in
            // sensorless mode (2), stored 5 and 7 otherwise. Set after the hall options, whose states
            // its handler adjusts.
            if (mainWindow.m_i16SensorMode == 2)
                mainWindow.comboBox_HallMode.SelectedIndex = (byHallMd == 5) ? 3 : ((byHallMd == 3) ? 2 : byHallMd);
            else
                mainWindow.comboBox_HallMode.SelectedIndex = (byHallMd == 7) ? 3 : ((byHallMd == 5) ? 2 : byHallMd);

            // The slider takes the raw float while the text shows the rounded, clamped index: 3.6
            // puts the slider at 3.6 and the text at "4"; 9.2 shows "7".
            mainWindow.slider_HallLockSel.Value = cfg.m_sHallParamCfg.fHallLockSel;
            mainWindow.textBlock_HallLockSel.Text = GetHallLockSelByIdx(cfg.m_sHallParamCfg.fHallLockSel).ToString();
            // Same split for the switch-angle mode: a stored 9 goes to the slider as 9 while the
            // text reads "Mode 1".
            mainWindow.slider_HallSwiMd.Value = cfg.m_sHallParamCfg.byHallSwiMd;
            mainWindow.textBlock_HallSwiMd.Text = GetHallSwiStrByIdx(cfg.m_sHallParamCfg.byHallSwiMd);

            // Each lead-angle byte feeds both its slider and, as decimal text, the matching text
            // block, so slider and label agree after a refresh.
            mainWindow.slider_HallLa0.Value = cfg.m_sHallLAMfpCfg.byHallLA0;
            mainWindow.textBlock_HallLa0.Text = cfg.m_sHallLAMfpCfg.byHallLA0.ToString();
            mainWindow.slider_HallLa125.Value = cfg.m_sHallLAMfpCfg.byHallLA125;
            mainWindow.textBlock_HallLa125.Text = cfg.m_sHallLAMfpCfg.byHallLA125.ToString();
            mainWindow.slider_HallLa250.Value = cfg.m_sHallLAMfpCfg.byHallLA250;
            mainWindow.textBlock_HallLa250.Text = cfg.m_sHallLAMfpCfg.byHallLA250.ToString();
            mainWindow.slider_HallLa375.Value = cfg.m_sHallLAMfpCfg.byHallLA375;
            mainWindow.textBlock_HallLa375.Text = cfg.m_sHallLAMfpCfg.byHallLA375.ToString();
            mainWindow.slider_HallLa500.Value = cfg.m_sHallLAMfpCfg.byHallLA500;
            mainWindow.textBlock_HallLa500.Text = cfg.m_sHallLAMfpCfg.byHallLA500.ToString();
            mainWindow.slider_HallLa625.Value = cfg.m_sHallLAMfpCfg.byHallLA625;
            mainWindow.textBlock_HallLa625.Text = cfg.m_sHallLAMfpCfg.byHallLA625.ToString();
            mainWindow.slider_HallLa750.Value = cfg.m_sHallLAMfpCfg.byHallLA750;
            mainWindow.textBlock_HallLa750.Text = cfg.m_sHallLAMfpCfg.byHallLA750.ToString();
            mainWindow.slider_HallLa875.Value = cfg.m_sHallLAMfpCfg.byHallLA875;
            mainWindow.textBlock_HallLa875.Text = cfg.m_sHallLAMfpCfg.byHallLA875.ToString();
            mainWindow.slider_HallLa999.Value = cfg.m_sHallLAMfpCfg.byHallLA999;
            mainWindow.textBlock_HallLa999.Text = cfg.m_sHallLAMfpCfg.byHallLA999.ToString();

            //FOC and start-up
            if (cfg.m_sHallLAMfpCfg.byMfpEn == 0) mainWindow.radioBtn_MfpDis.IsChecked = true;
            else mainWindow.radioBtn_MfpEn.IsChecked = true;
            // float.ToString uses the current culture, so the decimal separator follows the user's
            // settings, unlike the invariant text FileScriptParser writes to .pfd files.
            mainWindow.textBox_MfpEk3.Text = cfg.m_sHallLAMfpCfg.fMfpEk3.ToString();
            if (cfg.m_sOtherParamS5Cfg.byITripEn == 0) mainWindow.radioBtn_ITripEn0.IsChecked = true;
            else mainWindow.radioBtn_ITripEn1.IsChecked = true;
            // Array order matches the code: element k is the button for value k.
            System.Windows.Controls.RadioButton[] isdFltSel = { mainWindow.radioBtn_IsdFltSel0, mainWindow.radioBtn_IsdFltSel1, mainWindow.radioBtn_IsdFltSel2, mainWindow.radioBtn_IsdFltSel3 };
            // Masking with 3 keeps the index in 0..3, so any byte selects a button without going
            // out of range; 6 selects radioBtn_IsdFltSel2.
            isdFltSel[cfg.m_sOtherParamS5Cfg.byIsdFltSel & 3].IsChecked = true;

            //protection
            mainWindow.com_LimitEn.SelectedIndex = cfg.m_sOtherParamS5Cfg.byLimitEn;
            // Slider and text box get the same byte, the text in decimal.
            mainWindow.slider_LimitITrip.Value = cfg.m_sOtherParamS5Cfg.byLimitITrip;
            mainWindow.textBox_LimitITrip.Text = cfg.m_sOtherParamS5Cfg.byLimitITrip.ToString();
            mainWindow.slider_LimitSel.Value = cfg.m_sOtherParamS5Cfg.byLimitSel;
            mainWindow.textBlock_LimitSel.Text = cfg.m_sOtherParamS5Cfg.byLimitSel.ToString();
            if (cfg.m_sOtherParamS5Cfg.byOcpDis == 0) mainWindow.radioBtn_OcpDis0.IsChecked = true;
            else mainWindow.radioBtn_OcpDis1.IsChecked = true;
            // 0 and 1 have their own buttons; any other value checks radioBtn_OcpMod2.
            if (cfg.m_sOtherParamS5Cfg.byOcpMod == 0) mainWindow.radioBtn_OcpMod0.IsChecked = true;
            else if (cfg.m_sOtherParamS5Cfg.byOcpMod == 1) mainWindow.radioBtn_OcpMod1.IsChecked = true;
            else mainWindow.radioBtn_OcpMod2.IsChecked = true;
            System.Windows.Controls.RadioButton[] ocpSel = { mainWindow.radioBtn_OcpSel0, mainWindow.radioBtn_OcpSel1, mainWindow.radioBtn_OcpSel2, mainWindow.radioBtn_OcpSel3 };
            ocpSel[cfg.m_sOtherParamS5Cfg.byOcpSel & 3].IsChecked = true;
            // Taken from m_sHallLAMfpCfg like the pull-up flags, though it sits among the
            // protection options.
            if (cfg.m_sHallLAMfpCfg.byOuvpThr == 0) mainWindow.radioBtn_OuvpThr0.IsChecked = true;
            else mainWindow.radioBtn_OuvpThr1.IsChecked = true;
            // Only the two sliders are set here; this method writes no threshold text for them.
            mainWindow.slider_OvpThr.Value = cfg.m_sOtherParamS5Cfg.byOvpThr;
            mainWindow.slider_UvpThr.Value = cfg.m_sOtherParamS5Cfg.byUvpThr;
            // The five values below are shown as raw stored numbers in decimal, with no unit
            // conversion.
            mainWindow.textBox_OcpDa.Text = cfg.m_sOtherParamS5Cfg.byOcpDa.ToString();
            mainWindow.textBox_SpdBlk0.Text = cfg.m_sOtherParamS5Cfg.wSpdBlk0.ToString();
            mainWindow.textBox_SpdBlk1.Text = cfg.m_sOtherParamS5Cfg.wSpdBlk1.ToString();
            mainWindow.textBox_SpdBlk2.Text = cfg.m_sOtherParamS5Cfg.wSpdBlk2.ToString();
            mainWindow.textBox_SpdBlkWid.Text = cfg.m_sOtherParamS5Cfg.wSpdBlkWid.ToString();
            mainWindow.slider_TheCompSel.Value = cfg.m_sOtherParamS5Cfg.byTheCompSel;
            mainWindow.textBox_TheCompSel.Text = cfg.m_sOtherParamS5Cfg.byTheCompSel.ToString();
            // Unmasked item index, like the hall FG mode combo.
            mainWindow.comboBox_CmpModeSel.SelectedIndex = cfg.m_sOtherParamS5Cfg.byCmp0ModSel;
            if (cfg.m_sOtherParamS5Cfg.byITripRe == 0) mainWindow.radioBtn_IripRe0.IsChecked = true;
            else mainWindow.radioBtn_IripRe1.IsChecked = true;
            if (cfg.m_sOtherParamS5Cfg.byEtcEn == 0) mainWindow.radioBtn_EtcEn0.IsChecked = true;
            else mainWindow.radioBtn_EtcEn1.IsChecked = true;
            System.Windows.Controls.RadioButton[] carrierSel = { mainWindow.radioBtn_CarrierSel0, mainWindow.radioBtn_CarrierSel1, mainWindow.radioBtn_CarrierSel2, mainWindow.radioBtn_CarrierSel3 };
            // Carrier select reads from m_sHallLAMfpCfg; like the other four-way groups here, its
            // code is masked with 3, so a stored 5 picks radioBtn_CarrierSel1.
            carrierSel[cfg.m_sHallLAMfpCfg.byCarrierSel & 3].IsChecked = true;
            System.Windows.Controls.RadioButton[] mcOffSel = { mainWindow.radioBtn_McOffSel0, mainWindow.radioBtn_McOffSel1, mainWindow.radioBtn_McOffSel2, mainWindow.radioBtn_McOffSel3 };
            mcOffSel[cfg.m_sOtherParamS5Cfg.byMcOffSel & 3].IsChecked = true;
            System.Windows.Controls.RadioButton[] pwrFltSel = { mainWindow.radioBtn_PwrFltSel0, mainWindow.radioBtn_PwrFltSel1, mainWindow.radioBtn_PwrFltSel2, mainWindow.radioBtn_PwrFltSel3 };
            pwrFltSel[cfg.m_sOtherParamS5Cfg.byPwrFltSel & 3].IsChecked = true;
            System.Windows.Controls.RadioButton[] cmp0Hys = { mainWindow.radioBtn_Cmp0Phy0, mainWindow.radioBtn_Cmp0Phy1, mainWindow.radioBtn_Cmp0Phy2, mainWindow.radioBtn_Cmp0Phy3 };
            cmp0Hys[cfg.m_sOtherParamS5Cfg.byCmp0Hys & 3].IsChecked = true;
            if (cfg.m_sOtherParamS5Cfg.byDirInv == 0) mainWindow.radioBtn_DirInv0.IsChecked = true;
            else mainWindow.radioBtn_DirInv1.IsChecked = true;
            if (cfg.m_sOtherParamS5Cfg.byDirEn0 == 0) mainWindow.radioBtn_DirEn00.IsChecked = true;
            else mainWindow.radioBtn_DirEn01.IsChecked = true;
            if (cfg.m_sOtherParamS5Cfg.byUdcUqEn == 0) mainWindow.radioBtn_UdcUqEn0.IsChecked = true;
            else mainWindow.radioBtn_UdcUqEn1.IsChecked = true;
            if (cfg.m_sOtherParamS5Cfg.byUdcBwEn == 0) mainWindow.radioBtn_udcBwDis.IsChecked = true;
            else mainWindow.radioBtn_udcBwEn.IsChecked = true;
            // The slider shows byUdcBw while the text box next to it shows the float fludcDianGan,
            // so the two are filled from different fields.
            mainWindow.slider_udcBW.Value = cfg.m_sOtherParamS5Cfg.byUdcBw;
            mainWindow.textBox_udcBW.Text = cfg.m_sOtherParamS5Cfg.fludcDianGan.ToString();
            if (cfg.m_sHallLAMfpCfg.byRdsPu == 0) mainWindow.radioBtn_RdsPu0.IsChecked = true;
            else mainWindow.radioBtn_RdsPu1.IsChecked = true;

            //register
            mainWindow.comboBox_HallMd.SelectedIndex = byHallMd & 7;
            // As with comboBox_HallMd just above, the register tab shows the raw codes masked to 3
            // bits, without the mode remap: a stored hall mode 5 gives index 5 there but 3 on
            // comboBox_HallMode in sensor mode 2 and 2 otherwise; a switch mode of 9 gives index
            // 1.
            mainWindow.comboBox_HallSwiMd.SelectedIndex = cfg.m_sHallParamCfg.byHallSwiMd & 7;
            // "X02" writes uppercase hex with at least two digits, so 10 shows "0A" and 255 "FF";
            // no prefix is added.
            mainWindow.textBox_A8.Text = cfg.m_sExtendCfg.byAddr_A8.ToString("X02");
            mainWindow.textBox_A9.Text = cfg.m_sExtendCfg.byAddr_A9.ToString("X02");
            mainWindow.textBox_AA.Text = cfg.m_sExtendCfg.byAddr_AA.ToString("X02");
            mainWindow.textBox_AB.Text = cfg.m_sExtendCfg.byAddr_AB.ToString("X02");
            mainWindow.textBox_AC.Text = cfg.m_sExtendCfg.byAddr_AC.ToString("X02");
            mainWindow.textBox_AD.Text = cfg.m_sExtendCfg.byAddr_AD.ToString("X02");
            mainWindow.textBox_AE.Text = cfg.m_sExtendCfg.byAddr_AE.ToString("X02");
            mainWindow.textBox_AF.Text = cfg.m_sExtendCfg.byAddr_AF.ToString("X02");
            mainWindow.textBox_B0.Text = cfg.m_sExtendCfg.byAddr_B0.ToString("X02");
            mainWindow.textBox_B1.Text = cfg.m_sExtendCfg.byAddr_B1.ToString("X02");
            mainWindow.textBox_B2.Text = cfg.m_sExtendCfg.byAddr_B2.ToString("X02");
            mainWindow.textBox_B3.Text = cfg.m_sExtendCfg.byAddr_B3.ToString("X02");
            mainWindow.textBox_B4.Text = cfg.m_sExtendCfg.byAddr_B4.ToString("X02");
            mainWindow.textBox_B5.Text = cfg.m_sExtendCfg.byAddr_B5.ToString("X02");
            mainWindow.textBox_B6.Text = cfg.m_sExtendCfg.byAddr_B6.ToString("X02");
            mainWindow.textBox_B7.Text = cfg.m_sExtendCfg.byAddr_B7.ToString("X02");
            mainWindow.textBox_94.Text = cfg.m_sExtendCfg.byAddr_94.ToString("X02");
            // The one decimal value among the hex bytes of the register tab, a float in
            // current-culture notation.
            mainWindow.textBox_mpf_k3.Text = cfg.m_sExtendCfg.fMpf_K3.ToString();
            mainWindow.textBox_B8.Text = cfg.m_sExtendCfg.byAddr_B8.ToString("X02");
            mainWindow.textBox_B9.Text = cfg.m_sExtendCfg.byAddr_B9.ToString("X02");
            mainWindow.textBox_BA.Text = cfg.m_sExtendCfg.byAddr_BA.ToString("X02");
            mainWindow.textBox_BB.Text = cfg.m_sExtendCfg.byAddr_BB.ToString("X02");
            mainWindow.textBox_BC.Text = cfg.m_sExtendCfg.byAddr_BC.ToString("X02");
            mainWindow.textBox_BD.Text = cfg.m_sExtendCfg.byAddr_BD.ToString("X02");
            mainWindow.textBox_BE.Text = cfg.m_sExtendCfg.byAddr_BE.ToString("X02");
            mainWindow.textBox_BF.Text = cfg.m_sExtendCfg.byAddr_BF.ToString("X02");
            mainWindow.textBox_97.Text = cfg.m_sExtendCfg.byAddr_97.ToString("X02");
            mainWindow.textBox_98.Text = cfg.m_sExtendCfg.byAddr_98.ToString("X02");
            mainWindow.textBox_99.Text = cfg.m_sExtendCfg.byAddr_99.ToString("X02");
            mainWindow.textBox_9A.Text = cfg.m_sExtendCfg.byAddr_9A.ToString("X02");
            mainWindow.textBox_9B.Text = cfg.m_sExtendCfg.byAddr_9B.ToString("X02");
            mainWindow.textBox_A1.Text = cfg.m_sExtendCfg.byAddr_A1.ToString("X02");
            mainWindow.textBox_A2.Text = cfg.m_sExtendCfg.byAddr_A2.ToString("X02");
        }
    }
}
