/*
 * Holds fourteen byte-sized settings as bindable properties. Each setter stores the value in its
 * private field and then raises PropertyChanged with the property's name, so bound controls or
 * other subscribers can re-read it. No value is checked or clamped. The event fires on every
 * assignment, even when the new value equals the old one.
 */
using System;
using System.ComponentModel;


namespace FT8101Debugger
{
    /// <summary>
    /// VspDivSel, UvloSel and LcpHys share names with members of ParamStructureDef.S_SpecialRegCfg.
    /// Nothing here copies values between the two.
    /// </summary>
    public class ParamClassDef : INotifyPropertyChanged
    {
        /// <summary>
        /// Each backing field starts at 0 and takes the full byte range, 0 to 255.
        /// </summary>
        private byte m_rdRev;
        private byte m_lowSpdSel;
        private byte m_lcpDa;
        private byte m_vspDivSel;
        private byte m_uvloSel;
        private byte m_lipHysPd;
        private byte m_lcpHys;
        private byte m_fgMod;
        private byte m_fgPu;
        private byte m_chargeSel;
        private byte m_lcpSel;
        private byte m_thecompMd;
        private byte m_ltpSel;
        private byte m_otpDis;


        public byte RdRev
        {
            get
            {
                return m_rdRev;
            }
            set
            {
                // The field is written before the event is raised, so a handler that reads RdRev
                // sees the new value; every setter below keeps this order.
                m_rdRev = value;
                OnPropertyChanged("RdRev");
            }
        }

        public byte LowSpdSel
        {
            get
            {
                return m_lowSpdSel;
            }
            set
            {
                m_lowSpdSel = value;
                // The string passed must match the property name exactly; a misspelt name leaves
                // bound controls showing the old value.
                OnPropertyChanged("LowSpdSel");
            }
        }

        public byte LcpDa
        {
            get
            {
                return m_lcpDa;
            }
            set
            {
                m_lcpDa = value;
                OnPropertyChanged("LcpDa");
            }
        }

        public byte VspDivSel
        {
            get
            {
                return m_vspDivSel;
            }
            set
            {
                m_vspDivSel = value;
                OnPropertyChanged("VspDivSel");
            }
        }

        public byte UvloSel
        {
            get
            {
                return m_uvloSel;
            }
            set
            {
                m_uvloSel = value;
                OnPropertyChanged("UvloSel");
            }
        }

        public byte LipHysPd
        {
            get
            {
                return m_lipHysPd;
            }
            set
            {
                m_lipHysPd = value;
                OnPropertyChanged("LipHysPd");
            }
        }

        public byte LcpHys
        {
            get
            {
                return m_lcpHys;
            }
            set
            {
                m_lcpHys = value;
                OnPropertyChanged("LcpHys");
            }
        }

        public byte FgMod
        {
            get
            {
                return m_fgMod;
            }
            set
            {
                // Assigning the same value again, e.g. 3 over 3, still raises the event and
                // triggers a refresh.
                m_fgMod = value;
                OnPropertyChanged("FgMod");
            }
        }

        public byte FgPu
        {
            get
            {
                return m_fgPu;
            }
            set
            {
                m_fgPu = value;
                OnPropertyChanged("FgPu");
            }
        }

        public byte ChargeSel
        {
            get
            {
                return m_chargeSel;
            }
            set
            {
                m_chargeSel = value;
                OnPropertyChanged("ChargeSel");
            }
        }

        public byte LcpSel
        {
            get
            {
                return m_lcpSel;
            }
            set
            {
                m_lcpSel = value;
                OnPropertyChanged("LcpSel");
            }
        }

        public byte ThecompMd
        {
            get
            {
                return m_thecompMd;
            }
            set
            {
                m_thecompMd = value;
                // The name raised is ThecompMd exactly as spelt, so bindings must use that
                // spelling.
                OnPropertyChanged("ThecompMd");
            }
        }

        public byte LtpSel
        {
            get
            {
                return m_ltpSel;
            }
            set
            {
                m_ltpSel = value;
                OnPropertyChanged("LtpSel");
            }
        }

        public byte OtpDis
        {
            get
            {
                return m_otpDis;
            }
            set
            {
                m_otpDis = value;
                OnPropertyChanged("OtpDis");
            }
        }



       /// <summary>
       /// Null until a handler subscribes, as WPF does when this object is a binding source.
       /// </summary>
       public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event on the caller's thread, so all handlers run before the setter returns.
        /// </summary>
        protected void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(
                    this, new PropertyChangedEventArgs(propertyName));
            }
        }


    }
}
