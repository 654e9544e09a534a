/*
 * Reads the connected chip's ID and I2C address through register pass-through transfers, stops the
 * motor, and turns user-entered motor settings into register codes, fixed-point values or base
 * quantities. Each transfer follows a DLL_GPLB32SetOptType call that sets the transfer options. An
 * S_PreReg carries the register count, addresses and values, and after the call the code reads its
 * results back from adwRegVal. The Read ID handler keeps the background read thread suspended
 * while it talks to the chip and stores what it reads in m_byREfuseArr, where VerifyClientID later
 * compares it with the typed ID. StopMotorFlow checks the motor status, asks the user when needed
 * and calls StopMotor, which clears two registers and polls m_wRunningSpeed. The conversion
 * helpers are plain lookups or arithmetic, except GetPowerExponent, which also sets m_byPowerSel,
 * and CacluCurrenAndSpeedBase, which fills three base fields.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;

namespace FT8101Debugger
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Runs the whole Read ID sequence. It clears register 0, scans for the device, and reads
        /// register 1, which must read 0x01, as the chip ID. It then checks register 134 against
        /// invalid and driver patterns, reads the E_FW_I2CADDR register as the I2C address, shows
        /// both values and finally runs a stop. Any failed check ends the method early with at most
        /// a message box.
        /// </summary>
        private void btn_ReadID_Click(object sender, RoutedEventArgs e)
        {
            int iRtnVal = 0;
            // Only index 0 of the register arrays is used here, with byRegisterNum set to
            // regLenDef (1) before every transfer.
            DllDebuggerAPI.S_PreReg sPreRegTmp = new DllDebuggerAPI.S_PreReg();
            byte byMaxGroupDef = 2;
            byte byClkHzDef = 49;
            bool retDef = false;
            uint uiClearAddrDef = 0;
            uint uiClearDataDef = 0;
            uint uiLockRegAddrDef = 1;
            uint uiLockRegWrValDef = 0;
            uint uiRealAddrDef = 134;
            uint dwRealValDef = 0;
            byte regLenDef = 1;
            byte byClrScanAddrDef = 7;

            bool bIsEnabled = false;
            // The enabled state of the Read ID button serves as the connected-device flag, so
            // nothing is sent while it is disabled.
            bIsEnabled = btn_ReadID.IsEnabled;
            if (bIsEnabled == false)
            {
                MessageBox.Show("please connect device...", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
            }
            else
            {
                // The read thread stays suspended for the rest of the sequence, and each return
                // below calls RestoreReadThread first so that the thread is never left suspended.
                SurspendReadThread();

                sPreRegTmp = new DllDebuggerAPI.S_PreReg();
                // A freshly created S_PreReg has null arrays, so they must be allocated before
                // index 0 is written.
                sPreRegTmp.adwRegAdd = new uint[DllDebuggerAPI.MAX_REG_NUM];
                sPreRegTmp.adwRegVal = new uint[DllDebuggerAPI.MAX_REG_NUM];

                byMaxGroupDef = 2;
                byClkHzDef = 49;
                // The first option setting uses 49 and 2. Every later transfer in this method
                // switches to 19 and 19 first.
                retDef = DllDebuggerAPI.DLL_GPLB32SetOptType(byClkHzDef, byMaxGroupDef);


                sPreRegTmp.byRegisterNum = regLenDef;
                sPreRegTmp.adwRegAdd[0] = uiClearAddrDef;
                sPreRegTmp.adwRegVal[0] = uiClearDataDef;
                // This transfer passes byClrScanAddrDef (7) as its first argument and writes value
                // 0 to register 0. The later transfers pass 0 instead.
                iRtnVal = DllDebuggerAPI.DLL_FT8215CmdPassThrough(byClrScanAddrDef, ref sPreRegTmp);

                iRtnVal = ScanI2CAddrDevID();
                // A nonzero result from ScanI2CAddrDevID is reported as a USB communication
                // failure.
                bIsEnabled = iRtnVal != 0;
                if (bIsEnabled)
                {
                    RestoreReadThread();
                    System.Windows.MessageBox.Show("usb communication fail.");
                    return;
                }
                // When the scan leaves m_byCommunicationStatus at LB_COMM_SUCCESS the handler ends
                // here without reading the ID. Only other status values go on to the register
                // reads.
                if (m_byCommunicationStatus == (byte)LBCOMM_ERR_CODE.LB_COMM_SUCCESS)
                {
                    RestoreReadThread();
                    return;
                }

                sPreRegTmp.byRegisterNum = regLenDef;
                sPreRegTmp.adwRegAdd[0] = uiLockRegAddrDef;
                sPreRegTmp.adwRegVal[0] = uiLockRegWrValDef;
                byClkHzDef = 19;
                byMaxGroupDef = 19;
                retDef = DllDebuggerAPI.DLL_GPLB32SetOptType(byClkHzDef, byMaxGroupDef);
                // Reads register 1. The method continues only if the transfer returns 0 and the
                // low byte of the value is exactly 0x01. Otherwise it returns silently.
                iRtnVal = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sPreRegTmp);
                bIsEnabled = iRtnVal != 0;
                if (bIsEnabled || ((byte)sPreRegTmp.adwRegVal[0] != 0x01))
                {
                    RestoreReadThread();
                    return;
                }
                // Because of the check above, the slave-ID entry is always 0x01 when this line
                // runs. VerifyClientID compares the typed ID against this entry.
                m_byREfuseArr[(int)E_FWDATA_OFFSET.E_FW_I2C_SLAVE_ID] = (byte)sPreRegTmp.adwRegVal[0];


                sPreRegTmp.byRegisterNum = regLenDef;
                sPreRegTmp.adwRegAdd[0] = uiRealAddrDef;
                sPreRegTmp.adwRegVal[0] = dwRealValDef;
                byClkHzDef = 19;
                byMaxGroupDef = 19;
                retDef = DllDebuggerAPI.DLL_GPLB32SetOptType(byClkHzDef, byMaxGroupDef);
                // A false result from the option setting ends the sequence before register 134 is
                // read.
                bIsEnabled = retDef == false;
                if (bIsEnabled)
                {
                    RestoreReadThread();
                    iRtnVal = (int)eTX_ERR_CODE.TX_PARAM_ERR;
                    return;
                }
                iRtnVal = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sPreRegTmp);
                // Register 134 is read and its low byte is tested before the transfer result is
                // checked. The values 0xFF, 0x55 and 0xAA are rejected as an invalid device.
                bIsEnabled = ((byte)sPreRegTmp.adwRegVal[0] != 0xff) && ((byte)sPreRegTmp.adwRegVal[0] != 0x55) && ((byte)sPreRegTmp.adwRegVal[0] != 0xAA);
                if (!bIsEnabled)
                {
                    MessageBox.Show("Invalid Device.", "Warning!", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                    RestoreReadThread();
                    return;
                }
                // Because && binds tighter than ||, this condition is "transfer failed OR (low
                // three bits are neither 000 nor 111)". For example 0x08 (bits 000) and 0x0F (bits
                // 111) pass, while 0x03 (bits 011) shows "Error Drivers".
                bIsEnabled = ((iRtnVal != 0) || (((byte)sPreRegTmp.adwRegVal[0] & 0x7) != 0) && (((byte)sPreRegTmp.adwRegVal[0] & 0x7) != 0x7));
                if (bIsEnabled)
                {
                    MessageBox.Show("Error Drivers.", "Warning!", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                    RestoreReadThread(); 
                    return;                   
                }

                byClkHzDef = 19;
                byMaxGroupDef = 19;
                retDef = DllDebuggerAPI.DLL_GPLB32SetOptType(byClkHzDef, byMaxGroupDef);
                bIsEnabled = retDef == false;
                if (bIsEnabled)
                {
                    RestoreReadThread();
                    iRtnVal = (int)eTX_ERR_CODE.TX_PARAM_ERR;
                    return;
                }

                sPreRegTmp.byRegisterNum = regLenDef;
                // Only the address is changed for this read. The count is set again to one
                // register.
                sPreRegTmp.adwRegAdd[0] = (uint)E_FW_INFO_TAB_OFFSET.E_FW_I2CADDR;
                iRtnVal = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sPreRegTmp);
                bIsEnabled = iRtnVal != 0;
                if (bIsEnabled)
                {
                    System.Windows.MessageBox.Show("usb communication fail.");
                    RestoreReadThread();
                    return;
                }

                byte byReadI2CAddr = 0;
                uint dwReadChipId = 0;
                dwReadChipId = sPreRegTmp.adwRegVal[0];
                // The full 32-bit value comes back, but only its low byte is kept as the I2C
                // address.
                byReadI2CAddr = (byte)dwReadChipId;
                m_byREfuseArr[(int)E_FWDATA_OFFSET.E_FW_I2C_SLAVE_ADDR] = byReadI2CAddr;

                // ShowChipIDInfo takes the address first and the chip ID second.
                ShowChipIDInfo(m_byREfuseArr[(int)E_FWDATA_OFFSET.E_FW_I2C_SLAVE_ADDR], m_byREfuseArr[(int)E_FWDATA_OFFSET.E_FW_I2C_SLAVE_ID]);
                // m_bFindDev decides whether the Debug and Start buttons become usable.
                InitAllBtnDisplay(m_bFindDev);
                RestoreReadThread();

                #region VS_REF
                // The stop runs after the read thread has been restored. The speed control mode is
                // forced to Hall_FG only for the duration of ExecuteStopOperation and is then put
                // back. m_eBtnOptType is left set to the stop operation.
                byte byTsSelTmp = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
                m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd = (byte)SPD_CTRL_MD.Hall_FG;
                m_eBtnOptType = E_BtnOptType.eBtn_OPT_STOP;
                ExecuteStopOperation();
                m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd = byTsSelTmp;
                #endregion
            }
        }
        /// <summary>
        /// Enables or disables the Debug and Start buttons together from one flag, and always
        /// returns M_SUCCESS.
        /// </summary>
        private int InitAllBtnDisplay(bool bParamEn)
        {
            bool bIsEnabled = bParamEn;
            btnDebug.IsEnabled = bIsEnabled;
            btnStartBw.IsEnabled = bIsEnabled;
            return ((int)M_ERR_CODE.M_SUCCESS);
        }
        /// <summary>
        /// Shows the I2C address and chip ID in the text boxes. The address byte is also stored in
        /// the user status config.
        /// </summary>
        private int ShowChipIDInfo(byte bySlaveId, byte byChipId)
        {
            int iRtnVal = (int)M_ERR_CODE.M_SUCCESS;
            string strValTmp;
            byte byI2CAddrTmp = 0;
            #region PageInfoShow
            byI2CAddrTmp = bySlaveId;
            // The stored address byte is shifted right by one bit before it is saved and shown.
            // For example, 0xA0 becomes 0x50 and is shown as "0x50" in both I2C text boxes.
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = (byte)((byI2CAddrTmp >> 1) & 0xff);
            strValTmp = string.Format("0x{0:X2}", m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId);
            textBox_SetI2CAddr.Text = strValTmp;
            textBox_SlvID.Text = strValTmp;
            // A chip ID of 0 leaves textBox_SetChipID with whatever text it already held.
            if (byChipId != 0x00)
            {
                strValTmp = string.Format("0x{0:X2}", byChipId);
                textBox_SetChipID.Text = strValTmp;
            }
            #endregion
            return iRtnVal;

        }
        /// <summary>
        /// The connected target must be the chip the settings name: the chip ID btn_ReadID_Click
        /// read from it must equal the configured ID typed in textBox_UID1 (hex). Otherwise it
        /// says so and returns false.
        /// </summary>
        private bool VerifyClientID()
        {
            byte byChipId = m_byREfuseArr[(int)E_FWDATA_OFFSET.E_FW_I2C_SLAVE_ID];
            // The text is parsed as base-16 before the read check below runs, so text that is not
            // a hex byte throws even when no ID has been read yet.
            byte byCfgId = Convert.ToByte(textBox_UID1.Text, 16);
            // Read ID stores the chip ID only after a good read, so 0 means it has not run.
            if (byChipId == 0x00)
            {
                MessageBox.Show("please read chip ID first.", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                return false;
            }
            if (byChipId != byCfgId)
            {
                MessageBox.Show(string.Format("Chip ID 0x{0:X2} does not match the configured ID 0x{1:X2}.", byChipId, byCfgId), "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// SelectionChanged also bubbles up from selectors inside the tabs. Only an event whose
        /// source is exactly a TabControl, compared by type equality so subclasses do not match,
        /// re-initialises the tab. All other selection events are marked handled here.
        /// </summary>
        private void tabControl1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (typeof(TabControl) == e.Source.GetType())
            {
                int iIndex = tabControl1.SelectedIndex;
                InitTabControl((byte)iIndex);
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Resets the buttons and ID fields to their defaults and then applies the special case for
        /// tabItem5. The result depends only on which tab is selected, not on byTabIndex. It always
        /// returns M_SUCCESS.
        /// </summary>
        private int InitTabControl(byte byTabIndex)
        {
            int iRtnVal = (int)M_ERR_CODE.M_SUCCESS;

            btnDebug.Visibility = System.Windows.Visibility.Visible;
            btnStartBw.Visibility = System.Windows.Visibility.Visible;

            textBox_SlvID.IsEnabled = true;
            textBox_UID1.IsEnabled = true;
            // Write ID follows the Read ID button's enabled state, which is the connection flag
            // used in btn_ReadID_Click.
            btn_WriteID.IsEnabled = btn_ReadID.IsEnabled;
            // m_byTabIndex is 0x00 for every tab except tabItem5, which sets it to 0x05 below.
            m_byTabIndex = 0x00;
            if (tabItem5.IsSelected)
            {
                btnDebug.Visibility = System.Windows.Visibility.Hidden;
                btnStartBw.Visibility = System.Windows.Visibility.Hidden;

                textBox_SlvID.IsEnabled = false;
                textBox_UID1.IsEnabled = false;
                btn_WriteID.IsEnabled = false;
                m_byTabIndex = 0x05;
            }


            return iRtnVal;
        }

        /// <summary>
        /// Does nothing and returns 0 when m_wRunningSpeed is already 0. Otherwise it writes 0 to
        /// registers 0x02 and 0x03 in a single transfer and waits for the speed to fall to 0.
        /// </summary>
        private int StopMotor()
        {
            int iRtnVal = 0;
            bool ret = false;
            DllDebuggerAPI.S_PreReg sPreRegTmp;
            bool bIsEnabled = (m_wRunningSpeed != 0x00);
            byte byMaxGroupDef = 0;
            byte byClkHzDef = 0;
            if (bIsEnabled)
            {
                sPreRegTmp = new DllDebuggerAPI.S_PreReg();
                sPreRegTmp.adwRegAdd = new uint[DllDebuggerAPI.MAX_REG_NUM];
                sPreRegTmp.adwRegVal = new uint[DllDebuggerAPI.MAX_REG_NUM];


                // Two registers go out in one transfer, so byRegisterNum must match the two filled
                // array slots.
                sPreRegTmp.byRegisterNum = 2;
                sPreRegTmp.adwRegAdd[0] = 0x02;
                sPreRegTmp.adwRegVal[0] = 0x00;
                sPreRegTmp.adwRegAdd[1] = 0x03;
                sPreRegTmp.adwRegVal[1] = 0x00;
                byClkHzDef = 1;
                byMaxGroupDef = 2;
                // This stop transfer uses option values 1 and 2, and a false result returns
                // TX_PARAM_ERR before the read thread is touched.
                ret = DllDebuggerAPI.DLL_GPLB32SetOptType(byClkHzDef, byMaxGroupDef);
                bIsEnabled = ret == false;
                if (bIsEnabled)
                {
                    iRtnVal = ((int)eTX_ERR_CODE.TX_PARAM_ERR);
                    return iRtnVal;
                }

                SurspendReadThread();
                // The read thread is suspended only around the write. It is restored on both
                // outcomes so that the polling loop below can see m_wRunningSpeed change.
                iRtnVal = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sPreRegTmp);
                bIsEnabled = iRtnVal != 0;
                if (bIsEnabled)
                {
                    RestoreReadThread();
                    return iRtnVal;
                }
                RestoreReadThread();



                // The wait ends once m_wRunningSpeed reads zero, which relies on the read thread
                // restored just above still updating it. After 10 s without a zero reading the
                // stop is reported as failed.
                int iWaitCnt = 0;
                while (m_wRunningSpeed != 0x00)
                {
                    Thread.Sleep(20);
                    bIsEnabled = (m_wRunningSpeed == 0x00);
                    if (bIsEnabled)
                    {
                        #region Edit byHwSpdSel
                        // Once the speed reads 0 the read thread is suspended again, followed by a
                        // 150 ms pause, and the loop exits.
                        SurspendReadThread();
                        Thread.Sleep(150);
                        break;
                        #endregion

                    }
                    // 500 polls of 20 ms each is the 10 s limit. This return leaves the read
                    // thread running, while a successful stop leaves it suspended.
                    if (++iWaitCnt >= 500)
                    {
                        System.Windows.MessageBox.Show("stop motor fail.");
                        return (int)E_CMD_OP_STATE.FT8215_CMD_FAIL;
                    }
                }
                Thread.Sleep(50);
                // On the success path the method returns with the read thread suspended. Restoring
                // it is up to the caller.
                SurspendReadThread();
            }

            return iRtnVal;
        }


        /// <summary>
        /// Decides whether an operation may go ahead while the motor might be running. It reads the
        /// status buffer of the first listed device. If the status shows the motor running, it
        /// either refuses or asks the user and then stops the motor. A return of M_SUCCESS means
        /// the caller may proceed.
        /// </summary>
        private int StopMotorFlow()
        {
            int iRtnVal = SetCurrentDevID();
            bool bIsEnabled;

            DllDebuggerAPI.S_ByteArrayDef sNandId;
            sNandId = new DllDebuggerAPI.S_ByteArrayDef();
            sNandId.byStatusBuf = new byte[64];
            byte byClkHzDef = (byte)BUTTON_CLKS.CLOCK_1HZ;
            byte byMaxGroupDef = (byte)BUTTON_MAX_GROUPS.MAXGROUP_DEF;
            bool retDef = DllDebuggerAPI.DLL_GPLB32SetOptType(byClkHzDef, byMaxGroupDef);
            uint dwReadLenTmp = 64;
            // m_DevList must hold at least one device, because ElementAt(0) throws on an empty
            // list.
            string strDevSn = m_DevList.ElementAt(0).m_strDevSN;
            int iCnt = 0;

            // The loop makes up to three reads of the 64-byte status buffer. Any status other than
            // LB_COMM_SUCCESS ends the loop early. On the second pass with LB_COMM_SUCCESS the
            // address is rescanned, and if that also reports LB_COMM_SUCCESS the method returns
            // a failure without stopping.
            for (iCnt = 0; iCnt < 3; iCnt++)
            {
                iRtnVal = DllDebuggerAPI.DLL_GPLB32DownloaderGetNandID(strDevSn, dwReadLenTmp, ref sNandId, 1);

                // The status read result is replaced by GetCommStatus, and a nonzero value there
                // ends the method as a USB failure.
                iRtnVal = GetCommStatus();
                bIsEnabled = iRtnVal != 0;
                if (bIsEnabled)
                {
                    System.Windows.MessageBox.Show("usb communication fail.");
                    return (iRtnVal);
                }
                if (m_byCommunicationStatus == (byte)LBCOMM_ERR_CODE.LB_COMM_SUCCESS)
                {
                    if (iCnt == 1)
                    {
                        iRtnVal = ScanI2CAddrDevID();
                        bIsEnabled = iRtnVal != 0;
                        if (bIsEnabled)
                        {
                            System.Windows.MessageBox.Show("usb communication fail.");
                            return (iRtnVal);
                        }
                        if (m_byCommunicationStatus == (byte)LBCOMM_ERR_CODE.LB_COMM_SUCCESS)
                        {
                            return (int)E_CMD_OP_STATE.FT8215_CMD_FAIL;
                        }
                    }
                }
                else
                {
                    break;
                }
            }

            // Byte 0 of the last status buffer read becomes the motor status.
            m_byMotorStatus = sNandId.byStatusBuf[0];

            iCnt = 0;
            // The status codes 0x00, 0x07 and 0x08 count as "no stop needed" and return success at
            // once.
            bIsEnabled = ((m_byMotorStatus == 0x00) || (m_byMotorStatus == 0x07) || (m_byMotorStatus == 0x08));
            if (bIsEnabled)
            {
                iRtnVal = ((int)M_ERR_CODE.M_SUCCESS);
            }
            else
            {

                byte byTsSelTmp = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
                // The motor is stopped from here only in HALLA mode. In any other mode the user is
                // told to stop it and the method returns a failure, so the caller goes no further.
                bIsEnabled = byTsSelTmp != (byte)SPD_CTRL_MD.HALLA;
                if (bIsEnabled)
                {
                    System.Windows.MessageBoxResult ret1 = System.Windows.MessageBox.Show("Please stop motor first and try again.", "Warning",
                               MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                    return (int)E_CMD_OP_STATE.FT8215_CMD_FAIL;
                }

                // During the on/off test the confirmation dialog is skipped and the motor is
                // stopped straight away.
                bIsEnabled = m_eBtnOptType != E_BtnOptType.eBtn_OPT_ON_OFF_TEST;
                if (bIsEnabled)
                {
                    System.Windows.MessageBoxResult ret1 = System.Windows.MessageBox.Show("Do you want to execute this operation? It will stop motor if you do", "Warning",
                                MessageBoxButton.OKCancel, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                    bIsEnabled = ret1 == MessageBoxResult.Cancel;
                    if (bIsEnabled)
                    {
                        return (int)E_CMD_OP_STATE.FT8215_CMD_FAIL;
                    }
                }
                iRtnVal = (int)M_ERR_CODE.M_SUCCESS;


                {
                    // A nonzero result from StopMotor is passed straight back. On success the
                    // background worker is cancelled, with a 20 ms pause after the request.
                    iRtnVal = StopMotor();
                    bIsEnabled = iRtnVal != 0;
                    if (bIsEnabled)
                    {
                        return iRtnVal;
                    }
                    CancelBackWorker();
                    Thread.Sleep(20);
                }

            }
            return iRtnVal;
        }



        /// <summary>
        /// Converts a value to fixed point by multiplying by 2 to the power wFormatCnt and
        /// truncating toward zero. For example, 0.5 with a count of 15 gives 16384. A count of 16
        /// returns 65535 whatever the value, and any count not listed, such as 14, returns 0.
        /// </summary>
        private uint GetQFamatVal(double fVal, ushort wFormatCnt)
        {
            uint wRtnVal = 0x00;
            switch (wFormatCnt)
            {
                case 0x08:
                    wRtnVal = (uint)(fVal * 256);
                    break;
                case 0x0a:
                    wRtnVal = (uint)(fVal * 1024);
                    break;
                case 0x0b:
                    wRtnVal = (uint)(fVal * 2048);
                    break;
                case 12:
                    wRtnVal = (uint)(fVal * 4096);
                    break;
                case 0x0d:
                    wRtnVal = (uint)(fVal * 8192);
                    break;
                case 0x0f:
                    wRtnVal = (uint)(fVal * 32768);
                    break;
                case 16:
                    wRtnVal = 65535;
                    break;
            }
            return wRtnVal;
        }

        /// <summary>
        /// Picks a power-of-four step for wPowerTmp and records its selector in m_byPowerSel. The
        /// returned value is one quarter of the range's upper bound. For example, 100 falls in the
        /// range 65 to 256, so it returns 64 and sets the selector to 3. Values of 2 or less show
        /// an error and return 0, and values above 0x4000 return 16384 with selector 7.
        /// </summary>
        private ushort GetPowerExponent(ushort wPowerTmp)
        {
            ushort wRetVal = 0;
            bool bIsEnabled = wPowerTmp <= 2;
            if (bIsEnabled)
            {
                m_byPowerSel = 0;
                System.Windows.MessageBox.Show("PowerExponent err");
                return wRetVal;
            }
            bIsEnabled = wPowerTmp <= 4;
            if (bIsEnabled)
            {
                // Inputs of 3 and 4 share selector 0 with the error case above but return 2
                // instead of 0.
                wRetVal = 2;
                m_byPowerSel = 0;
                return wRetVal;
            }
            bIsEnabled = wPowerTmp <= 16;
            if (bIsEnabled)
            {
                wRetVal = 4;
                m_byPowerSel = 1;
                return wRetVal;
            }
            bIsEnabled = wPowerTmp <= 64;
            if (bIsEnabled)
            {
                wRetVal = 16;
                m_byPowerSel = 2;
                return wRetVal;
            }
            bIsEnabled = wPowerTmp <= 0x100;
            if (bIsEnabled)
            {
                wRetVal = 64;
                m_byPowerSel = 3;
                return wRetVal;
            }
            bIsEnabled = wPowerTmp <= 0x400;
            if (bIsEnabled)
            {
                wRetVal = 256;
                m_byPowerSel = 4;
                return wRetVal;
            }
            bIsEnabled = wPowerTmp <= 0x1000;
            if (bIsEnabled)
            {
                wRetVal = 1024;
                m_byPowerSel = 5;
                return wRetVal;
            }
            bIsEnabled = wPowerTmp <= 0x4000;
            if (bIsEnabled)
            {
                wRetVal = 4096;
                m_byPowerSel = 6;
                return wRetVal;
            }
            wRetVal = 16384;
            m_byPowerSel = 7;
            return wRetVal;
        }

        /// <summary>
        /// Converts a current to the Q15 register format as current × shunt × gain / ADC reference.
        /// For example, 1 A with 0.1 Ω, a gain of 4 and a 4.5 V reference gives 0.0889, and × 32768
        /// truncates to 2912. The m_fHW_ fields must be set before this is called.
        /// </summary>
        private uint GetIValue(float fCurr_Value)
        {
            uint dwRtnVal = 0;
            #region iValue
            float fForFormat = (fCurr_Value * m_fHW_RSHUNT * m_fHW_AMPGAIN) / m_fHW_ADC_REF;
            dwRtnVal = GetQFamatVal(fForFormat, 15);
            #endregion
            return dwRtnVal;
        }

        /// <summary>
        /// Maps the ADC reference selector to volts. An unknown selector falls back to 4.5 V, the
        /// same as ADCREF_45V.
        /// </summary>
        private float GetAdcRefVoltage(byte byAdcIndex)
        {
            float fRetVal = 4.5f;
            switch (byAdcIndex)
            {
                case (byte)ADC_REF_VOLTAGE_SEL.ADCREF_45V:
                    fRetVal = 4.5f;
                    break;
                case (byte)ADC_REF_VOLTAGE_SEL.ADCREF_50V:
                    fRetVal = 5.0f;
                    break;
                case (byte)ADC_REF_VOLTAGE_SEL.ADCREF_30V:
                    fRetVal = 3.0f;
                    break;
                case (byte)ADC_REF_VOLTAGE_SEL.ADCREF_40V:
                    fRetVal = 4.0f;
                    break;
            }

            return fRetVal;
        }
        /// <summary>
        /// Maps the current-sense amplifier selector to a gain of 2, 4, 6 or 8. An unknown selector
        /// gives 2.
        /// </summary>
        private float GetAmpGain(byte byApmIndex)
        {
            float fRetVal = 2;
            switch (byApmIndex)
            {
                case (byte)EN_CSA_AMP_VM_1_2V7_MAX_COEF.FANDAZHI2:
                    fRetVal = 2;
                    break;
                case (byte)EN_CSA_AMP_VM_1_2V7_MAX_COEF.FANDAZHI4:
                    fRetVal = 4;
                    break;
                case (byte)EN_CSA_AMP_VM_1_2V7_MAX_COEF.FANDAZHI6:
                    fRetVal = 6;
                    break;
                case (byte)EN_CSA_AMP_VM_1_2V7_MAX_COEF.FANDAZHI8:
                    fRetVal = 8;
                    break;
            }

            return fRetVal;
        }

        /// <summary>
        /// Maps an exact base frequency value to its PWM index. The enum name is one tenth of the
        /// case value, so 100 maps to LOCK_FREQ10. Any value not listed, for example 300, returns
        /// LOCK_FREQ2IDX_DEF.
        /// </summary>
        private ushort GetFreqBaseIdx(ushort wFreqBaseIdx)
        {
            ushort warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ2IDX_DEF;
            switch (wFreqBaseIdx)
            {
                case 100:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ10;
                        break;
                    }

                case 160:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ16;
                        break;
                    }

                case 200:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ20;
                        break;
                    }

                case 250:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ25;
                        break;
                    }

                case 320:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ32;
                        break;
                    }

                case 400:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ40;
                        break;
                    }

                case 500:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ50;
                        break;
                    }

                case 640:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ64;
                        break;
                    }

                case 800:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ80;
                        break;
                    }

                case 1000:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ100;
                        break;
                    }

                case 1280:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ128;
                        break;
                    }

                case 1600:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ160;
                        break;
                    }

                case 2000:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ200;
                        break;
                    }

                case 2560:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ256;
                        break;
                    }

                case 3200:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ320;
                        break;
                    }

                case 4000:
                    {
                        warrFreqBaseToIdx = (ushort)PWM_FREQ2IDX.LOCK_FREQ400;
                        break;
                    }


            }
            return warrFreqBaseToIdx;
        }

        /// <summary>
        /// Fills the voltage, current and speed base fields from the current motor config. It must
        /// run again after the reference, resistor, gain, frequency or pole settings change. It
        /// always returns 0.
        /// </summary>
        private int CacluCurrenAndSpeedBase()
        {
            byte byAdcRefTmp = m_sMotorParamCfg.m_sExtendCfg.byVRefSel;
            float fAdcRef = GetAdcRefVoltage(byAdcRefTmp);
            #region MortorVoltageInfo
            float fResVal = m_sMotorParamCfg.m_sMotorParamHwCfg.fRV;
            // The voltage base is the ADC reference × fRV divided by 1.732. For example, a 5.0 V
            // reference with fRV 20 gives 57.74.
            m_fMotorVoltageBase = (float)(fAdcRef * fResVal / 1.732);
            #endregion

            byte byFgdXBS = m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu;
            float fCSAGain = GetAmpGain(byFgdXBS);
            #region MortorCurrentInfo
            float fRSVal = m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu;
            // The current base is the reference ÷ gain ÷ sense resistor. For example, 4.5 V ÷ 4 ÷
            // 0.1 Ω gives 11.25.
            float fAdcTmp = ((float)fAdcRef / fCSAGain / fRSVal);
            m_fMotorCurrentBase = fAdcTmp;
            #endregion

            #region MortorSpeedInfo
            ushort wFreqTmp = m_sMotorParamCfg.m_sFocParamCfg.wFreqBase;
            byte bySmape = m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;
            // The division is done in float, so 60*100/4 gives 1500 and 60*100/7 gives 857.14. A
            // byJiDuiShu of 0 gives infinity.
            float fPoleVal = (float)((60f * wFreqTmp) / bySmape);
            m_fMotorSpeedBase = fPoleVal;
            #endregion

            return 0;
        }

        //----------------------------------------------------------------------------------------------------
        // Bemf Leading = 0
        // 1: 2.82   2: 5.64  3: 8.47    4: 11.3	  5: 14.1	6: 16.9	   7: 19.8	
        //----------------------------------------------------------------------------------------------------
        private byte GetLeadAnglebyValue(float fLeadAngle)
        {
            float fLeadAngleTmp;
            byte byVal = 0;
            fLeadAngleTmp = fLeadAngle;
            // Each comparison is an exact float equality against the table in the comment above.
            // Only 0 and those exact float values map to codes 0 to 6. Anything else, including
            // 19.8 and unlisted values such as 3.0, gives 7.
            if (fLeadAngleTmp == 0)
                byVal = 0;
            else
                if (fLeadAngleTmp == ((float)(2.82)))
                byVal = 1;
            else
                    if (fLeadAngleTmp == ((float)(5.64)))
                byVal = 2;
            else
                        if (fLeadAngleTmp == ((float)(8.47)))
                byVal = 3;
            else
                            if (fLeadAngleTmp == ((float)(11.3)))
                byVal = 4;
            else
                                if (fLeadAngleTmp == ((float)(14.1)))
                byVal = 5;
            else
                                    if (fLeadAngleTmp == ((float)(16.9)))
                byVal = 6;
            else
                byVal = 7;

            return byVal;
        }

        /// <summary>
        /// Returns the given byte unchanged.
        /// </summary>
        private byte GetRevBrakeSpeed(byte byRevBrakeSpeed)
        {
            byte byVal = 0;
            byVal = byRevBrakeSpeed;
            return byVal;
        }

        private byte GetStaticSpeed(double isdStaTime)
        {
            byte byRetValTmp = 0;

            // The comparisons use exact double equality, and several times share one code. For
            // example, 28, 100 and 0.5 all give 0, while 16 and 0.077 give 3. Any unlisted value
            // also returns 0.
            if ((isdStaTime == 28) || (isdStaTime == 100) || (isdStaTime == 0.5))
                byRetValTmp = 0;
            else
                if ((isdStaTime == 24) || (isdStaTime == 64) || (isdStaTime == 0.25))
                byRetValTmp = 1;
            else
                    if ((isdStaTime == 20) || (isdStaTime == 32) || (isdStaTime == 0.167))
                byRetValTmp = 2;
            else
                        if ((isdStaTime == 16) || (isdStaTime == 0.077))
                byRetValTmp = 3;
            else
                            if (isdStaTime == 8)
                byRetValTmp = 4;
            else
                                if (isdStaTime == 4)
                byRetValTmp = 5;
            else
                                    if (isdStaTime == 2)
                byRetValTmp = 6;
            else
                                        if (isdStaTime == 1)
                byRetValTmp = 7;

            return byRetValTmp;
        }

        private byte GetFocEFreqMinVal(float fFocEFreqMin)
        {
            byte byRetVal = 0;
            // The minimum frequency is expressed in steps of 0.2 and rounded to the nearest whole
            // step. For example, 2.0 gives 10.
            byRetVal = (byte)Math.Round(fFocEFreqMin / 0.2, 0);
            return byRetVal;
        }

        private byte GetLockEmfVal(float fLockEmf)
        {
            float fEmfVal;
            byte byRetVal = 0x00;

            fEmfVal = fLockEmf;
            // The code halves with each step from 16.0 (code 0) down to 0.25 (code 6). Any other
            // value, including anything below 0.25, gives 7.
            if (fEmfVal == ((float)16.0))
                byRetVal = 0;
            else
                if (fEmfVal == ((float)8.0))
                byRetVal = 1;
            else
                    if (fEmfVal == ((float)4.0))
                byRetVal = 2;
            else
                        if (fEmfVal == ((float)2.0))
                byRetVal = 3;
            else
                            if (fEmfVal == ((float)1.0))
                byRetVal = 4;
            else
                                if (fEmfVal == ((float)0.5))
                byRetVal = 5;
            else
                                    if (fEmfVal == ((float)0.25))
                byRetVal = 6;
            else
                byRetVal = 7;
            return byRetVal;
        }

        private byte GetDtSelByValue(float fDtVal)
        {
            float fValTmp;
            byte byVal = 0;
            fValTmp = fDtVal;
            // The input must exactly equal one of the float literals to get codes 0 to 6. Any
            // other value maps to 7, the same code as an exact 2.33 would not get.
            if (fValTmp == 0.5f)
                byVal = 0;
            else
                if (fValTmp == 0.83f)
                byVal = 1;
            else
                    if (fValTmp == 1.0f)
                byVal = 2;
            else
                        if (fValTmp == 1.33f)
                byVal = 3;
            else
                            if (fValTmp == 1.5f)
                byVal = 4;
            else
                                if (fValTmp == 2.0f)
                byVal = 5;
            else
                                    if (fValTmp == 2.33f)
                byVal = 6;
            else
                byVal = 7;
            return byVal;
        }


    }
}
