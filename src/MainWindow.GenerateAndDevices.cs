/*
 * Builds an offline .bin image from the register settings, keeps the motor-parameter model in step
 * with the slider and combo controls, and tracks debugger devices as they are plugged in and out.
 * Generation runs inside one click handler: it packs register bytes into a one-bit-per-byte
 * buffer, adds CRC and ECC, appends a nibble-swapped info block through AddDisplayInfoForOffline
 * and writes the file. The setting handlers write straight into m_sMotorParamCfg and refresh
 * derived display text, and several of them depend on the speed-control and control-mode values
 * already stored. Device handling starts in the WndProc hook, which sets the shared i32Flag before
 * calling EnumDevice; that method adds or removes entries in arrDeviceSN, arrPortMapInfo and
 * m_DevList together and loads the DLL configuration through PluginUSBDevice and InitUserConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using System.Windows.Interop;
using System.Text.RegularExpressions;
using System.Threading;

#pragma warning disable 1591
namespace FT8101Debugger
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Generation happens in one pass: choose the output path, let CreateDebugOrDwnFile fill
        /// the register set, pack 54 register bytes and their CRC into the bit buffer, add ECC,
        /// show the CRC, append the 256-byte info block, write the file and show the I2C address. A
        /// nonzero result from CreateDebugOrDwnFile or WriteEfuse2Bin ends the handler early, so
        /// the I2C address label is refreshed only after a successful write.
        /// </summary>
        private void btn_Generate_Click(object sender, RoutedEventArgs e)
        {
            //创建 bin 文件
            m_byWEfuseBitArr = new byte[1024];
            // i is fixed at 0x7, so the path-building block below always runs.
            byte i = 0x7;
            // The timestamp has the form yyyyMMdd_HHmmss and becomes part of the file name, so
            // generations in different seconds get different names.
            string strEfuseTime = string.Format("{0:yyyyMMdd_HHmmss}", DateTime.Now);
            string strFolder;
            int jj;
            if (i == 0x7)
            {
                // This branch does not create the UserConfigFile folder; it has to exist under the
                // current directory already.
                if (!m_isInCommand)
                { //公版Debugger软件
                    strEfuseTime = System.Environment.CurrentDirectory + "\\UserConfigFile\\FS9236AS_Sensor_" + strEfuseTime + ".bin";
                }
                else
                {//命令代码直接调用Debugger软件 
                    strFolder = System.Environment.CurrentDirectory + "\\GenerateBIN";
                    // Two passes build a nested folder: pass one creates GenerateBIN and appends
                    // \FS9236AS, pass two creates GenerateBIN\FS9236AS and appends \FS9236AS
                    // again. The file therefore lands at
                    // GenerateBIN\FS9236AS\FS9236AS_<timestamp>.bin under the current directory.
                    for (jj = 0; jj < 2; jj++)
                    {
                        if (!System.IO.Directory.Exists(strFolder))
                        {
                            System.IO.Directory.CreateDirectory(strFolder);
                        }
                        strFolder += "\\FS9236AS";
                    }
                    strEfuseTime = strFolder + "_" + strEfuseTime + ".bin";
                }
            }
            // The chosen path is kept in m_strWriteBinFile and shown in textBox_CodeFile; the text
            // box is read back further down as the file name.
            m_strWriteBinFile = strEfuseTime;
            textBox_CodeFile.Text = m_strWriteBinFile;
            byte m_byDwnMode = 0;
            int i32RtnVal = 0;
            System.Array.Clear(m_byWEfuseBitArr, 0, m_byWEfuseBitArr.Length);
            // Mode 0 is passed to CreateDebugOrDwnFile; any nonzero return shows a message and
            // stops before the byte image is touched.
            i32RtnVal = CreateDebugOrDwnFile(m_byDwnMode);
            if (i32RtnVal != 0)
            {
                System.Windows.MessageBox.Show("create bin file failed..");
                return;
            }

            int xx;
            // The byte image is zeroed first so every position past the 54 copied bytes is 0,
            // giving the 66-byte CRC below a known tail.
            for (xx = 0; xx < m_byEfuseArr.Length; xx++)
            {//擦除palm2中的文件配置
                m_byEfuseArr[xx] = 0;
            }

            byte byReg2EfuseAmount = 54;     //需要将文件中的寄存器信息转换到efuse空间的数量
            for (xx = 0; xx < byReg2EfuseAmount; xx++)
            {
                // Register indices 3..56 map to byte-image positions 0..53, and only the low byte
                // of each register value is kept; for example a value 0x1A5 at index 3 becomes
                // 0xA5 in byte 0.
                m_byEfuseArr[xx] = (byte)(sPreReg.adwRegVal[xx + 0x3]);
            }

            ushort wCrc16Value = 0x0;
            ushort wCrcInitValue = CRC_SEED;
            // The CRC covers bytes 0..65 of the byte image with the CRC_SEED start value, that is
            // the 54 register bytes plus 12 zero bytes.
            wCrc16Value = crc16(m_byEfuseArr, 0, 66, wCrcInitValue); //0~65把原始的代码进行CRC编码

            byte bitStartAddr = 0x80;           //定义了中间空间的起始地址为 0x80
            ConvertRegByte2MtpBitBuf(byReg2EfuseAmount, sPreReg);

            for (xx = 0; xx < 16; xx++)
            {//写入原始寄存器数据的 CRC 编码
                // Each byte of m_byWEfuseBitArr holds one bit. The 16 CRC bits go to indices
                // 0x80+726..0x80+741 (854..869), least significant bit first; for example a CRC of
                // 0x0005 puts 1 at 854, 0 at 855, 1 at 856 and 0 in the rest.
                m_byWEfuseBitArr[bitStartAddr + 726 + xx] = (byte)((wCrc16Value) >> xx & 0x1);
            }

            //ECC Encode
            ushort wLength = 748;
            // ECC is computed over 748 entries of the bit buffer, a range that takes in the CRC
            // bits written just above, so those have to be in place first.
            calcECC(m_byWEfuseBitArr, wLength);

            ushort wSecLength = 0;
            ushort waEncodeMtpValue = 0;

            //获取bit空间的 CRC 编码
            wSecLength = 748;
            // This second CRC runs over the 748 bit entries starting at 0x80 (indices 128..875)
            // after ECC, and it is the value shown in label_SrcCrc, not the byte-image CRC taken
            // earlier.
            waEncodeMtpValue = crc16(m_byWEfuseBitArr, bitStartAddr, wSecLength, wCrcInitValue);

            byte bsrcIndex = 0;

            wCrc16Value = waEncodeMtpValue;
            string strCrcIntValue = string.Format("0x{0:X4}", wCrc16Value);
            string strFileName = textBox_CodeFile.Text;
            // textBox_CodeFile was set to a non-empty path earlier in this method, so once
            // generation gets this far the label is always refreshed.
            if (strFileName.Length > 0)
                label_SrcCrc.Content = strCrcIntValue;

            //write device unique identifier
            AddDisplayInfoForOffline(ref m_byWEfuseBitArr);

            bool isWriteUserData = true;
            string efuseLenFilePath = m_strWriteBinFile;
            // The buffer passed here has already been grown by AddDisplayInfoForOffline to its
            // 1024 entries plus the 256-byte info block; on a nonzero result the handler stops and
            // the I2C address label keeps its old text.
            i32RtnVal = WriteEfuse2Bin(isWriteUserData, m_byWEfuseBitArr, efuseLenFilePath);
            if (i32RtnVal != 0)
            {
                return;
            }

            // 写入的 bit 空间的硬件寄存器值
            bsrcIndex = bitStartAddr;
            // The I2C address is rebuilt from bit entries 0x81..0x87, each shifted by its offset,
            // while entry 0x80 is left out; the shift right below turns the sum into a 7-bit
            // value. Example: entries 0x81 = 1 and 0x83 = 1 with the others 0 give 2 + 8 = 10,
            // shown as 0x05. An entry holding anything other than 0 or 1 would spill into
            // neighbouring bits.
            byte i2cAdd = (byte)((m_byWEfuseBitArr[bsrcIndex + 7] << 7) + (m_byWEfuseBitArr[bsrcIndex + 6] << 6) + (m_byWEfuseBitArr[bsrcIndex + 5] << 5)
                + (m_byWEfuseBitArr[bsrcIndex + 4] << 4) + (m_byWEfuseBitArr[bsrcIndex + 3] << 3) + (m_byWEfuseBitArr[bsrcIndex + 2] << 2)
                + (m_byWEfuseBitArr[bsrcIndex + 1] << 1));
            strCrcIntValue = string.Format("0x{0:X2}", i2cAdd >> 1);
            label_Bin_I2CAddr.Content = strCrcIntValue;

            m_byWriteBufSrcMode = 0x1;
            // The text log is written only when the simulate-communication check box is ticked;
            // m_byWriteBufSrcMode is set to 1 beforehand in either case.
            if (checkBox_SimulateComm.IsChecked == true)
            {//write data into .txt file
                LogWriteDataToTxt();
            }


        }

        /// <summary>
        /// Appends a 256-byte block to the given buffer and replaces the caller's array through
        /// ref, so a 1024-entry buffer comes back with 1280 entries. The block holds a fixed tag,
        /// the window title, two bytes copied from the end of the buffer, the generation time,
        /// random filler, an end marker and a CRC, and every byte is nibble-swapped before it is
        /// appended.
        /// </summary>
        private void AddDisplayInfoForOffline(ref byte[] buffer)
        {//若要修改此函数，请通知芯片公司
            // The original entries keep their positions 0..Length-1 and the new block starts at
            // index Length.
            byte[] tempArry = new byte[buffer.Length + 256];
            byte[] arryAdd = new byte[256];
            Array.Copy(buffer, tempArry, buffer.Length);//原始数值
            // Bytes 0..7 hold a fixed eight-character ASCII tag.
            arryAdd[0] = (byte)'F';
            arryAdd[1] = (byte)'T';
            arryAdd[2] = (byte)'L';
            arryAdd[3] = (byte)'X';
            arryAdd[4] = (byte)'8';
            arryAdd[5] = (byte)'1';
            arryAdd[6] = (byte)'0';
            arryAdd[7] = (byte)'1';

            //写入 "000\0"
            string strTemp = string.Empty;
            // Bytes 8..10 get the character '0' and byte 11 a zero; WINDOW_TITLE is then copied
            // from byte 12, one char per byte, keeping only the low 8 bits of each char. A title
            // of up to 18 characters ends before byte 30; characters past that are overwritten by
            // later steps, and a title reaching index 256 throws IndexOutOfRangeException.
            strTemp = WINDOW_TITLE;
            arryAdd[8] = (byte)'0';
            arryAdd[9] = (byte)'0';
            arryAdd[10] = (byte)'0';
            arryAdd[11] = 0;

            //写入demo版软件的ID 12-27
            for (int dd = 0; dd < strTemp.Length; dd++)
                arryAdd[dd + 0x0C] = (byte)strTemp.ToCharArray()[dd];

            //其余到0x1d全部赋值为0
            for (int dd = 0x0C + strTemp.Length; dd < 0x1e; dd++)
                arryAdd[dd] = 0x0;

            //Random key 芯片识别数据 30-31位
            arryAdd[30] = buffer[buffer.Length - 2];
            // Bytes 30 and 31 copy the last two entries of the incoming buffer (indices 1022 and
            // 1023 for the 1024-entry bit buffer), so the buffer needs at least two entries.
            arryAdd[31] = buffer[buffer.Length - 1];

            //32-48 生成时间
            string strTime = DateTime.Now.ToString("u").Replace(" ", "").Replace("-", "").Replace(":", "");
            // Format "u" gives yyyy-MM-dd HH:mm:ssZ; removing spaces, dashes and colons and then
            // every letter leaves 14 digits, yyyyMMddHHmmss, stored as ASCII at bytes 32..45.
            strTime = Regex.Replace(strTime, "[a-z]", "", RegexOptions.IgnoreCase);
            char[] array = strTime.ToCharArray();
            for (int dd = 0; dd < strTime.Length; dd++)
            {
                arryAdd[dd + 0x20] = (byte)array[dd];
            }

            //放置随机数 48-250
            for (int i = 0x20 + strTime.Length; i < 0xfa; i++)
            {
                // Random filler covers bytes 46..249, from 0x20 plus the 14 time digits up to
                // 0xF9. Each byte gets a fresh Random seeded from the first four bytes of a new
                // Guid and takes one value in 0..255.
                byte[] tt = Guid.NewGuid().ToByteArray();
                int fds = System.BitConverter.ToInt32(tt, 0);
                Random random1 = new Random(fds);
                int int17 = random1.Next(0x00, 0x100);
                arryAdd[i] = (byte)int17;
            }

            //表示成功的标志 d， T，T，K 250-253
            arryAdd[0xfa] = 100;
            // The four marker bytes at 250..253 are written before the CRC, so the CRC covers
            // them.
            arryAdd[0xfb] = 84;
            arryAdd[0xfc] = 84;
            arryAdd[0xfd] = 75;
            ushort i32CrcValue = 0;
            // The CRC covers bytes 0..253 with CRC_SEED and is stored low byte first, at 254, with
            // the high byte at 255.
            i32CrcValue = crc16(arryAdd, 0, 254, CRC_SEED);
            arryAdd[0xfe] = (byte)(i32CrcValue & 0xff);
            arryAdd[0xff] = (byte)((i32CrcValue & 0xff00) >> 8);

            //加密
            int m = 4;      //4 代表 回旋的字节数
            int i32Entry = 8;   //位数 bit
            // All 256 bytes, CRC included, go through the transform after the CRC is computed, so
            // the stored CRC matches the bytes only after the transform is undone.
            for (int i = 0; i < 0x100; i++)
            {
                ushort tempShort = arryAdd[i];
                tempShort += (ushort)(tempShort << i32Entry);
                // tempShort holds the byte in both halves (b + b * 256), and shifting right by 8 -
                // 4 % 8 = 4 and keeping the low byte rotates it by four bits, swapping its
                // nibbles; for example 0x1F becomes 0x1F1F, then 0x01F1, then 0xF1. Applying the
                // same step twice gives back the original byte.
                arryAdd[i] = (byte)(tempShort >> (i32Entry - m % i32Entry));
            }

            //拷贝显示数据，包含加密数据
            Array.Copy(arryAdd, 0, tempArry, buffer.Length, arryAdd.Length);
            // After this assignment the caller's variable refers to the new, longer array; the
            // array that was passed in is not modified.
            buffer = tempArry;
        }


        private void textBox_FailedCnt_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void textBox_PassedCnt_LostFocus(object sender, RoutedEventArgs e)
        {

        }


        private void slider_WOutMax_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        /// <summary>
        /// Shows 1.5 * (value + 1), so 0 displays 1.5 and 3 displays 6; always returns 0.
        /// </summary>
        private int HandleAlignDutyDisplay(byte byAlignDuty)
        {
            float fVal = (float)(1.5 * (byAlignDuty + 1));

            textBlock_AlignDuty.Text = fVal.ToString();
            return 0;
        }

        /// <summary>
        /// Shows 0.2048 * (value + 1) with two decimals, for example 9 gives 2.048 and displays
        /// 2.05; always returns 0.
        /// </summary>
        private int HandleAlignTimeDisplay(byte byAlignTime)
        {
            float fVal = (float)(0.2048 * (byAlignTime + 1));

            textBlock_AlignTime.Text = fVal.ToString("#0.00");
            return 0;
        }

        private void slider_XMax_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider sld = sender as Slider;
            // The slider value is truncated to a byte; the model keeps that byte and the display
            // uses the 50/64 scale with the speed-mode conversion.
            byte x_Max = (byte)sld.Value;

            m_sMotorParamCfg.m_sTargetSpdCurve.byX_Max = x_Max;
            HandleTxtBlkCurveDisplay(textBlock_XMax, x_Max, 50, 64, true);
        }

        private void slider_XON0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Stored as a byte and shown with a 25/32 scale and no speed-mode conversion, so for
            // example 32 displays 25.00.
            ushort x = (ushort)slider_XON0.Value;
            m_sMotorParamCfg.m_sTargetSpdCurve.byXON0 = (byte)x;
            HandleTxtBlkCurveDisplay(textBlock_XON0, x, 25, 32, false);
        }

        private void slider_XON_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ushort x = (ushort)slider_XON.Value;
            m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON = (byte)x;
            HandleTxtBlkCurveDisplay(textBlock_XON, x, 50, 64, true);
        }

        /// <summary>
        /// Scales the raw value by wFactor1 / wFactor2; when bl is set and comboBox_SpdCtrlMD is at
        /// index 0 the result is also divided by 100 and multiplied by 4.5 * 10 / 7. Example with
        /// 50/64 and raw 64: 50.00 in other modes, and 0.5 * 45 / 7 = 3.21 at index 0. Each path
        /// ends by redrawing the curve through HandleCtrlModeCurveShow, and the method returns 0.
        /// </summary>
        private int HandleTxtBlkCurveDisplay(TextBlock txbBlk, ushort wWOutMaxVal, ushort wFactor1, ushort wFactor2, bool bl)
        {
            float fDenominator, fnumerator, fVal;
            fDenominator = wFactor2;
            fnumerator = wFactor1 / fDenominator;
            fVal = (float)(fnumerator * wWOutMaxVal);
            if (bl)
            {
                // Because the mode is read from the combo box itself, a change of speed mode has
                // to be followed by a new call here, as comboBox_SpdCtrlMD_SelectionChanged does.
                if (comboBox_SpdCtrlMD.SelectedIndex == 0)
                {
                    float fLbVal = 45f / 10;//芯片公司提供的

                    fVal = fVal / 100;
                    float fLbPWMOutOffset_FB2 = (float)((fVal * fLbVal * 10) / 7);
                    txbBlk.Text = string.Format("{0:F2}", fLbPWMOutOffset_FB2);
                }
                else
                {
                    txbBlk.Text = string.Format("{0:F2}", fVal);
                }
            }
            else
                txbBlk.Text = string.Format("{0:F2}", fVal);

            HandleCtrlModeCurveShow();
            return 0;
        }

        /// <summary>
        /// Uses a fixed 0.78125 scale with no mode handling, so 128 displays 100.00; it also
        /// redraws the curve.
        /// </summary>
        private int HandleTxtBlkCurveDisplay(TextBlock txbBlk, ushort wWOutMaxVal)
        {
            float fVal;
            fVal = (float)(0.78125 * wWOutMaxVal);

            txbBlk.Text = string.Format("{0:F2}", fVal);

            HandleCtrlModeCurveShow();
            return 0;
        }


        private void comboBox_FanDaBeiShu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // These selection handlers store the combo's item index itself as the setting; an
            // index of -1 (no selection) becomes 255 after the byte cast.
            m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu = (byte)comboBox_FanDaBeiShu.SelectedIndex;
        }

        private void comboBox_SMPMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 occurs when the selection is cleared; the event is marked handled and the
            // stored mode stays as it was.
            if (comboBox_SMPMode.SelectedIndex == -1)
            {
                e.Handled = true;
                return;
            }
            byte byIndex = (byte)comboBox_SMPMode.SelectedIndex;

            ComboBox combo = sender as ComboBox;
            byIndex = (byte)combo.SelectedIndex;



            // Indices 0 and 1 are stored as they are, index 2 is stored as 4, and any higher index
            // is refused by moving the selection back to 1, which raises this handler again and
            // stores 1.
            if (byIndex <= 1)//推荐使用BEMF FLUX 模式
                m_sMotorParamCfg.m_sFocParamCfg.bySMPMode = byIndex;
            else
            {
                if (byIndex == 2)
                    m_sMotorParamCfg.m_sFocParamCfg.bySMPMode = (byte)(byIndex + 2);
                else
                    comboBox_SMPMode.SelectedIndex = 1;
            }

        }

        private void comboBox_ContrlMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The mode is stored before the display helpers run because HandleSpdCtrlShow reads
            // byControlMode from m_sMotorParamCfg to pick the waveform label.
            m_sMotorParamCfg.m_sStartCfg.byControlMode = (byte)comboBox_ContrlMode.SelectedIndex;

            HandleSpdCtrlShow(m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd);
            byte byControlMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            HandleCurveCfgSpeedDisplay(byControlMode);
        }

        private void comboBox_RPDAlign_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // HandleAlignDisplay updates the alignment controls for the value just stored.
            m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn = (byte)comboBox_RPDAlign.SelectedIndex;

            HandleAlignDisplay(m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn);
        }

        private void comboBox_FaultRestoreTimes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sProtectCfg.byFaultRecovTimes = (byte)comboBox_FaultRestoreTimes.SelectedIndex;
        }

        private void comboBox_SpdCtrlMD_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stored first so HandleSpdCtrlShow sees the new mode.
            m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd = (byte)comboBox_SpdCtrlMD.SelectedIndex;
            byte bySpdCtrlMd = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
            HandleSpdCtrlShow(bySpdCtrlMd);
            // Both branches recompute the XON and XMax texts because HandleTxtBlkCurveDisplay
            // reads comboBox_SpdCtrlMD itself: index 0 gets the converted value with the unit
            // label V, every other index the scaled value with %.
            if (bySpdCtrlMd == 0)
            {
                ushort xMOnVal = (ushort)slider_XON.Value;
                ushort xMaxVal = (ushort)slider_XMax.Value;
                HandleTxtBlkCurveDisplay(textBlock_XON, xMOnVal, 50, 64, true);
                HandleTxtBlkCurveDisplay(textBlock_XMax, xMaxVal, 50, 64, true);

                label_XON_Percent.Content = "V";
                label_XMax.Content = "V";
            }
            else
            {
                ushort xMOnVal = (ushort)slider_XON.Value;
                ushort xMaxVal = (ushort)slider_XMax.Value;
                HandleTxtBlkCurveDisplay(textBlock_XON, xMOnVal, 50, 64, true);
                HandleTxtBlkCurveDisplay(textBlock_XMax, xMaxVal, 50, 64, true);

                label_XON_Percent.Content = "%";
                label_XMax.Content = "%";
            }
        }
        private void comboBox_StartClk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sOhterCfg.byStartClk = (byte)comboBox_StartClk.SelectedIndex;
        }

        private void comboBox_FgDiv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sOhterCfg.byFgDiv = (byte)comboBox_FgDiv.SelectedIndex;
        }

        private void comboBox_FgMul_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sOhterCfg.byFgMul = (byte)comboBox_FgMul.SelectedIndex;
        }

        private void comboBox_FgRdMd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sOhterCfg.byFgRdMd = (byte)comboBox_FgRdMd.SelectedIndex;
        }

        private void comboBox_FocDebug12_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS0 = (byte)comboBox_FocDebug12.SelectedIndex;
        }

        private void comboBox_FocDebug34_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS1 = (byte)comboBox_FocDebug34.SelectedIndex;
        }
        /// <summary>
        /// Sets the hysteresis radio texts, the top label and the waveform label from the
        /// speed-control mode and the stored control mode; always returns 0.
        /// </summary>
        private int HandleSpdCtrlShow(byte bySpdCtrlMd)
        {
            string strPWM = "";
            string strRPMOrPWR = "";
            byte byControlMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;//目标控制信号类型
            if (bySpdCtrlMd == 0 || bySpdCtrlMd == 1)
            {
                radioButton_PwmOnOffhys0.Content = "0.8%";
                radioButton_PwmOnOffhys1.Content = "1.6%";
                strPWM = "PWM:";
            }
            else
            {//clock or power proportion 
                // Between this block and the next, the direction radios end up enabled for every
                // mode; this method never disables them.
                radioBtn_MotorDirDis.IsEnabled = true;
                radioBtn_MotorDirEn.IsEnabled = true;
            }

            // This block runs after the one above, so only mode 3 ends with the Hz texts and
            // "CLOCK:". Every other mode ends with "0.8%"/"1.6%" and "PWM:".
            if (bySpdCtrlMd == 3)
            {//config clock or pulse input 
                radioButton_PwmOnOffhys0.Content = "8 Hz";
                radioButton_PwmOnOffhys1.Content = "20 Hz";
                strPWM = "CLOCK:";
            }
            else
            {
                radioBtn_MotorDirDis.IsEnabled = true;
                radioBtn_MotorDirEn.IsEnabled = true;

                radioButton_PwmOnOffhys0.Content = "0.8%";
                radioButton_PwmOnOffhys1.Content = "1.6%";
                strPWM = "PWM:";
            }

            //波形描述
            switch (byControlMode)
            {
                case 0:
                    strRPMOrPWR = "OutDuty:";
                    break;
                case 1:
                    strRPMOrPWR = "CUR:";
                    break;
                case 2:
                    strRPMOrPWR = "RPM:";
                    break;
                case 3:
                    strRPMOrPWR = "POWER:";
                    break;
                default:
                    break;
            }

            labelPWM.Content = strPWM;
            labelRPM.Content = strRPMOrPWR;

            return 0;

        }
        private void radioBtn_SPIDebugDis_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void radioBtn_SPIDebugEn_Checked(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Has no effect and always returns 0.
        /// </summary>
        private int HandleSpiDebug(byte bySpiDebug)
        {
            //@2014/6/10:取消寄存器
            return 0;
        }

        //初始化APDebugger中的*.dll中本身自带的*.conf
        public bool InitUserConfig(string strConfigFile)
        {
            // Paths are built by joining strings onto the current directory, so strConfigFile has
            // to begin with a backslash, as the conf path in PluginUSBDevice does. The method
            // returns true only when the DLL initialization succeeds and nothing throws.
            try
            {
                string strLibConfigFile = "";
                strLibConfigFile = System.Environment.CurrentDirectory + "\\conf\\FS9236AS_Debugger.ini"; //装载apupg工具所需要的ini
                // m_strFilePath is assigned before the DLL call, so it changes even when
                // initialization then fails.
                m_strFilePath = System.Environment.CurrentDirectory + "\\log\\FS9236AS_OnoffTest.xls";     //可以选择存放文件的路劲，当跑脚本测试Onoff时需要复制EXCEL
                string strCfgFile = System.Environment.CurrentDirectory + strConfigFile;                    //装载modulecode的conf文件
                // pfnStatusCallback is handed to the DLL together with the ini and conf paths.
                bool isInitSuccess = DllDebuggerAPI.DLL_GPL32DownloaderInitialize(strLibConfigFile, strCfgFile, pfnStatusCallback);
                if (!isInitSuccess) //若返回失败则直接退出
                    return false;
                // _strCurPath keeps the relative path only after a successful initialization.
                _strCurPath = strConfigFile;
            }
            catch (Exception exMsg)
            {
                // An exception is shown and, like an explicit false from the DLL, leads to false.
                System.Windows.MessageBox.Show(exMsg.Message);
                System.Windows.MessageBox.Show("load dll failed.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// SourceInitialized is the first point where the window has a Win32 handle, so the message
        /// hook is attached here; without it WndProc never receives device-change messages.
        /// </summary>
        private void win_SourceInitialized(object sender, EventArgs e)
        {
            HwndSource hsrc = PresentationSource.FromVisual(this) as HwndSource;
            if (hsrc != null)
            {
                hsrc.AddHook(WndProc);
            }
        }

        /// <summary>
        /// Acts only on WM_DEVICE_CHANGE. The switch sets a provisional i32Flag, but after a
        /// successful enumeration the DLL device count replaces it: a count above 0 means 1
        /// (inserted), otherwise 2 (removed). If enumeration fails the method returns with the
        /// provisional flag still set. EnumDevice reads i32Flag, which is reset to 0 afterwards.
        /// handled is never set and IntPtr.Zero is returned, so the message keeps going to other
        /// handlers; exceptions are shown in a message box and not rethrown.
        /// </summary>
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (WM_DEVICE_CHANGE == msg)
                {
                    int event_ = wParam.ToInt32();
                    OutputDebugString(event_.ToString());//调试过程确认事件参数可用
                    i32Flag = 0;
                    switch (event_)
                    {
                        case DBT_DEVICEARRIVAL:  // 设备接入
                            DriveInfo[] dirs = DriveInfo.GetDrives();
                            foreach (DriveInfo dir in dirs)
                            {
                                // Arrival sets 1 only if some drive is removable; other arrivals
                                // keep 0 until the device count below decides.
                                if (dir.DriveType == DriveType.Removable) //DriveType 枚举中可知还有CDRom类型  
                                {
                                    i32Flag = 1;                            //设备连入标识
                                    break;
                                }
                            }
                            break;

                        case DBT_DEVICEREMOVECOMPLETE: // 设备移除
                            i32Flag = 0x2;                                  //设备拔出标识
                            break;
                    }

                    if (!DllDebuggerAPI.DLL_GPL32DownloaderEnumerateDevices())
                        return IntPtr.Zero;                                 //枚举失败

                    Int32 iDevCount = DllDebuggerAPI.DLL_GPL32DownloaderGetDeviceCount();  //当前连接的设备数量
                    if (iDevCount > 0)
                        i32Flag = 0x1;                                      //设备数量大于0, 表示有设备插入
                    else
                        i32Flag = 0x2;                                      //插入数量为0, 表示已脱开设备

                    // The 30 ms pause runs on the UI thread before the device list is reconciled.
                    System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(30));
                    EnumDevice();                                           //更新界面设备数量状态
                    i32Flag = 0x0;                                          //发送完更新Flag重新标记为0
                }

            }
            catch (Exception exMsg)
            {
                System.Windows.MessageBox.Show(exMsg.Message);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Reconciles the DLL device list with arrDeviceSN, arrPortMapInfo and m_DevList, which are
        /// kept parallel so that one index in each describes the same device. What it does depends
        /// on i32Flag from WndProc: 1 attaches a device, 2 detaches those in arrPulloutDeviceSN,
        /// and any value runs the serial reconciliation when the DLL count is lower. Returns false
        /// when enumeration, serial lookup, port lookup or plugin fails.
        /// </summary>
        public bool EnumDevice()
        {
            bool bRet = DllDebuggerAPI.DLL_GPL32DownloaderEnumerateDevices();
            if (!bRet)
                return false;                   //没有能得到设备

            int wDeviceCount = DllDebuggerAPI.DLL_GPL32DownloaderGetDeviceCount();

            int s32Ret = 0;
            int s32ListDevCount = System.Linq.Enumerable.Count(arrDeviceSN);

            // An insert with a device already listed, or a removal with nothing listed, has
            // nothing to do and returns true at once.
            if (i32Flag == 1)
            {

                if (s32ListDevCount > 0)
                    return true;
            }

            if (i32Flag == 2)
            {
                if (s32ListDevCount <= 0)
                    return true;
            }

            StringBuilder pszDevSN = new StringBuilder();
            pszDevSN.Capacity = 50;
            // When the DLL reports fewer devices than are listed, serials that differ from the DLL
            // serial at index i are moved to arrPulloutDeviceSN and dropped from arrDeviceSN,
            // together with the arrPortMapInfo entry at j, where j counts the matching serials
            // seen before it in this pass. The hub and port of the dropped entry are left in
            // m_wHubIndex and m_wPortIndex.
            if (wDeviceCount < s32ListDevCount)
            {
                for (int i = 0; i < s32ListDevCount; i++)
                {
                    s32Ret = DllDebuggerAPI.DLL_GPL32DownloaderGetDeviceSerial(i, pszDevSN);

                    int j = 0;

                    // Walking a ToArray copy lets the loop remove entries from arrDeviceSN as it
                    // goes.
                    foreach (string TempInfo in arrDeviceSN.ToArray())
                    {
                        if (TempInfo.CompareTo(pszDevSN.ToString()) == 0)
                        {
                            j++;
                        }
                        else
                        {
                            arrPulloutDeviceSN.Add(TempInfo);
                            arrDeviceSN.Remove(TempInfo);

                            m_wHubIndex = System.Linq.Enumerable.ElementAt(arrPortMapInfo, j).wHubIndex;
                            m_wPortIndex = System.Linq.Enumerable.ElementAt(arrPortMapInfo, j).wPortIndex;

                            arrPortMapInfo.RemoveAt(j);
                        }
                    }
                }


            }

            if (i32Flag == 1)
            {
                // The i > 0 check limits each call to the first DLL device, and a first list entry
                // that is not WS_IDLE skips it.
                for (int i = 0; i < wDeviceCount; i++)
                {
                    if (i > 0)
                        break;

                    if (m_DevList.Count > 0 && System.Linq.Enumerable.ElementAt(m_DevList, i).DevWorkState != CDevListItemData.WORKER_STATE.WS_IDLE)
                        continue;

                    CDevListItemData newItem = new CDevListItemData();//设备初始化后进入第一忙状态
                    try
                    {
                        // pszDevSN is reused across calls; if this call throws, "fail" is appended
                        // and the resulting text is what gets listed as the serial.
                        s32Ret = DllDebuggerAPI.DLL_GPL32DownloaderGetDeviceSerial(i, pszDevSN);
                        if (pszDevSN == null || pszDevSN.Length == 0)
                            return false;//获设备信息失败
                    }
                    catch (Exception)
                    {
                        pszDevSN.Append("fail");
                    }

                    //HUB序列物理 port
                    // Looked up before the serial is listed, so a failure leaves the lists in step.
                    DllDebuggerAPI.S_DevMapInfo ustInfo = new DllDebuggerAPI.S_DevMapInfo();
                    // The port lookup runs before anything is listed, so a failure here returns
                    // false with all three lists unchanged.
                    if (!DllDebuggerAPI.DLL_GPDwnLibGetUSBPortInfoByIdx(i, ref ustInfo))
                        return false;

                    newItem.DevWorkState = CDevListItemData.WORKER_STATE.WS_READY;
                    // Serial, list item and port info are appended in this order with no return
                    // between them, which keeps the three lists the same length.
                    arrDeviceSN.Add(pszDevSN.ToString());
                    newItem.m_strDevSN = pszDevSN.ToString();

                    m_DevList.Add(newItem);

                    arrPortMapInfo.Add(ustInfo);

                    //连入设备
                    bRet = PluginUSBDevice(pszDevSN.ToString(), ustInfo.wHubIndex, ustInfo.wPortIndex);
                    if (!bRet)
                        return false;

                    //状体栏更新
                    statusBar1.Items.Clear();

                    TextBlock tb2 = new TextBlock();
                    tb2.Text = "Device:";
                    tb2.Width = 50;
                    tb2.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    statusBar1.Items.Add(tb2);

                    TextBlock tb2a = new TextBlock();
                    tb2a.Text = "Connected";
                    tb2a.Width = 70;
                    tb2a.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    tb2a.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                    statusBar1.Items.Add(tb2a);

                    TextBlock tb3 = new TextBlock();
                    tb3.Text = "Elaps Time:";
                    tb3.Width = 80;
                    statusBar1.Items.Add(tb3);

                    TextBlock tb4 = new TextBlock();
                    tb4.Text = "00:00:00";
                    tb4.Width = 80;
                    statusBar1.Items.Add(tb4);

                    //红绿状态灯
                    Ellipse eclpse1 = new Ellipse();
                    eclpse1.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                    eclpse1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    eclpse1.Width = 12;
                    eclpse1.Height = 12;
                    eclpse1.Fill = flagEllipse.Background;
                    statusBar1.Items.Add(eclpse1);

                    TextBlock tb5 = new TextBlock();
                    tb5.Width = 80;
                    tb5.Text = lblMessage.Content.ToString();
                    statusBar1.Items.Add(tb5);
                    TextBlock tb6 = new TextBlock();
                    tb6.Text = "All rights reserved.@" + "2021" + " Selmerel Tech.";
                    statusBar1.Items.Add(tb6);

                    // Only the ID buttons are enabled here; the other buttons switched off on
                    // removal are not switched back on by this method.
                    btn_ReadID.IsEnabled = true;
                    btn_WriteID.IsEnabled = true;

                    m_bFindDev = true;
                }
            }
            else if (i32Flag == 2)
            {//断开设备
                if (arrPulloutDeviceSN.Count > 0)
                {
                    foreach (string TempInfo in arrPulloutDeviceSN)
                    {
                        for (int j = 0; j < m_DevList.Count; j++)
                        {
                            // Each pulled-out serial is matched against m_DevList by exact string
                            // comparison.
                            if (System.Linq.Enumerable.ElementAt(m_DevList, j).m_strDevSN.CompareTo(TempInfo) == 0)
                            {
                                // A device in WS_DOINGTASK is waited on in a loop until its state
                                // reads WS_ENDEDTASK, then released and removed; this path does
                                // not rebuild the status bar.
                                if (System.Linq.Enumerable.ElementAt(m_DevList, j).DevWorkState == CDevListItemData.WORKER_STATE.WS_DOINGTASK)
                                {
                                    //拔出设备时根据任务状态做一定释放
                                    while (System.Linq.Enumerable.ElementAt(m_DevList, j).DevWorkState != CDevListItemData.WORKER_STATE.WS_ENDEDTASK)
                                    {//等待工作完成
                                    }

                                    PulloutUSBDevice(TempInfo);

                                    m_DevList.RemoveAt(j);
                                }
                                else
                                {
                                    // A device in any other state is released and removed at once,
                                    // and the status bar, motor and fault status, speed and status
                                    // lamp are set to their disconnected values.
                                    PulloutUSBDevice(TempInfo);

                                    m_DevList.RemoveAt(j);

                                    //状体栏更新
                                    statusBar1.Items.Clear();

                                    TextBlock tb2 = new TextBlock();
                                    tb2.Text = "Device:";
                                    tb2.Width = 50;
                                    statusBar1.Items.Add(tb2);
                                    TextBlock tb2a = new TextBlock();
                                    tb2a.Text = "Disconnected";
                                    tb2a.Width = 80;
                                    statusBar1.Items.Add(tb2a);
                                    TextBlock tb3 = new TextBlock();
                                    tb3.Text = "Elaps Time:";
                                    tb3.Width = 80;
                                    statusBar1.Items.Add(tb3);
                                    TextBlock tb4 = new TextBlock();
                                    tb4.Text = "00:00:00";
                                    tb4.Width = 80;
                                    statusBar1.Items.Add(tb4);
                                    //红绿状态灯
                                    Ellipse eclpse1 = new Ellipse();
                                    eclpse1.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                    eclpse1.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                    eclpse1.Width = 12;
                                    eclpse1.Height = 12;
                                    eclpse1.Fill = Brushes.Gray;
                                    statusBar1.Items.Add(eclpse1);

                                    m_byMotorStatus = 0;
                                    m_byFaultStatus = 0;
                                    m_byFaultStatus2 = 0;
                                    m_wRunningSpeed = 0;
                                    BrushConverter brushConverter = new BrushConverter();
                                    Brush brush = (Brush)brushConverter.ConvertFromString("#FFb2b5b7");
                                    flagEllipse.BorderBrush = brush;
                                    flagEllipse.Background = Brushes.Gray;
                                    TextBlock tb5 = new TextBlock();
                                    tb5.Width = 80;
                                    textBox_MotorStatus.Text = "0x" + m_byMotorStatus.ToString("X2");
                                    StringBuilder sb = new StringBuilder();
                                    sb.Capacity = 30;
                                    // The status text comes from motor status 0 through
                                    // GetMotorStatusByIndex and is shown both in lblMessage and in
                                    // the status bar.
                                    GetMotorStatusByIndex(sb, m_byMotorStatus);
                                    lblMessage.Content = sb.ToString();
                                    tb5.Text = lblMessage.Content.ToString();
                                    statusBar1.Items.Add(tb5);
                                    TextBlock tb6 = new TextBlock();
                                    tb6.Text = "All rights reserved.@" + "2021" + " Selmerel Tech.";
                                    statusBar1.Items.Add(tb6);


                                }
                            }
                        }
                    }
                }

                // After a removal pass these buttons are disabled and m_bFindDev cleared, whether
                // or not any listed device matched.
                btnDebug.IsEnabled = false;
                btnStartBw.IsEnabled = false;
                btn_ReadID.IsEnabled = false;
                btn_WriteID.IsEnabled = false;
                btn_OnOffTest.IsEnabled = false;

                m_bFindDev = false;

            }

            return true;
        }

        /// <summary>
        /// Selects the device by serial in the DLL, then loads the fixed debugger conf through
        /// InitUserConfig; false from either step is returned as false.
        /// </summary>
        private bool PluginUSBDevice(string lpszDeviceSN, System.UInt16 wHubIndex, System.UInt16 wPortIndex)
        {
            bool bRet = false;

            bRet = DllDebuggerAPI.DLL_GPL32DownloaderSelectDevice(lpszDeviceSN);
            if (!bRet)
                return false;               //选择设备失败

            string strConfigFile = "\\conf\\FS9236AS_Debugger.conf";//每一款debugger工具，需要同命名  
            bRet = InitUserConfig(strConfigFile);
            if (!bRet)
                return false;             //HSC初始化失败(DLL读写CONF文件失败)

            return bRet;
        }

       
    }
}
#pragma warning restore 1591
