/*
 * Builds the duty-to-output control curve from the motor settings in m_sMotorParamCfg and from
 * numbers shown or typed in a few text controls. HandleCtrlModeCurveShow swaps whatever sits in
 * gridCLCurve for a new NormalDrawingElement8215ClsLp and hands it the control flags and a target
 * value. It then fills the element's paired m_fTableCurveDuty and m_fTableCurvesRPM arrays with a
 * point table. The table is picked by the control mode and by the off-disable, 98% and
 * reverse-polarity flags. Each control-mode branch also sets the element's stop-table fields, and
 * the method ends by copying every table slot into m_fTableCurveXList and m_fTableCurveYList.
 */
using System;
using System.Windows;                                 // 使用MessageBox函数需要引用
using System.Windows.Controls;
using System.Windows.Media.Animation;                 // 标尺的动画
using System.Runtime.CompilerServices;
using System.Timers;

namespace FT8101Debugger
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Redraws the control curve and always returns 0, so failures surface only as exceptions,
        /// such as a FormatException from the text parsing below. The work runs in one pass: read
        /// settings, derive bounds, configure the element, choose a point table, set the stop
        /// fields, then mirror the table into the window's lists. Each call discards the previous
        /// drawing element, so repeated calls leave one curve element in the grid.
        /// </summary>
        private int HandleCtrlModeCurveShow()
        {
            // A new element is made on every call, so any table slot not written by the chosen
            // branch keeps this element's starting value rather than a value left from an earlier
            // curve.
            NormalDrawingElement8215ClsLp pDraw = new NormalDrawingElement8215ClsLp();

            // ---10P3*3 for debugger
            
            gridCLCurve.Children.Clear();
            // The element is attached before its tables are filled. Because this method touches
            // gridCLCurve it runs on the UI thread, and WPF does not lay out or render the element
            // until the method has returned with all tables, flags and stop fields set.
            gridCLCurve.Children.Add(pDraw);

            // These are fixed stop-table values shared by all four control-mode branches. wMinV
            // becomes wStopVLow and wMinVTChange becomes wStopVRange, and no setting or text field
            // changes them.
            UInt16 wMinVTChange = 1440;
            UInt16 wMinV = 360;
            byte wDeltaV = 1;
            // This hysteresis value is copied unchanged into fStopSminDutyHyster in every branch.
            float fStopSminDutyHyster = 12f;

            // The sum wMinV + wMinVTChange is 360 + 1440 = 1800 and is stored as wStopVLowVRange.
            // Both operands are constants, so the UInt16 cast cannot wrap.
            UInt16 wMaxTchange = (UInt16)(wMinV + wMinVTChange);
            byte byDutySminHysterAllVrangeVt = (byte)(fStopSminDutyHyster + wDeltaV);
            float fStopVLowVRangeMaxTChange = (float)(wMaxTchange * 1.25);

            // The count stays 0 unless a mode 1, mode 3 or final-branch shape sets it, and only
            // the two SetPointCount calls read it.
            int nNeedModifyCurvePointCount = 0;

            // This is the top-level selector. Modes 0x00, 0x01 and 0x03 each have their own
            // branch, and every other value, 0x02 included, takes the final branch that plots
            // speed.
            byte byControlMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            // This flag picks between the two curve families. In mode 0, a value of 0 gives the
            // curve a zero-output segment below fXOn. In the other modes, exactly 1 leaves that
            // segment out and any other value keeps it.
            byte byPwmOffDis = m_sMotorParamCfg.m_sOhterCfg.byPwmOffDis;
            // This flag is tested against 1 only in modes 1, 3 and the final branch; in mode 0 it
            // only goes to SetCtrlCurveParam. It can change the last Y value in mode 1 and the
            // final branch. In modes 3 and the final branch it decides whether SetYMaxSel is
            // called, and together with the 98% flag whether SetPointCount is called.
            byte byCurveEnSpd = m_sMotorParamCfg.m_sOhterCfg.byCurveEnSpd;
            // A non-zero value means reversed polarity. Every duty is mirrored as fXMaxChange
            // minus the value, so a point that would sit at duty 10 is plotted at 90.
            byte byPwmRevEn = m_sMotorParamCfg.m_sOhterCfg.byPwmRevEn;
            byte byXON0 = m_sMotorParamCfg.m_sTargetSpdCurve.byXON0;
            byte byX_ON = m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON;
            // fMinSpeedVol and fMaxSpeedVol are the Y limits only for control mode 0.
            float fMinSpeedVol = m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol;
            float fMaxSpeedVol = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol;
            // wMinSpeed and wMaxSpeed supply the final branch's Y values. wMaxSpeed also feeds
            // wMaxSpeed_1 and that branch's stop-range maximum.
            UInt32 wMinSpeed = m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed;
            UInt32 wMaxSpeed = m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed;
            // The power limits are read only by the mode 0x03 tables and its stop-range maximum.
            float fMinPower = m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower;
            float fMaxPower = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower;
            // The current limits are used only by mode 0x01, where fMaxCurrent also sets fYMax_1
            // and the stop-range maximum.
            float fMinCurrent = m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent;
            float fMaxCurrent = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent;

            // This stays at 0, which makes fLeftYMax_1 and wLeftMaxSpeed zero below and is the
            // value handed to SetYMaxSel. With 0, neither derived end value is reduced by any
            // step.
            byte byYMaxSel = 0;
            byte byX_Max = m_sMotorParamCfg.m_sTargetSpdCurve.byX_Max;
            // When it is set (exactly 1 in modes 1, 3 and the final branch, non-zero in mode 0),
            // every shape gains one extra flat point at fXMax98, just before the full-scale end.
            byte byPwmX98En = m_sMotorParamCfg.m_sTargetSpdCurve.byPwmX98En;

            byte byY_ON = m_sMotorParamCfg.m_sTargetSpdCurve.byY_ON;
            byte byY_25 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_25;
            byte byY_50 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_50;
            byte byY_75 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_75;
            // The XON0, XON and XMax duties come from the text shown in these controls, not from
            // the byte fields read above. float.Parse uses the current culture and throws
            // FormatException on empty or non-numeric text. That ends the method after the new,
            // unfilled element has already replaced the old one in the grid.
            float fXOn0 = float.Parse(textBlock_XON0.Text);
            // fXOn0 is read for every mode, but only the tables of modes 1, 3 and the final branch
            // place points at it; mode 0 curves begin their step at fXOn.
            float fXOn = float.Parse(textBlock_XON.Text);
            float fY25Speed = (float)(byYMaxSel * 0.78125);
            string strY25Speed = string.Format("{0:F3}", fY25Speed);
            fY25Speed = float.Parse(strY25Speed);
            fY25Speed = (float)(100 - fY25Speed);
            // The shapes below assume fXOn0 <= fXOn <= fXMax <= 98. All three values are used as
            // entered, and nothing here reorders or clamps them.
            float fXMax = float.Parse(textBlock_XMax.Text);      
            // This is full-scale duty, 100. It is the right end of every non-reversed curve and
            // the value reversed curves subtract from.
            float fXMaxChange = 100f;              
            // Full scale times 0.98 is computed in double, narrowed to float and rounded to two
            // decimals, giving 98. Reversed curves place this point at 100 - 98 = 2.
            float fXMax98 = (float)(fXMaxChange * 0.98);
            fXMax98 = (float)Math.Round(fXMax98, 2);
            // This is a per-step current reduction scaled by byYMaxSel, 2.5% of fMaxCurrent; for
            // fMaxCurrent = 2 it is 0.05.
            float fGain_YMax_1 = (float)(fMaxCurrent * 0.025);//定速，开环YMax_1电流
            float fLeftYMax_1 = (float)(byYMaxSel * fGain_YMax_1);
            // fYMax_1 is 1.1 * fMaxCurrent minus byYMaxSel steps. With fMaxCurrent = 2 and
            // byYMaxSel = 0, the steps trace 0.2 allowance, 2.2 raised value, 0 reduction, so
            // fYMax_1 = 2.2. It becomes the last Y of mode 1 curves when byCurveEnSpd and
            // byPwmX98En are both 1.
            float fLeftYMaxDutyTotal = (float)(fMaxCurrent * 0.1);
            float fLeftYMaxDuty = fMaxCurrent + fLeftYMaxDutyTotal;
            float fYMax_1 = fLeftYMaxDuty - fLeftYMax_1;
            // Speed is handled the same way in UInt16 steps, and each cast truncates. For
            // wMaxSpeed = 3000 the step is 46 (from 46.875) and the allowance is 187 (from 187.5).
            // That gives wMaxSpeedDuty 3187 and, with byYMaxSel = 0, wMaxSpeed_1 = 3187.
            UInt16 wGain_MaxSpeed = (UInt16)(wMaxSpeed * 0.015625);
            UInt16 wLeftMaxSpeed = (UInt16)(byYMaxSel * wGain_MaxSpeed);
            UInt16 wMaxSpeedTotal = (UInt16)(wMaxSpeed * 0.0625);
            // The sum is formed in 32 bits and then cut to 16 bits. It stays correct only while
            // wMaxSpeed is at most 61680 (61680 + 3855 = 65535); wMaxSpeed = 61681 gives 61681 +
            // 3855 = 65536, which wraps to 0.
            UInt16 wMaxSpeedDuty = (UInt16)(wMaxSpeed + wMaxSpeedTotal);
            // wMaxSpeed_1 is used only as the last Y of final-branch curves when byCurveEnSpd and
            // byPwmX98En are both 1.
            UInt16 wMaxSpeed_1 = (UInt16)(wMaxSpeedDuty - wLeftMaxSpeed);
            // This comes from an editable text box and follows the same culture and
            // FormatException rules as the fields above. It reaches the element only through
            // SetFlY.
            float fTagetSpeed = float.Parse(textBox_MaxSpeed.Text);

            // This value goes only to InitEfuseBuffer below, and no table branch in this method
            // tests it.
            byte bySpdCtrlMd = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;//选择恒速还是定速

            // ---数据赋值
            pDraw.SetCtrlCurveParam(byCurveEnSpd, byPwmX98En,
                                    byPwmRevEn, (float)fXMax, (float)fXMax98);//把一些控制变量进行赋值
            // This runs after SetCtrlCurveParam and before any table write. The mode byte passed
            // in is the same one that selects the branch below. bySpdCtrlMd widens through uint to
            // int, so its value from 0 to 255 is kept unchanged.
            pDraw.InitEfuseBuffer(byPwmOffDis, byControlMode, (int)(uint)bySpdCtrlMd);
            // The typed target value goes to the element on its own, apart from the point tables.
            pDraw.SetFlY(fTagetSpeed);
          
            // ---图像曲线数据存储
            if (byControlMode == 0x00) //外部3P3线
            {   //标尺使用10P3的坐标系
                // In mode 0 with byPwmOffDis == 0, Y holds at 0 from duty 0 to fXOn and then steps
                // to fMinSpeedVol at the same duty. The vertical edge comes from repeating one
                // duty with two Y values.
                if (byPwmOffDis == 0)
                {
                    // With normal polarity the points are written in rising duty order.
                    if (byPwmRevEn == 0)
                    {
                        //CurevePoint Table in 10P3*3
                        pDraw.m_fTableCurveDuty[0] = 0f;
                        // Worked shape with fXOn = 10, fXMax = 90, Y from 20 to 100 and no 98%
                        // point: (0,0), (10,0), (10,20), (90,100), (100,100), five entries in
                        // slots 0 to 4.
                        pDraw.m_fTableCurvesRPM[0] = 0f;

                        // Slot 1 ends the zero segment at fXOn.
                        pDraw.m_fTableCurveDuty[1] = fXOn;
                        pDraw.m_fTableCurvesRPM[1] = 0f;

                        // Slot 2 repeats the duty of slot 1 with a new Y, forming the step from 0
                        // to fMinSpeedVol at fXOn.
                        pDraw.m_fTableCurveDuty[2] = fXOn;
                        pDraw.m_fTableCurvesRPM[2] = fMinSpeedVol;
                        // The table has five entries without the 98% point and six with it.
                        if (byPwmX98En == 0)
                        { 
                            // Slots 2 and 3 bound the rising part of the curve, from fMinSpeedVol
                            // at fXOn to fMaxSpeedVol at fXMax.
                            pDraw.m_fTableCurveDuty[3] = fXMax;
                            pDraw.m_fTableCurvesRPM[3] = fMaxSpeedVol;

                            // The flat top runs from fXMax to full scale.
                            pDraw.m_fTableCurveDuty[4] = fXMaxChange;
                            pDraw.m_fTableCurvesRPM[4] = fMaxSpeedVol;
                        }   
                        else
                        {  
                            // The first four points match the branch above, and the 98% point is
                            // inserted before the end.
                            pDraw.m_fTableCurveDuty[3] = fXMax;
                            pDraw.m_fTableCurvesRPM[3] = fMaxSpeedVol;

                            // Slot 4 at duty 98 holds the maximum and slot 5 closes the curve at
                            // 100. With fXMax = 90 this gives (90,max), (98,max), (100,max).
                            pDraw.m_fTableCurveDuty[4] = fXMax98;                         
                            pDraw.m_fTableCurvesRPM[4] = fMaxSpeedVol;

                            pDraw.m_fTableCurveDuty[5] = fXMaxChange;
                            pDraw.m_fTableCurvesRPM[5] = fMaxSpeedVol;
                        }
                    }
                    else
                    {  //测试机PWM反相:80007.0281D_FS8101数据手册_20190708
                        // With reversed polarity in mode 0, the normal points are mirrored to 100
                        // - duty and written in reverse order, so duties still rise from slot 0
                        // while Y falls. With fXOn = 10 and fXMax = 90 the table is (0,max),
                        // (10,max), (90,min), (90,0), (100,0).
                        pDraw.m_fTableCurveDuty[0] = 0f;
                        pDraw.m_fTableCurvesRPM[0] = fMaxSpeedVol;
                        if (byPwmX98En == 0)
                        {                           
                            // fXMax maps to 100 - fXMax, where the flat maximum of the reversed
                            // curve ends.
                            pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXMax;
                            pDraw.m_fTableCurvesRPM[1] = fMaxSpeedVol;

                            // The step down happens at the mirrored switch-on duty: the minimum in
                            // slot 2 and zero in slot 3, both at 100 - fXOn.
                            pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn;
                            pDraw.m_fTableCurvesRPM[2] = fMinSpeedVol;

                            pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;
                            pDraw.m_fTableCurvesRPM[3] = 0;

                            // Written as fXMaxChange - 0, so the end mirrors duty 0 and lands at
                            // 100.
                            pDraw.m_fTableCurveDuty[4] = fXMaxChange - 0;
                            pDraw.m_fTableCurvesRPM[4] = 0;
                        }
                        else
                        {
                            // With the 98% point the mirrored order is 2, 100 - fXMax, then 100 -
                            // fXOn twice, then 100, six entries in all.
                            pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXMax98;
                            pDraw.m_fTableCurvesRPM[1] = fMaxSpeedVol;

                            // Slot 2 closes the flat maximum at the mirrored fXMax.
                            pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXMax;
                            pDraw.m_fTableCurvesRPM[2] = fMaxSpeedVol;

                            // Slots 3 and 4 share the mirrored fXOn duty, forming the drop from
                            // fMinSpeedVol to 0.
                            pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;
                            pDraw.m_fTableCurvesRPM[3] = fMinSpeedVol;

                            pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;
                            pDraw.m_fTableCurvesRPM[4] = 0;

                            // Slot 5 ends the reversed curve at duty 100 with Y 0.
                            pDraw.m_fTableCurveDuty[5] = fXMaxChange - 0;
                            pDraw.m_fTableCurvesRPM[5] = 0;
                        }
                    }
                }
                else
                { //PWM2IP禁用
                    // In mode 0 with byPwmOffDis non-zero there is no zero segment. Y sits at
                    // fMinSpeedVol from duty 0 up to fXOn, so each table is one point shorter than
                    // its byPwmOffDis == 0 counterpart.
                    if (byPwmRevEn == 0)
                    {
                        // Worked shape with fXOn = 10 and fXMax = 90: (0,min), (10,min), (90,max),
                        // (100,max).
                        pDraw.m_fTableCurveDuty[0] = 0f;
                        pDraw.m_fTableCurvesRPM[0] = fMinSpeedVol;

                        // Slot 1 ends the flat minimum. No second point at this duty is needed
                        // because Y does not change here.
                        pDraw.m_fTableCurveDuty[1] = fXOn;
                        pDraw.m_fTableCurvesRPM[1] = fMinSpeedVol;

                        // The table has four entries without the 98% point and five with it.
                        if (byPwmX98En == 0)
                        { 
                            // The rise runs from fMinSpeedVol at fXOn to fMaxSpeedVol at fXMax.
                            pDraw.m_fTableCurveDuty[2] = fXMax;
                            pDraw.m_fTableCurvesRPM[2] = fMaxSpeedVol;

                            // The flat maximum runs up to full scale.
                            pDraw.m_fTableCurveDuty[3] = fXMaxChange;
                            pDraw.m_fTableCurvesRPM[3] = fMaxSpeedVol;
                        }
                        else
                        { 
                            pDraw.m_fTableCurveDuty[2] = fXMax;
                            pDraw.m_fTableCurvesRPM[2] = fMaxSpeedVol;

                            // The extra flat point at 98 sits between fXMax and full scale.
                            pDraw.m_fTableCurveDuty[3] = fXMax98;
                            pDraw.m_fTableCurvesRPM[3] = fMaxSpeedVol;

                            // Slot 4 closes the five-point table at 100.
                            pDraw.m_fTableCurveDuty[4] = fXMaxChange;
                            pDraw.m_fTableCurvesRPM[4] = fMaxSpeedVol;
                        }                        
                    }
                    else
                    {
                        // Reversed and without a zero segment, the points are mirrored and written
                        // in reverse order, ending flat at fMinSpeedVol. With fXOn = 10 and fXMax
                        // = 90 the table is (0,max), (10,max), (90,min), (100,min).
                        pDraw.m_fTableCurveDuty[0] = 0f;
                        pDraw.m_fTableCurvesRPM[0] = fMaxSpeedVol;
                        if (byPwmX98En == 0)
                        { 
                            pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXMax;
                            pDraw.m_fTableCurvesRPM[1] = fMaxSpeedVol;

                            // The minimum begins at the mirrored switch-on duty and stays there.
                            pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn;
                            pDraw.m_fTableCurvesRPM[2] = fMinSpeedVol;

                            // The end holds fMinSpeedVol rather than 0, because this shape has no
                            // zero segment.
                            pDraw.m_fTableCurveDuty[3] = fXMaxChange - 0;
                            pDraw.m_fTableCurvesRPM[3] = fMinSpeedVol;
                        }
                        else
                        {
                            // With the 98% point the table is (0,max), (2,max), (100 - fXMax,max),
                            // (100 - fXOn,min), (100,min).
                            pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXMax98;
                            pDraw.m_fTableCurvesRPM[1] = fMaxSpeedVol;

                            pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXMax;
                            pDraw.m_fTableCurvesRPM[2] = fMaxSpeedVol;

                            pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;
                            pDraw.m_fTableCurvesRPM[3] = fMinSpeedVol;

                            // Slot 4 closes the five-point reversed table flat at the minimum.
                            pDraw.m_fTableCurveDuty[4] = fXMaxChange - 0;
                            pDraw.m_fTableCurvesRPM[4] = fMinSpeedVol;
                        }
                    }
                }

                // ---用于显示停转表的横轴尺寸--与实际操作中的数据没有关系
                // 堵转延时时间（Spin_Wait_Time *10ms + 10ms）查表值，表内有延时停转，VLow，VRange，VLow + VRange，Tstop
                // 停转表vlow和vrange主要与操作时的状态是相关的。
                pDraw.wStopVLow = wMinV;
                // The same three integer stop values are written in all four control-mode
                // branches: 360, 1440 and their sum 1800.
                pDraw.wStopVRange = wMinVTChange;
                pDraw.wStopVLowVRange = wMaxTchange;
                // The hysteresis is 12 in every branch.
                pDraw.fStopSminDutyHyster = fStopSminDutyHyster;
                // Mode 0 uses a fixed upper limit of 110 for the stop range. The other branches
                // derive theirs from the mode's maximum Y.
                pDraw.fStopVLowVRangeMax = 110.0f;
            }
            else
            {
                // 测试模式启用10P3_YAO恒带负载功能
                if (byControlMode == 0x01)
                {
                    // Mode 1 plots current, and its four shapes share one pattern. Slot 0 sits at
                    // the start duty with fMaxCurrent, slot 1 at fXOn0 still at the maximum, and
                    // then the curve drops at fXOn0. Each duty is chosen by byPwmRevEn: the value
                    // itself when 0, otherwise fXMaxChange minus it. Reversed tables therefore
                    // keep the same slot order but run from duty 100 down to 0.
                    if (byCurveEnSpd == 0x01)
                    {
                        // With the 98% point, byCurveEnSpd == 1 makes the last Y fYMax_1 instead
                        // of fMaxCurrent.
                        if (byPwmX98En == 0x01)
                        {
                            // When byPwmOffDis == 1 the drop at fXOn0 goes straight to fMinCurrent
                            // with no zero segment, giving seven points.
                            if (byPwmOffDis == 0x01)
                            {
                                nNeedModifyCurvePointCount = 7;

                                // Worked shape with normal polarity, fXOn0 = 5, fXOn = 10, fXMax =
                                // 90 and currents 0.5 to 2: (0,2), (5,2), (5,0.5), (10,0.5),
                                // (90,2), (98,2), (100,2.2), where the last Y is fYMax_1.
                                pDraw.m_fTableCurvesRPM[0] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                // The maximum holds from the start duty to fXOn0; reversed, from
                                // 100 down to 100 - fXOn0.
                                pDraw.m_fTableCurvesRPM[1] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                // The vertical drop from maximum to minimum happens at fXOn0: the
                                // same duty as slot 1 with a new Y.
                                pDraw.m_fTableCurvesRPM[2] = fMinCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                // The minimum holds from fXOn0 to fXOn.
                                pDraw.m_fTableCurvesRPM[3] = fMinCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                // The rise to the maximum ends at fXMax, or at 100 - fXMax when
                                // reversed.
                                pDraw.m_fTableCurvesRPM[4] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXMax;

                                // The 98% point sits at duty 98, or 2 when reversed.
                                pDraw.m_fTableCurvesRPM[5] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax98;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax98;

                                // The last point is at duty 100, or 0 when reversed, with fYMax_1,
                                // which is 1.1 * fMaxCurrent while byYMaxSel is 0. The curve
                                // therefore climbs above the maximum between 98 and full scale.
                                pDraw.m_fTableCurvesRPM[6] = fYMax_1;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[6] = 0f;
                            }
                            else
                            {
                                // When byPwmOffDis is not 1, a zero segment is inserted between
                                // fXOn0 and fXOn and the table grows to eight points.
                                nNeedModifyCurvePointCount = 8;

                                pDraw.m_fTableCurvesRPM[0] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                // Y falls to 0 at fXOn0 and stays 0 until fXOn. With fXOn0 = 5 and
                                // fXOn = 10, slots 1 to 4 are (5,max), (5,0), (10,0), (10,min).
                                pDraw.m_fTableCurvesRPM[2] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                // Y steps from 0 up to fMinCurrent at fXOn, the same duty as slot
                                // 3.
                                pDraw.m_fTableCurvesRPM[4] = fMinCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;

                                // From here the shape matches the seven-point version: a rise to
                                // fXMax, the 98% point, then the end.
                                pDraw.m_fTableCurvesRPM[5] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[6] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMax98;
                                else
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange - fXMax98;

                                // The last Y is fYMax_1 here too, the only value in this shape
                                // that is not 0, fMinCurrent or fMaxCurrent.
                                pDraw.m_fTableCurvesRPM[7] = fYMax_1;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[7] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[7] = 0f;
                            }
                        }
                        else
                        {
                            // Without the 98% point each shape loses that entry and the last Y
                            // goes back to fMaxCurrent, so the end is flat.
                            if (byPwmOffDis == 0x01)
                            {
                                nNeedModifyCurvePointCount = 6;

                                // Worked shape with the numbers above: (0,2), (5,2), (5,0.5),
                                // (10,0.5), (90,2), (100,2). Reversed, the duties become 100, 95,
                                // 95, 90, 10, 0.
                                pDraw.m_fTableCurvesRPM[0] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = fMinCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = fMinCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[5] = fMaxCurrent;
                                // The flat maximum runs from fXMax to the end of the curve.
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[5] = 0f;
                            }
                            else
                            {
                                nNeedModifyCurvePointCount = 7;

                                // Zero-segment version without the 98% point: (start,max),
                                // (fXOn0,max), (fXOn0,0), (fXOn,0), (fXOn,min), (fXMax,max),
                                // (end,max).
                                pDraw.m_fTableCurvesRPM[0] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMinCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[5] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax;

                                // This is the seventh entry, slot 6. Slot 7 keeps the element's
                                // starting value and is still copied by the loop at the end.
                                pDraw.m_fTableCurvesRPM[6] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[6] = 0f;
                            }
                        }
                    }
                    else
                    {
                        // When byCurveEnSpd is not 1, the four mode 1 shapes are rebuilt. The only
                        // difference is that shapes with the 98% point end at fMaxCurrent instead
                        // of fYMax_1.
                        if (byPwmX98En == 0x01)
                        {
                            if (byPwmOffDis == 0x01)
                            {
                                nNeedModifyCurvePointCount = 7;

                                // Reversed polarity still starts at duty 100 in slot 0 and ends at
                                // 0 in the last slot.
                                pDraw.m_fTableCurvesRPM[0] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                // The drop to fMinCurrent at fXOn0 again has no zero segment
                                // because byPwmOffDis is 1.
                                pDraw.m_fTableCurvesRPM[2] = fMinCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = fMinCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[5] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax98;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax98;

                                // The end is flat at fMaxCurrent; compare fYMax_1 in the
                                // byCurveEnSpd branch.
                                pDraw.m_fTableCurvesRPM[6] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[6] = 0f;
                            }
                            else
                            {
                                nNeedModifyCurvePointCount = 8;

                                pDraw.m_fTableCurvesRPM[0] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                // The zero segment spans slots 2 and 3, from fXOn0 to fXOn.
                                pDraw.m_fTableCurvesRPM[2] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMinCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[5] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[6] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMax98;
                                else
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange - fXMax98;

                                // The eight-point shape gets the same flat end.
                                pDraw.m_fTableCurvesRPM[7] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[7] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[7] = 0f;
                            }
                        }
                        else
                        {
                            // Without the 98% point these two shapes match the byCurveEnSpd == 1
                            // ones point for point.
                            if (byPwmOffDis == 0x01)
                            {
                                nNeedModifyCurvePointCount = 5;

                                // The points are (start, max), fXOn0 at max then min, fXOn at min,
                                // fXMax at max, and the full-scale end at max: six points.
                                pDraw.m_fTableCurvesRPM[0] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = fMinCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = fMinCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[5] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[5] = 0f;
                            }
                            else
                            {
                                nNeedModifyCurvePointCount = 7;

                                // This seven-point zero-segment shape is identical to the one
                                // written when byCurveEnSpd is 1.
                                pDraw.m_fTableCurvesRPM[0] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMinCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[5] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[6] = fMaxCurrent;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[6] = 0f;
                            }
                        }
                    }

                    // These are the mode 1 stop fields; only the upper limit depends on the
                    // settings.
                    pDraw.wStopVLow = wMinV;
                    pDraw.wStopVRange = wMinVTChange;
                    pDraw.wStopVLowVRange = wMaxTchange;
                    pDraw.fStopSminDutyHyster = fStopSminDutyHyster;
                    // The 20% margin is truncated to a whole number before it is added.
                    // fMaxCurrent = 2 gives 0.4, truncated to 0, so the limit is 2; fMaxCurrent =
                    // 12.5 gives 2.5, truncated to 2, so the limit is 14.5.
                    UInt16 wGain_MaxSpeed1 = (UInt16)(fMaxCurrent * 0.2);
                    pDraw.fStopVLowVRangeMax = fMaxCurrent + wGain_MaxSpeed1;
                }
                //10P3_X YMAX_SEL  输出f012之函数
                else if (byControlMode == 0x03)
                {
                    // Mode 3 plots power, using the same four shapes and duty mirroring as mode 1.
                    // Every maximum point, the full-scale end included, uses fMaxPower. So
                    // byCurveEnSpd changes no point and only decides whether SetYMaxSel is called
                    // and, with the 98% point, SetPointCount.
                    if (byCurveEnSpd == 0x01)
                    {
                        if (byPwmX98En == 0x01)
                        {
                            if (byPwmOffDis == 0x01)
                            {
                                // Seven points are written below, and this count reaches the
                                // element through SetPointCount after the two 98% shapes.
                                nNeedModifyCurvePointCount = 7;

                                // Worked shape with fXOn0 = 5, fXOn = 10, fXMax = 90 and power 10
                                // to 60: (0,60), (5,60), (5,10), (10,10), (90,60), (98,60),
                                // (100,60).
                                pDraw.m_fTableCurvesRPM[0] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                // The drop to fMinPower at fXOn0 has no zero segment because
                                // byPwmOffDis is 1.
                                pDraw.m_fTableCurvesRPM[2] = fMinPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = fMinPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[5] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax98;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax98;

                                // The end is flat at fMaxPower.
                                pDraw.m_fTableCurvesRPM[6] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[6] = 0f;
                            }
                            else
                            {
                                // Eight points with the zero segment; this is the count passed to
                                // SetPointCount when byPwmOffDis is not 1.
                                nNeedModifyCurvePointCount = 8;

                                pDraw.m_fTableCurvesRPM[0] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                // Power falls to 0 at fXOn0 and comes back at fXOn through slots 3
                                // and 4.
                                pDraw.m_fTableCurvesRPM[2] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                // fMinPower at fXOn, the same duty as slot 3, forms the upward
                                // step.
                                pDraw.m_fTableCurvesRPM[4] = fMinPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[5] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[6] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMax98;
                                else
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange - fXMax98;

                                pDraw.m_fTableCurvesRPM[7] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[7] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[7] = 0f;
                            }

                            // This runs after either 98% shape is written, so the element gets 7
                            // or 8 to match the slots just filled. The shapes without the 98%
                            // point do not make this call.
                            pDraw.SetPointCount(nNeedModifyCurvePointCount);
                        }
                        else
                        {
                            // Without the 98% point there are six points when byPwmOffDis is 1 and
                            // seven otherwise.
                            if (byPwmOffDis == 0x01)
                            {
                                nNeedModifyCurvePointCount = 6;

                                // With the power numbers above: (start,60), (fXOn0,60),
                                // (fXOn0,10), (fXOn,10), (fXMax,60), (end,60).
                                pDraw.m_fTableCurvesRPM[0] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = fMinPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = fMinPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[5] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[5] = 0f;
                            }
                            else
                            {
                                nNeedModifyCurvePointCount = 7;

                                // Zero-segment version: (start,max), (fXOn0,max), (fXOn0,0),
                                // (fXOn,0), (fXOn,min), (fXMax,max), (end,max).
                                pDraw.m_fTableCurvesRPM[0] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMinPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[5] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[6] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[6] = 0f;
                            }
                        }

                        // Passes byYMaxSel, which is 0, after either shape is written. Only the
                        // byCurveEnSpd == 1 path of this mode makes this call.
                        pDraw.SetYMaxSel(byYMaxSel);
                    }
                    else
                    {
                        // When byCurveEnSpd is not 1, the same mode 3 tables are written, without
                        // the SetPointCount and SetYMaxSel calls.
                        if (byPwmX98En == 0x01)
                        {
                            if (byPwmOffDis == 0x01)
                            {
                                nNeedModifyCurvePointCount = 7;

                                // Reversed polarity starts at duty 100 and ends at 0, as in the
                                // other modes.
                                pDraw.m_fTableCurvesRPM[0] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = fMinPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = fMinPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[5] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax98;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax98;

                                pDraw.m_fTableCurvesRPM[6] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[6] = 0f;
                            }
                            else
                            {
                                nNeedModifyCurvePointCount = 8;

                                pDraw.m_fTableCurvesRPM[0] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                // The zero segment for the eight-point power shape spans fXOn0 to
                                // fXOn.
                                pDraw.m_fTableCurvesRPM[2] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMinPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[5] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[6] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMax98;
                                else
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange - fXMax98;

                                // The end is flat at fMaxPower, as in every mode 3 shape.
                                pDraw.m_fTableCurvesRPM[7] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[7] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[7] = 0f;
                            }
                        }
                        else
                        {
                            if (byPwmOffDis == 0x01)
                            {
                                nNeedModifyCurvePointCount = 6;

                                // Six-point shape without the 98% point.
                                pDraw.m_fTableCurvesRPM[0] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = fMinPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = fMinPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[5] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[5] = 0f;
                            }
                            else
                            {
                                nNeedModifyCurvePointCount = 7;

                                // Seven-point zero-segment shape without the 98% point.
                                pDraw.m_fTableCurvesRPM[0] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = fMinPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[5] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[6] = fMaxPower;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[6] = 0f;
                            }
                        }
                    }
                    // These are the mode 3 stop fields; the upper limit is fMaxPower plus a fixed
                    // 1.
                    pDraw.wStopVLow = wMinV;
                    pDraw.wStopVRange = wMinVTChange;
                    pDraw.wStopVLowVRange = wMaxTchange;
                    pDraw.fStopSminDutyHyster = fStopSminDutyHyster;

                    // With fMaxPower = 60 the limit is 61; the UInt16 1 widens to float for the
                    // addition.
                    UInt16 wGain_MaxSpeed1 = 1;
                    pDraw.fStopVLowVRangeMax = fMaxPower + wGain_MaxSpeed1;
                }
                else
                {
                    // Every control mode other than 0, 1 and 3 plots speed in the same shapes,
                    // using wMinSpeed and wMaxSpeed. These UInt32 values convert to float exactly
                    // up to 16777216. With byCurveEnSpd == 1 and the 98% point, the last Y is
                    // wMaxSpeed_1 and SetPointCount is called; byCurveEnSpd == 1 alone calls
                    // SetYMaxSel.
                    if (byCurveEnSpd == 0x01)
                    {
                        if (byPwmX98En == 0x01)
                        {
                            if (byPwmOffDis == 0x01)
                            {
                                // Seven points, passed to SetPointCount after this 98% pair of
                                // shapes.
                                nNeedModifyCurvePointCount = 7;

                                // Worked shape with fXOn0 = 5, fXOn = 10, fXMax = 90 and speeds
                                // 500 to 3000: (0,3000), (5,3000), (5,500), (10,500), (90,3000),
                                // (98,3000), (100,3187).
                                pDraw.m_fTableCurvesRPM[0] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                // The drop to wMinSpeed at fXOn0 has no zero segment because
                                // byPwmOffDis is 1.
                                pDraw.m_fTableCurvesRPM[2] = wMinSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = wMinSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[5] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax98;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax98;

                                // wMaxSpeed_1 is 3187 for wMaxSpeed = 3000, so the curve rises
                                // above the maximum between 98 and 100.
                                pDraw.m_fTableCurvesRPM[6] = wMaxSpeed_1;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[6] = 0f;
                            }
                            else
                            {
                                // Eight points including the zero segment; this is the value
                                // passed to SetPointCount on this path.
                                nNeedModifyCurvePointCount = 8;

                                pDraw.m_fTableCurvesRPM[0] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                // Speed is 0 from fXOn0 to fXOn, then steps up to wMinSpeed at
                                // fXOn in slot 4.
                                pDraw.m_fTableCurvesRPM[2] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = wMinSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[5] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[6] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMax98;
                                else
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange - fXMax98;

                                // The eight-point shape also ends at wMaxSpeed_1.
                                pDraw.m_fTableCurvesRPM[7] = wMaxSpeed_1;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[7] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[7] = 0f;
                            }

                            // This runs after either 98% shape, so the element gets 7 or 8.
                            pDraw.SetPointCount(nNeedModifyCurvePointCount);
                        }
                        else
                        {
                            // Without the 98% point the end uses wMaxSpeed, and the tables have
                            // six or seven points.
                            if (byPwmOffDis == 0x01)
                            {
                                nNeedModifyCurvePointCount = 6;

                                // With the speeds above: (start,3000), (5,3000), (5,500),
                                // (10,500), (90,3000), (end,3000).
                                pDraw.m_fTableCurvesRPM[0] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = wMinSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = wMinSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[5] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[5] = 0f;
                            }
                            else
                            {
                                nNeedModifyCurvePointCount = 7;

                                // Zero-segment version without the 98% point: seven entries in
                                // slots 0 to 6.
                                pDraw.m_fTableCurvesRPM[0] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = wMinSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[5] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[6] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[6] = 0f;
                            }
                        }

                        // SetYMaxSel gets 0 after either shape when byCurveEnSpd is 1.
                        pDraw.SetYMaxSel(byYMaxSel);
                    }
                    else
                    {
                        // When byCurveEnSpd is not 1 the tables are the same, except that the 98%
                        // shapes end flat at wMaxSpeed instead of wMaxSpeed_1. Neither
                        // SetPointCount nor SetYMaxSel is called.
                        if (byPwmX98En == 0x01)
                        {
                            if (byPwmOffDis == 0x01)
                            {
                                nNeedModifyCurvePointCount = 7;

                                pDraw.m_fTableCurvesRPM[0] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = wMinSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = wMinSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[5] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax98;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax98;

                                // The end is flat at wMaxSpeed.
                                pDraw.m_fTableCurvesRPM[6] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[6] = 0f;
                            }
                            else
                            {
                                nNeedModifyCurvePointCount = 8;

                                pDraw.m_fTableCurvesRPM[0] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = wMinSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[5] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[6] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMax98;
                                else
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange - fXMax98;

                                // The eight-point shape gets the same flat end.
                                pDraw.m_fTableCurvesRPM[7] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[7] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[7] = 0f;
                            }
                        }
                        else
                        {
                            // These last two shapes match the byCurveEnSpd == 1 versions point for
                            // point.
                            if (byPwmOffDis == 0x01)
                            {
                                nNeedModifyCurvePointCount = 6;

                                pDraw.m_fTableCurvesRPM[0] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = wMinSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = wMinSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[5] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[5] = 0f;
                            }
                            else
                            {
                                nNeedModifyCurvePointCount = 7;

                                // Seven-point zero-segment speed shape.
                                pDraw.m_fTableCurvesRPM[0] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[0] = 0f;
                                else
                                    pDraw.m_fTableCurveDuty[0] = fXMaxChange;

                                pDraw.m_fTableCurvesRPM[1] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[1] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[1] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[2] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[2] = fXOn0;
                                else
                                    pDraw.m_fTableCurveDuty[2] = fXMaxChange - fXOn0;

                                pDraw.m_fTableCurvesRPM[3] = 0f;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[3] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[3] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[4] = wMinSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[4] = fXOn;
                                else
                                    pDraw.m_fTableCurveDuty[4] = fXMaxChange - fXOn;

                                pDraw.m_fTableCurvesRPM[5] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[5] = fXMax;
                                else
                                    pDraw.m_fTableCurveDuty[5] = fXMaxChange - fXMax;

                                pDraw.m_fTableCurvesRPM[6] = wMaxSpeed;
                                if (byPwmRevEn == 0)
                                    pDraw.m_fTableCurveDuty[6] = fXMaxChange;
                                else
                                    pDraw.m_fTableCurveDuty[6] = 0f;
                            }
                        }
                    }
                    // These are the stop fields for the speed branch; the upper limit is wMaxSpeed
                    // plus an eighth.
                    pDraw.wStopVLow = wMinV;
                    pDraw.wStopVRange = wMinVTChange;
                    pDraw.wStopVLowVRange = wMaxTchange;
                    pDraw.fStopSminDutyHyster = fStopSminDutyHyster;

                    // The eighth is truncated. wMaxSpeed = 3000 gives 375 and a limit of 3375;
                    // wMaxSpeed = 100 gives 12 (from 12.5) and a limit of 112. The sum is formed
                    // as UInt32 before it is stored.
                    UInt16 wGain_MaxSpeed1 = (UInt16)(wMaxSpeed * 0.125);
                    pDraw.fStopVLowVRangeMax = wMaxSpeed + wGain_MaxSpeed1;
                }
            }

            // Both lists are rebuilt from empty on every call, so they hold only the table just
            // built.
            m_fTableCurveXList.Clear();
            m_fTableCurveYList.Clear();
            // Every array slot is copied, not just the points written above, so slots past the
            // chosen shape appear in the lists with the element's starting values.
            // m_fTableCurvesRPM must be at least as long as m_fTableCurveDuty, and both need at
            // least eight slots because the eight-point shapes write slot 7.
            for (int nIndex = 0; nIndex < pDraw.m_fTableCurveDuty.Length; nIndex++)
            {
                // X and Y stay paired by index, matching the pairs held in the element.
                m_fTableCurveXList.Add(pDraw.m_fTableCurveDuty[nIndex]);
                m_fTableCurveYList.Add(pDraw.m_fTableCurvesRPM[nIndex]);
            }

            // Always 0, so the return value carries no status.
            return 0;
        }
        
    }
}
