/*
 * Wraps one Excel workbook opened through Office interop, opening it lazily on the first
 * GetWorkbook call. When CreateLocalCopy is true, it opens a local copy of the given file with the
 * read-only attribute cleared. The Excel application handle is passed by ref to OpenDoc and kept
 * for Dispose. Closing runs under en-US culture and then restores the culture captured at
 * construction. Dispose closes the workbook first, then that application.
 */
using System;
using System.IO;
using System.Threading;
using System.Globalization;

namespace melrorio.Office {
  public class xx_ExcelDocument : IDisposable {
    /// <summary>
    /// Captured once in the constructor, so RestoreCurrentCulture always returns to the
    /// construction-time culture, not to any culture set later.
    /// </summary>
    private CultureInfo m_currentCulture = null;
    private string m_workbookPath;
    private string m_originalWorkbookPath;
    private Microsoft.Office.Interop.Excel.Application m_app = null;
    protected Microsoft.Office.Interop.Excel.Workbook m_excelWorkbook = null;
    private bool m_createLocalCopy = true;

    public xx_ExcelDocument(string fileName) {
      m_currentCulture = Thread.CurrentThread.CurrentCulture;
      // GetWorkbook may point m_workbookPath at a copy, while the original path remains the source
      // for every new copy.
      m_originalWorkbookPath = m_workbookPath = fileName;
    }
    protected string WorkbookPath {
      get { return m_workbookPath; }
    }
    public bool CreateLocalCopy {
      get { return m_createLocalCopy; }
      set { m_createLocalCopy = value; }
    }
    public void CloseWorkBook() {
      ApplyGenericCulture();

      if (m_excelWorkbook != null) {
        try {
          // Turning off alerts and closing with false discards unsaved changes without a prompt.
          m_excelWorkbook.Application.DisplayAlerts = false;
          m_excelWorkbook.Close(false);
          m_excelWorkbook = null;
        }
        catch (Exception e) {
          melrorio.xx_Debug.Fail("Unable to close excel workbook", 3104, e);
        }
      }
      // Runs even when closing fails, because the catch above handles the exception.
      RestoreCurrentCulture();
    }
    protected void RestoreCurrentCulture() {
      Thread.CurrentThread.CurrentCulture = m_currentCulture;
    }
    protected void ApplyGenericCulture() {
      Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
    }
    protected Microsoft.Office.Interop.Excel.Workbook GetWorkbook() {
      if (m_excelWorkbook == null) {
        try {
          if (m_createLocalCopy) {
            m_workbookPath = melrorio.xx_File.CreateLocalCopy(m_originalWorkbookPath);
            if (File.Exists(m_workbookPath)) {
              melrorio.xx_File.RemoveAttributes(m_workbookPath, FileAttributes.ReadOnly);
            }
          }
          m_excelWorkbook = melrorio.Office.xx_ExcelUtil.OpenDoc(m_workbookPath, ref m_app);
          if (m_excelWorkbook == null) {
            throw new FileNotFoundException(string.Format("Excel workbook file '{0}' not found", m_workbookPath));
          }
          if (m_excelWorkbook.Windows.Count == 1) {
            m_excelWorkbook.Windows[1].Visible = true;
          }
        } catch (Exception e) {
          melrorio.xx_Debug.Fail(String.Format("Unable to load workbook '{0}'", m_workbookPath), 3103, e);
        }
      }
      else {
        try {
          // Reading FullName tests whether the interop workbook is still reachable; if it throws,
          // the field is cleared and the method calls itself to reopen, recopying when enabled.
          string fn = m_excelWorkbook.FullName;
        }
        catch (Exception) {
          m_excelWorkbook = null;
          m_excelWorkbook = GetWorkbook();
        }
      }
      return m_excelWorkbook;
    }
    #region IDisposable Members
    public void Dispose() {
      // The workbook is closed first, then the application if one was started.
      if (m_excelWorkbook != null) {
        CloseWorkBook();
      }
      if (m_app != null) {
        Office.xx_ExcelUtil.CloseAppSafe((Microsoft.Office.Interop.Excel.Application)m_app);
        m_app = null;
      }
    }

    #endregion
  }
}
