/*
 * Lets the user pick full, sensor or sensorless mode and a circuit type, restoring the last saved
 * choice when the window opens. The constructor fills each circuit-type combo box with one
 * resource string, then loads a config file and checks the radio button that matches the saved
 * mode. The radio buttons' Checked handlers record the mode in m_i16SensorMode and enable only the
 * matching combo box, and the combo boxes' selection handlers set their tooltips. On confirm, the
 * chosen mode and circuit type are compared with the loaded values. A difference asks the user to
 * confirm and, if accepted, raises the reload flag, which the getters expose along with the
 * choice.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FT8101Debugger
{
    /// <summary>
    /// Startup window
    /// </summary>
    public partial class MyStartupWindow : Window
    {
        private const byte SENSOR_CIRCUIT_TYPE_COUNT     = 1;
        private const byte SENSORLESS_CIRCUIT_TYPE_COUNT = 1;

        /// <summary>
        /// Stays -1 until one of the Checked handlers runs; the confirm button reads it to decide
        /// which combo box supplies the circuit type.
        /// </summary>
        private short m_i16SensorMode = -1;   // -1:Invalid   0:Full   1:Sensor   2:Sensorless
        /// <summary>
        /// Holds 0 until the confirm button fills it in; the Full handler also resets it to 0.
        /// </summary>
        private byte m_byCircuitType  =  0;
        /// <summary>
        /// Set only when the user accepts a changed choice in the confirm warning, so it stays
        /// false when the choice is unchanged.
        /// </summary>
        private bool m_bReload        = false;
        /// <summary>
        /// Keeps the values loaded at startup so that the confirm button can detect whether the
        /// choice differs from the saved one.
        /// </summary>
        private FileScriptParser commonConfigSetting = new FileScriptParser();

        // Constructor
        public MyStartupWindow()
        {
            InitializeComponent();
            
            // Add items of comboBox
            AddSensorCircuitTypeItems();
            // Items are added before the saved choice is restored, because
            // InitSensorModeAndCircuitType sets SelectedIndex on these combo boxes.
            AddSensorlessCircuitTypeItems();
            
            // Init comboBox
            InitSensorModeAndCircuitType();
        }

        private void AddSensorCircuitTypeItems()
        {
            string str;

            str = (string)this.FindResource("SensorCircuitType5");
            comboBox_Sensor_CircuitType.Items.Add(str);
            comboBox_Sensor_CircuitType.SelectedIndex = 0;
        }

        private void AddSensorlessCircuitTypeItems()
        {
            comboBox_Sensorless_CircuitType.Items.Add((string)this.FindResource("SensorlessCircuitType0"));
            comboBox_Sensorless_CircuitType.SelectedIndex = 0;
        }

        private void InitSensorModeAndCircuitType()
        {
            // The same file Window_Closing writes under the working directory.
            commonConfigSetting.LoadConfig(Environment.CurrentDirectory + "\\UserConfigFile\\FTClosedConfig.pfd");

            short i16SensorMode  = commonConfigSetting.m_i16SensorMode;
            byte  byCircuitType  = commonConfigSetting.m_byCircuitType;

            // Modes 1 and 2 restore the saved circuit type into their own combo box, and any other
            // saved mode value falls back to Full.
            if(i16SensorMode == 1)
            {
                // m_i16SensorMode is not set here; that is left to the Checked handler of the
                // radio button being checked.
                radioButton_Sensor.IsChecked     = true;
                comboBox_Sensor_CircuitType.SelectedIndex = byCircuitType;
            }
            else if(i16SensorMode == 2)
            {
                radioButton_Sensorless.IsChecked = true;
                comboBox_Sensorless_CircuitType.SelectedIndex = byCircuitType;
            }
            else
            {
                radionButton_Full.IsChecked = true;
            }
        }

        // Return setting for sensor mode
        public short GetSensorMode()
        {
            return m_i16SensorMode;
        }

        // Return setting for circuit type
        public byte GetCircuitType()
        {
            return m_byCircuitType;
        }

        // Return flag of reload
        public bool GetReloadFlag()
        {
            return m_bReload;
        }

        private void radioButton_Sensor_Checked(object sender, RoutedEventArgs e)
        {
            m_i16SensorMode = 1;   // Sensor

            comboBox_Sensor_CircuitType.IsEnabled     = true;
            comboBox_Sensorless_CircuitType.IsEnabled = false;
        }

        private void radioButton_Sensorless_Checked(object sender, RoutedEventArgs e)
        {
            m_i16SensorMode = 2;   // Sensorless

            comboBox_Sensor_CircuitType.IsEnabled     = false;
            comboBox_Sensorless_CircuitType.IsEnabled = true;
        }

        private void radionButton_Full_Checked(object sender, RoutedEventArgs e)
        {
            m_i16SensorMode = 0;   // Full
            // Full mode has no circuit type, so this is zeroed to match what the confirm button
            // stores for Full.
            m_byCircuitType = 0;

            comboBox_Sensor_CircuitType.IsEnabled     = false;
            comboBox_Sensorless_CircuitType.IsEnabled = false;
        }

        private void comboBox_Sensor_CircuitType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nCircuitType = comboBox_Sensor_CircuitType.SelectedIndex;

            string toolTip = "";

            // An index with no case leaves the tooltip as the empty string.
            switch(nCircuitType)
            {
            case 0:
                toolTip = "3/2 HALL IC + SVPWM/单电阻FOC + ASpeed";
                break;

            case 1:
                toolTip = "3/2 HALL sensor + SVPWM/单电阻FOC + ASpeed";
                break;

            case 2:
                toolTip = "1 HALL IC/sensor + SVPWM/单电阻FOC + UV/UW + AS";
                break;

            case 3:
                toolTip = "2 HALL sensor + SVPWM/单电阻FOC + NTC + AS";
                break;

            case 4:
                toolTip = "3/2 HALL IC + 双电阻 FOC + AS";
                break;

            case 5:
                toolTip = "2 HALL sensor + 双电阻FOC + AS";
                break;

            case 6:
                toolTip = "3/2 HALL IC + 三电阻FOC + AS";
                break;
            }

            comboBox_Sensor_CircuitType.ToolTip = toolTip;
        }

        private void comboBox_Sensorless_CircuitType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nCircuitType = comboBox_Sensorless_CircuitType.SelectedIndex;

            string toolTip = "";

            switch(nCircuitType)
            {
            case 0:toolTip = "Contoso无感";break;

            default:
                break;
            }

            comboBox_Sensorless_CircuitType.ToolTip = toolTip;
        }

        private void button_Confirm_Click(object sender, RoutedEventArgs e)
        {
            short i16SensorModeOld;
            byte  byCircuitTypeOld;

            // Confirming with no mode chosen shows a message and leaves the window open.
            if(radioButton_Sensor.IsChecked == false && radioButton_Sensorless.IsChecked == false && radionButton_Full.IsChecked == false )
            {
                MessageBox.Show("Choose one of the three modes.", "Message", MessageBoxButton.OK);
                return;
            }

            if(m_i16SensorMode == 1)   // Sensor   
                m_byCircuitType = (byte)comboBox_Sensor_CircuitType.SelectedIndex;
            else if(m_i16SensorMode == 2)   // Sensorless 
                m_byCircuitType = (byte)comboBox_Sensorless_CircuitType.SelectedIndex;
            else   // Full 
                m_byCircuitType = 0;

            // Example: the saved mode is 1 with type 0, and the user now picks Full. Mode 0
            // differs from 1, so the warning is shown even though both types are 0.
            i16SensorModeOld = commonConfigSetting.m_i16SensorMode;
            byCircuitTypeOld = commonConfigSetting.m_byCircuitType;

            if( m_i16SensorMode != i16SensorModeOld || m_byCircuitType != byCircuitTypeOld )
            {
                MessageBoxResult result = MessageBox.Show("The choice is different from last time! If you click [Yes] button, some parameters will be reset.\r\n\r\nStill confirm?", 
                                                           "Warning", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);   

                // Any other answer returns without closing, so the user can change the choice and
                // confirm again.
                if(result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                {
                    m_bReload = true;
                }
                else
                {
                    return;
                }
            }

            // This is reached either with an unchanged choice, where the reload flag stays false,
            // or with a changed choice the user accepted.
            DialogResult = true;
            Close();
        }
    }
}
