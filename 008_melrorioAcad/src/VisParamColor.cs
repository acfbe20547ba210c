namespace melrorio.Acad
{
    /// <summary>
    /// Colour index and line weight of the visual parameters (the other half of VisParam). With no
    /// native object, the getters give 0 and the setters do nothing.
    /// </summary>
    public partial class VisParam
    {
        public unsafe ushort Color
        {
            get
            {
                return m_pVisParam != null ? global::Module1.xx_param_color(m_pVisParam) : (ushort)0;
            }
            set
            {
                if (m_pVisParam != null)
                {
                    global::Module1.xx_param_set_color(m_pVisParam, value);
                }
            }
        }

        /// <summary>The line weight as the native half keeps it: ByLayer (-1) is 65535.</summary>
        public unsafe ushort LineWeight
        {
            get
            {
                return m_pVisParam != null ? global::Module1.xx_param_lineweight(m_pVisParam) : (ushort)0;
            }
            set
            {
                if (m_pVisParam != null)
                {
                    global::Module1.xx_param_set_lineweight(m_pVisParam, value);
                }
            }
        }
    }
}
