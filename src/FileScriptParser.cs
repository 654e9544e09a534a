using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace FT8101Debugger
{
    /// <summary>
    /// Loads and saves one whole parameter set (*.pfd) as text, one "name = value" line per field:
    /// "m_byLogEn = 1", then "section.field = value" for every field of every section, such as
    /// "m_sHallParamCfg.byHallMd = 0", and for every property of m_paramClass. Numbers use the
    /// invariant culture. It holds the sections themselves, under the names ParamStructureDef and
    /// MainWindow use, and never constructs ParamStructureDef.
    /// </summary>
    public class FileScriptParser
    {
        // -1 until a file with a sensor mode is loaded; m_sAppStartupCfg carries both in the file
        public short m_i16SensorMode = -1;
        public byte m_byCircuitType = 0;
        public byte m_byLogEn = 0;

        public ParamStructureDef.S_AppStartupCfg m_sAppStartupCfg;
        public ParamStructureDef.S_HallParamCfg m_sHallParamCfg;
        public ParamStructureDef.S_HallLeadAngelMfpCfg m_sHallLAMfpCfg;
        public ParamStructureDef.S_OhterParamS5Cfg m_sOtherParamS5Cfg;
        public ParamStructureDef.S_MotorParamHwCfg m_sMotorParamHwCfg;
        public ParamStructureDef.S_FocParamCfg m_sFocParamCfg;
        public ParamStructureDef.S_RpdAlignCfg m_sIpdAlignCfg;
        public ParamStructureDef.S_StartCfg m_sStartCfg;
        public ParamStructureDef.S_RunCfg m_sRunCfg;
        public ParamStructureDef.S_SpecialRegCfg m_eSpecialRegCfg;
        public ParamStructureDef.S_ExtendParamCfg m_sExtendCfg;
        public ParamStructureDef.S_TargetSpeedCurveCfg m_sTargetSpdCurve;
        public ParamStructureDef.S_OtherCfg m_sOhterCfg;
        public ParamStructureDef.S_ProtectCfg m_sProtectCfg;
        public ParamStructureDef.S_OnOffTestCfg m_sOnOffTestCfg;
        public ParamStructureDef.S_WindHandleCfg m_sWindHandleCfg;
        public ParamStructureDef.S_UserStatusInfoCtrlCfg m_sUserStatusInfoCfg;
        public ParamClassDef m_paramClass = new ParamClassDef();

        /// <summary>
        /// Reads the lines into the fields, starting from a new parser's values. A missing or
        /// unreadable file throws nothing and leaves those, so the sensor mode is -1 if nothing
        /// was loaded; a line that does not parse ends the load, keeping the lines before it.
        /// </summary>
        public void LoadConfig(string path)
        {
            FileScriptParser clean = new FileScriptParser();
            foreach (FieldInfo member in GetType().GetFields())
            {
                member.SetValue(this, member.GetValue(clean));
            }
            // a file without the sensor mode lines leaves -1
            m_sAppStartupCfg.i16SensorMode = m_i16SensorMode;
            m_sAppStartupCfg.byCircuitType = m_byCircuitType;
            try
            {
                string[] lines = File.ReadAllLines(path);
                foreach (string line in lines)
                {
                    int nPos = line.IndexOf('=');
                    if (nPos < 0)
                    {
                        continue;
                    }
                    string[] names = line.Substring(0, nPos).Trim().Split('.');
                    string strValue = line.Substring(nPos + 1).Trim();
                    FieldInfo section = GetType().GetField(names[0]);
                    if (names.Length == 1)
                    {
                        section.SetValue(this, Convert.ChangeType(strValue, section.FieldType, CultureInfo.InvariantCulture));
                        continue;
                    }
                    // a struct section: set the field on a boxed copy, then store it back;
                    // m_paramClass: set the property
                    object sectionValue = section.GetValue(this);
                    FieldInfo field = section.FieldType.GetField(names[1]);
                    if (field == null)
                    {
                        PropertyInfo property = section.FieldType.GetProperty(names[1]);
                        property.SetValue(sectionValue, Convert.ChangeType(strValue, property.PropertyType, CultureInfo.InvariantCulture));
                        continue;
                    }
                    field.SetValue(sectionValue, Convert.ChangeType(strValue, field.FieldType, CultureInfo.InvariantCulture));
                    section.SetValue(this, sectionValue);
                }
            }
            catch
            {
            }
            m_i16SensorMode = m_sAppStartupCfg.i16SensorMode;
            m_byCircuitType = m_sAppStartupCfg.byCircuitType;
        }

        /// <summary>
        /// Writes the log flag and every section. Returns 0 on success, -1 when the file cannot be
        /// written (for example when its folder is missing).
        /// </summary>
        public int SaveConfig(string path)
        {
            m_sAppStartupCfg.i16SensorMode = m_i16SensorMode;
            m_sAppStartupCfg.byCircuitType = m_byCircuitType;
            StringBuilder sb = new StringBuilder();
            sb.Append("m_byLogEn = " + m_byLogEn + "\r\n");
            foreach (FieldInfo section in GetType().GetFields())
            {
                // the three plain fields: the log flag is written above, sensor mode and circuit
                // type go with m_sAppStartupCfg
                if (section.FieldType.IsPrimitive)
                {
                    continue;
                }
                object sectionValue = section.GetValue(this);
                foreach (FieldInfo field in section.FieldType.GetFields())
                {
                    sb.Append(section.Name + "." + field.Name + " = " + ToText(field.GetValue(sectionValue)) + "\r\n");
                }
                foreach (PropertyInfo property in section.FieldType.GetProperties())
                {
                    sb.Append(section.Name + "." + property.Name + " = " + ToText(property.GetValue(sectionValue)) + "\r\n");
                }
            }
            try
            {
                File.WriteAllText(path, sb.ToString());
            }
            catch
            {
                return -1;
            }
            return 0;
        }

        private static string ToText(object value)
        {
            // "R" keeps every digit a float or double needs to load back the same value
            if (value is float || value is double)
            {
                return ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
