// Stand-in for Microsoft Office Excel (interop enums): only the enums and members that melrorio.Office names.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode { xlNoChange = 1 }
    public enum XlInsertShiftDirection { xlShiftDown = -4121 }
    public enum XlDeleteShiftDirection { xlShiftUp = -4162 }
    public enum XlSheetVisibility { xlSheetVisible = -1, xlSheetHidden = 0, xlSheetVeryHidden = 2 }
    public enum XlSortOrder { xlAscending = 1 }
    public enum XlYesNoGuess { xlNo = 2 }
    public enum XlSortOrientation { xlSortColumns = 1 }
    public enum XlSortMethod { xlStroke = 2 }
    public enum XlReferenceStyle { xlA1 = 1 }
    public enum XlCellInsertionMode { xlOverwriteCells = 0 }
    public enum XlTextParsingType { xlDelimited = 1 }
    public enum XlTextQualifier { xlTextQualifierDoubleQuote = 1 }
    public enum XlPasteType { xlPasteValues = -4163 }
    public enum XlPasteSpecialOperation { xlPasteSpecialOperationNone = -4142 }
}
