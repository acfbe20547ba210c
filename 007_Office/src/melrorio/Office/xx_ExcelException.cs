/*
 * Exception that formats its message with the given arguments once, at construction, and reports
 * the result as Message, falling back to the raw text.
 */
using System;

namespace melrorio.Office
{
    public class xx_ExcelException : Exception
    {
        string m_formattedMessage;

        public xx_ExcelException(string message, params object[] args) 
            : base(message)
        {
            try
            {
                m_formattedMessage = string.Format(message, args);
            }
            catch (Exception)
            {
                // A format error, such as a placeholder beyond args, leaves Message as the
                // unformatted text.
                m_formattedMessage = "";
            }
   
        }

        public override string Message
        {
            get 
            {
                if (string.IsNullOrEmpty(m_formattedMessage))
                    return base.Message;
                else
                    return m_formattedMessage;
            }
        }
    }
}
