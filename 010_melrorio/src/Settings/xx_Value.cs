using System;
using System.Globalization;

namespace melrorio.Settings
{
    /// <summary>
    /// One named value of a <see cref="xx_Section"/> of a data source.
    /// </summary>
    public class xx_Value
    {
        private readonly xx_DataSource m_owner;
        private object m_value;

        internal xx_Value(xx_DataSource owner, string name, object value)
        {
            m_owner = owner;
            Name = name;
            m_value = value;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Setting the value marks its data source as modified.
        /// </summary>
        public object Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                m_owner.Modified = true;
            }
        }

        /// <summary>
        /// Returns the value converted to <typeparamref name="T"/> (texts are read with the
        /// invariant culture), or <paramref name="defaultValue"/> when it is empty or does not convert.
        /// A bool is read by <see cref="xx_ParserHelper.ParseBool"/>, so any text converts.
        /// </summary>
        public T As<T>(T defaultValue)
        {
            if (m_value == null)
                return defaultValue;
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            object result = m_value;
            if (!type.IsInstanceOfType(result))
            {
                string text = Convert.ToString(m_value, CultureInfo.InvariantCulture).Trim();
                if (type == typeof(bool))
                {
                    result = xx_ParserHelper.ParseBool(text);
                }
                else if (type == typeof(double))
                {
                    double number;
                    if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        return defaultValue;
                    result = number;
                }
                else
                {
                    try
                    {
                        result = Convert.ChangeType(m_value is string ? text : m_value, type, CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                    {
                        return defaultValue;
                    }
                }
            }
            return (T)result;
        }
    }
}
