using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace FT8101Debugger
{
    /// <summary>
    /// SpecialSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SpecialSettingWindow : Window
    {
        public SpecialSettingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The caller's config, assigned after construction and read in Window_Loaded. Only its
        /// m_eSpecialRegCfg is shown; it is never written here.
        /// </summary>
        public ParamStructureDef m_sSpecialParamCfg;

        // Raised by OK with the edited copy of the special register settings
        public event EventHandler<PassValuesEventArgs> PassValuesEvent;

        // Highest value CalculateParam packs without carrying into the neighbouring bits. Any byte
        // field not listed here is a 0/1 bit.
        private static readonly Dictionary<string, int> m_dicMaxVal = new Dictionary<string, int>
        {
            { "byDigTst", 63 }, { "byDigMoniCt", 3 }, { "byCmp0CkSel", 3 },
            { "byFocLdVoltKp", 255 }, { "byFocLqVoltKp", 255 },
            // CalculateParam never packs these, so they keep the whole byte range
            { "byOcpSel", 255 }, { "byTsdSel", 255 }, { "byDzSet", 255 }, { "byOcpDis", 255 }, { "byTsdDis", 255 },
            { "byTSMin", 255 }, { "byRvsAlignEn", 255 }, { "byFocFluxVoltKp", 255 }, { "byDrvDisMod", 255 }, { "byUvloSel", 255 },
        };

        // The input control of each struct field
        private readonly Dictionary<FieldInfo, Control> m_dicFieldCtrl = new Dictionary<FieldInfo, Control>();

        // 按结构体字段生成控件: a combo of the allowed values per byte, a text box for the float
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ParamStructureDef.S_SpecialRegCfg cfg = m_sSpecialParamCfg.m_eSpecialRegCfg;
            foreach (FieldInfo fi in typeof(ParamStructureDef.S_SpecialRegCfg).GetFields())
            {
                Control ctrl;
                if (fi.FieldType == typeof(float))
                {
                    // "R" round-trips, so OK gives back the same float when it is not edited
                    ctrl = new TextBox { Text = ((float)fi.GetValue(cfg)).ToString("R") };
                }
                else
                {
                    int iMax;
                    if (!m_dicMaxVal.TryGetValue(fi.Name, out iMax))
                        iMax = 1;
                    ComboBox comboBox = new ComboBox();
                    for (int i = 0; i <= iMax; i++)
                        comboBox.Items.Add(i);
                    // A stored value above the range shows, and is saved on OK, as the highest value
                    comboBox.SelectedIndex = Math.Min((byte)fi.GetValue(cfg), iMax);
                    ctrl = comboBox;
                }
                int iRow = grid_Fields.RowDefinitions.Count;
                grid_Fields.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Label label = new Label { Content = fi.Name };
                Grid.SetRow(label, iRow);
                ctrl.Width = 100;
                ctrl.Margin = new Thickness(0, 2, 0, 2);
                ctrl.HorizontalAlignment = HorizontalAlignment.Left;
                Grid.SetRow(ctrl, iRow);
                Grid.SetColumn(ctrl, 1);
                grid_Fields.Children.Add(label);
                grid_Fields.Children.Add(ctrl);
                m_dicFieldCtrl[fi] = ctrl;
            }
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // Boxed copy, so SetValue changes it and not the caller's config
            object cfg = m_sSpecialParamCfg.m_eSpecialRegCfg;
            foreach (KeyValuePair<FieldInfo, Control> kv in m_dicFieldCtrl)
            {
                if (kv.Value is ComboBox comboBox)
                {
                    kv.Key.SetValue(cfg, (byte)comboBox.SelectedIndex);
                }
                else
                {
                    float fVal;
                    if (!float.TryParse(((TextBox)kv.Value).Text, out fVal))
                    {
                        MessageBox.Show(kv.Key.Name + " should be a number！");
                        return;
                    }
                    kv.Key.SetValue(cfg, fVal);
                }
            }
            PassValuesEvent?.Invoke(this, new PassValuesEventArgs((ParamStructureDef.S_SpecialRegCfg)cfg));
            this.Close();
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

    /// <summary>
    /// Opened by the second password; the same window under another name.
    /// </summary>
    public class SpecialSettingWindowReformat : SpecialSettingWindow
    {
    }
}
