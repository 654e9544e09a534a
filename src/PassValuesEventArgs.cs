/*
 * Event arguments that carry either a special-register configuration or a name, place and age from
 * a raiser to its handlers. Each constructor fills only its own group of fields and leaves the
 * others at their defaults, so a handler reads whichever group the raiser filled.
 */
using System;

using static FT8101Debugger.ParamStructureDef;

namespace FT8101Debugger
{
    public class PassValuesEventArgs : EventArgs
    {
        private string _name;
        private string _place;
        private int _age;
        private S_SpecialRegCfg m_sPassSpecialRegCfg;//特定寄存器的配置

        /// <summary>
        /// Leaves every field at its default, so values must come later through the properties.
        /// </summary>
        public PassValuesEventArgs()
        {

        }

        //特定寄存器的配置结构体
        public PassValuesEventArgs(S_SpecialRegCfg sMotorParamCfg)
        {
            // Only the register configuration is set here, so Name and Place stay null and Age
            // stays zero.
            m_sPassSpecialRegCfg = sMotorParamCfg;
        }

        //Constructor
        public PassValuesEventArgs(String refName, String refPlace, int refAge)
        {
            _name = refName;
            _place = refPlace;
            _age = refAge;
        }

        //特定寄存器的配置结构体
        public S_SpecialRegCfg SpecialParamCfg
        {
            set
            {
                m_sPassSpecialRegCfg = value;
            }
            get
            {
                return m_sPassSpecialRegCfg;
            }
        }
        //人员名字
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string Place
        {
            get { return _place; }
            set { _place = value; }
        }
        public int Age
        {
            get { return _age; }
            set { _age = value; }
        }
    }
}
