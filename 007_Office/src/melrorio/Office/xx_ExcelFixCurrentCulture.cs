using System;
using System.Globalization;
using System.Threading;

namespace melrorio.Office
{
    /// <summary>
    /// Temporarily sets current culture to en-US, so IExcel can parse formulas.
    /// </summary>
	public class xx_ExcelFixCurrentCulture : IDisposable
	{
		CultureInfo m_prevCulture;

		public xx_ExcelFixCurrentCulture()
		{
			// Currently, IExcel only parses formulas, if current culture is set to en-US
			m_prevCulture = null;
			// Only the thread's own culture is swapped; the UI culture stays unchanged.
			if (Thread.CurrentThread.CurrentCulture.Name != "en-US")
			{
				m_prevCulture = Thread.CurrentThread.CurrentCulture;
				// The previous culture is kept only when it differs, so Dispose restores nothing
				// when en-US was already set.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			}
		}

		public void Dispose()
		{
			// Restore previous culture
			if (m_prevCulture != null)
			{
				Thread.CurrentThread.CurrentCulture = m_prevCulture;
				m_prevCulture = null;
			}
		}
	}
}
