using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace melrorio.Acad.Settings
{
  //************************************************************

  /// <summary>
  /// DataSource for settings stored in a *.dwg or *.dwt file.
  /// </summary>
  public class xx_AcadDataSource : melrorio.Settings.xx_DataSource
  {
    #region Members

    private const string XX_INI_ENCODED_SYMBOLNAME_PREFIX = "XX_HEX_0x";
    private const string TSB_INI_ROOT = "TSB_INI_ROOT";
    private readonly string m_rootKey;
    private readonly Database m_db;
    private static readonly char[] INVALID_SYMBOLNAME_CHARS = new[]
    {
      '<',
      '>',
      '/',
      '\\',
      '\"',
      '´',
      '`',
      ':',
      ';',
      '?',
      '*',
      '|',
      ',',
      '=',
      '\''
    };

    #endregion

    //--------------------------------------------------

    /// <summary>
    /// Create and initialize a Settings.AcadDataSource object.
    /// </summary>
    /// <param name="iniDataSource"></param>
    public xx_AcadDataSource(melrorio.Settings.xx_IniDataSource iniDataSource)
    {
      if (iniDataSource == null)
        throw new ArgumentNullException("iniDataSource cannot be null");
      m_rootKey = System.IO.Path.GetFileName(iniDataSource.FileName);

#if !NOT_EDITCOMMANDS_ENABLED
      if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager != null)
        m_db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
#endif
    }

    //--------------------------------------------------

    /// <summary>
    /// Returns the cache-id or an empty string.
    /// </summary>
    /// <returns></returns>
    public override string CacheId
    {
      get { return null; }
    }

    //--------------------------------------------------

    public override string DisplayName
    {
      get { return "Drawing settings (dwg)"; }
    }

    //--------------------------------------------------

    public override System.Drawing.Image Image
    {
      get { return xx_Translate.ImageDwg16x16; }
    }

    //--------------------------------------------------

    public override bool ReadOnly
    {
      get { return false; }
    }

    //--------------------------------------------------

    internal string RootKey
    {
      get { return m_rootKey; }
    }

#if !NOT_EDITCOMMANDS_ENABLED
    //--------------------------------------------------

    /// <summary>
    /// Read the document's dictonary subkeys and enter the <paramref name="m_rootKey"/> node
    /// and load the settings values and sections.
    /// </summary>
    public override void ReadData()
    {
      if (m_db != null && !string.IsNullOrEmpty(m_rootKey))
      {
        using (Transaction tr = m_db.TransactionManager.StartTransaction())
        {
          try
          {
            DBDictionary namedObjectsDictionary = tr.GetObject(m_db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
            if (namedObjectsDictionary != null)
            {
              DBDictionary rootKeyDictionary_TSB_INI_ROOT = GetFromDictionary<DBDictionary>(tr, namedObjectsDictionary, TSB_INI_ROOT);
              if (rootKeyDictionary_TSB_INI_ROOT != null)
              {
                DBDictionary rootKeyDictionary = GetFromDictionary<DBDictionary>(tr, rootKeyDictionary_TSB_INI_ROOT, m_rootKey);
                if (rootKeyDictionary != null)
                {
                  ReadData(tr, null, rootKeyDictionary);
                }
              }
            }
            tr.Commit();
          }
          catch (Exception ex)
          {
            xx_Debug.Fail("Unable to read settings from dictonary for '{0}'", -1, ex, m_rootKey);
          }
        }
      }
    }
#endif

    //--------------------------------------------------

    bool IsValidSymbolName(string symbolName)
    {
      if (string.IsNullOrEmpty(symbolName)) throw new System.ArgumentNullException("symbolName cannot be null or empty");
      return symbolName.IndexOfAny(INVALID_SYMBOLNAME_CHARS) == -1;
    }

    //--------------------------------------------------

    /// <summary>
    /// Recreate the original INI keyname or sectionname
    /// that was encoded so that is passes the AutoCAD
    /// dictionary policy.
    /// </summary>
    /// <param name="symbolName"></param>
    /// <returns></returns>
    string DecodeSymbolName(string symbolName)
    {
      string rv = symbolName;
      if (!string.IsNullOrEmpty(symbolName) && symbolName.StartsWith(XX_INI_ENCODED_SYMBOLNAME_PREFIX))
      {
        string hex = symbolName.Substring(XX_INI_ENCODED_SYMBOLNAME_PREFIX.Length);
        var bufHex = FromHex(hex);
        string txt = Encoding.Unicode.GetString(bufHex);
        rv = txt;
      }
      return rv;
    }

    //--------------------------------------------------

    /// <summary>
    /// Encode the keyName or sectionname that may contain invalid characters or
    /// isn't valid in other ways.
    /// </summary>
    /// <param name="symbolName"></param>
    /// <returns></returns>
    string EncodeSymbolName(string symbolName)
    {
      string rv = symbolName;
      if (!string.IsNullOrEmpty(symbolName) && !IsValidSymbolName(symbolName))
      {
        var bytes = Encoding.Unicode.GetBytes(symbolName);
        StringBuilder sb = new StringBuilder(XX_INI_ENCODED_SYMBOLNAME_PREFIX.Length + bytes.Length * 2);
        sb.Append(XX_INI_ENCODED_SYMBOLNAME_PREFIX);
        foreach (byte bVal in bytes)
        {
          sb.AppendFormat("{0:x2}", bVal);
        }
        rv = sb.ToString();
      }
      return rv;
    }

    //--------------------------------------------------

    public static byte[] FromHex(string hex)
    {
      var raw = new byte[hex.Length / 2];
      for (int i = 0; i < raw.Length; i++)
      {
        raw[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
      }
      return raw;
    }

    //--------------------------------------------------

#if !NOT_EDITCOMMANDS_ENABLED
    /// <summary>
    /// Reads the contents of the <paramref name="settingsDictionary"/> node
    /// recursively and adds the settings as <see cref="xx_Section"/> and
    /// <see cref="xx_Value"/> objects;
    /// </summary>
    /// <param name="tr"></param>
    /// <param name="section"></param>
    /// <param name="settingsDictionary"></param>
    private void ReadData(Transaction tr, string section, DBDictionary settingsDictionary)
    {
      if (!string.IsNullOrEmpty(section))
        CreateSection(section);

      using (var iter = settingsDictionary.GetEnumerator())
      {
        while (iter.MoveNext())
        {
          DBDictionaryEntry entry = iter.Current;
          string sectionKeyName = DecodeSymbolName(entry.Key);
          TypedValue[] datavalues = null;
          DBObject obj = tr.GetObject(entry.Value, OpenMode.ForRead);
          DBDictionary dict = obj as DBDictionary;
          Xrecord data = obj as Xrecord;
          if (data != null && data.Data != null)
          {
            datavalues = data.Data.AsArray();
          }
          if (dict != null)
          {
            ReadData(tr, sectionKeyName, dict);
          }
          else
          {
            if (datavalues != null && datavalues.Length == 1)
            {
              Put(section, sectionKeyName, datavalues[0].Value);
            }
            else
            {
              string entryTypeName = "null";
              if (obj != null)
              {
                entryTypeName = obj.GetType().FullName;
              }
              xx_Debug.Message("Invalid entry in dictonary: Key: {0}, Value: {1}, entryTypeName={2}", entry.Key, entry.Value, entryTypeName);
            }
          }
        }
      }
    }
#endif

#if !NOT_EDITCOMMANDS_ENABLED
    //--------------------------------------------------

    /// <summary>
    /// Starts the transaction, gets or creates the <paramref name="m_rootKey"/>
    /// node, and saves the <see cref="xx_Section"/> and <see cref="xx_Value"/>
    /// objects that are part of this DataSource.
    /// 
    /// Settings that are already present in the Document dictionary but are
    /// not part of this DataSource are not affected.
    /// </summary>
    public override void Save()
    {
      using (Transaction tr = m_db.TransactionManager.StartTransaction())
      {
        try
        {
          DBDictionary namedObjectsDictionary = tr.GetObject(m_db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
          if (namedObjectsDictionary != null)
          {
            DBDictionary rootKeyDictionary_TSB_INI_ROOT = GetOrCreateInDictionary<DBDictionary>(tr, namedObjectsDictionary, TSB_INI_ROOT);
            DBDictionary rootKeyDictionary = GetOrCreateInDictionary<DBDictionary>(tr, rootKeyDictionary_TSB_INI_ROOT, m_rootKey);

            List<string> sections = new List<string>(ReadSectionNames(rootKeyDictionary));
            foreach (var section in Sections)
            {
              var sectionDictionary = rootKeyDictionary;
              if (!string.IsNullOrEmpty(section.Name))
                sectionDictionary = GetOrCreateInDictionary<DBDictionary>(tr, rootKeyDictionary, section.Name);

              WriteValues(tr, sectionDictionary, section);

              int idx = sections.FindIndex(v => string.Equals(v, section.Name, StringComparison.InvariantCultureIgnoreCase));
              if (idx != -1)
                sections.RemoveAt(idx);
            }
            if (sections.Count > 0)
              DeleteInDictionary(rootKeyDictionary, sections.ToArray());
          }
          tr.Commit();
        }
        catch (Exception ex)
        {
          xx_Debug.Fail("Unable to write settings to dictionary", -1, ex);
        }
      }
    }

    //--------------------------------------------------

    /// <summary>
    /// Write contents of <paramref name="section"/> to <paramref name="sectionDictionary"/>
    /// </summary>
    /// <param name="tr"></param>
    /// <param name="sectionDictionary"></param>
    /// <param name="section"></param>
    private void WriteValues(Transaction tr, DBDictionary sectionDictionary, melrorio.Settings.xx_Section section)
    {
      List<string> values = new List<string>(ReadValueNames(sectionDictionary));
      foreach (var value in section)
      {
        WriteValue(tr, sectionDictionary, value);

        int idx = values.FindIndex(v => string.Equals(v, value.Name, StringComparison.InvariantCultureIgnoreCase));
        if (idx != -1)
          values.RemoveAt(idx);
      }

      if (values.Count > 0)
        DeleteInDictionary(sectionDictionary, values.ToArray());
    }

    //--------------------------------------------------

    /// <summary>
    /// Writes the <paramref name="value"/> as an <see cref="Xrecord"/> object
    /// to the current <see cref="DBDictionary"/> if the value has changed.
    /// </summary>
    /// <param name="tr"></param>
    /// <param name="sectionDictionary"></param>
    /// <param name="value"></param>
    private void WriteValue(Transaction tr, DBDictionary sectionDictionary, melrorio.Settings.xx_Value value)
    {
      string s = value.As<string>(string.Empty);
      Xrecord dataRecord = GetOrCreateInDictionary<Xrecord>(tr, sectionDictionary, value.Name);
      if (IsValueModified(dataRecord, s))
      {
        dataRecord.UpgradeOpen();
        dataRecord.Data = new ResultBuffer(new TypedValue((int)(DxfCode.Text), s));
      }
    }

    //--------------------------------------------------

    private static bool IsValueModified(Xrecord dataRecord, string valueToStore)
    {
      TypedValue[] values;
      bool modified = false;
      if (dataRecord.Data == null)
        modified = true;
      else
      {
        values = dataRecord.Data.AsArray();
        if (values.Length == 0 || (values.Length == 1 && !object.Equals(values[0].Value, valueToStore)))
          modified = true;
      }
      return modified;
    }

    private string[] ReadValueNames(DBDictionary sectionDictionary)
    {
      return FindKeysWithDBObject<Xrecord>(sectionDictionary);
    }

    private string[] ReadSectionNames(DBDictionary sectionDictionary)
    {
      return FindKeysWithDBObject<DBDictionary>(sectionDictionary);
    }

    //--------------------------------------------------

    protected override DateTime ReadCacheTime()
    {
      return DateTime.Now;
    }

    //--------------------------------------------------

    private T GetOrCreateInDictionary<T>(Transaction tr, DBDictionary parentDictionary, string keyName) where T : DBObject, new()
    {
      T obj = GetFromDictionary<T>(tr, parentDictionary, keyName);
      if (obj == null)
        obj = CreateInDictionary<T>(tr, parentDictionary, keyName);
      return obj;
    }

    //--------------------------------------------------

    private T CreateInDictionary<T>(Transaction tr, DBDictionary parentDictionary, string keyName) where T : DBObject, new()
    {
      keyName = EncodeSymbolName(keyName);
      var newDictobj = new T();

      parentDictionary.UpgradeOpen();
      parentDictionary.SetAt(keyName, newDictobj);

      tr.AddNewlyCreatedDBObject(newDictobj, true);
      return newDictobj;
    }

    //--------------------------------------------------

    private T GetFromDictionary<T>(Transaction tr, DBDictionary parentDictionary, string keyName) where T : DBObject
    {
      keyName = EncodeSymbolName(keyName);
      T obj = default(T);
      if (parentDictionary.Contains(keyName))
      {
        ObjectId id = parentDictionary.GetAt(keyName);
        obj = tr.GetObject(id, OpenMode.ForRead) as T;
      }
      return obj;
    }

    //--------------------------------------------------

    private void DeleteInDictionary(DBDictionary sectionDictionary, params string[] keys)
    {
      if (keys.Length > 0)
      {
        sectionDictionary.UpgradeOpen();
        foreach (string keyName in keys)
        {
          var en = EncodeSymbolName(keyName);
          sectionDictionary.Remove(en);
        }
      }
    }

    string[] FindKeysWithDBObject<T>(DBDictionary dictionary) where T : DBObject
    {
      List<string> entryNames = new List<string>();
      using (var iter = dictionary.GetEnumerator())
      {
        while (iter.MoveNext())
        {
          DBDictionaryEntry entry = iter.Current;
          if (entry.Value.ObjectClass.IsDerivedFrom(Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(T))))
          {
            entryNames.Add(DecodeSymbolName(entry.Key));
          }
        }
      }
      return entryNames.ToArray();
    }
#endif

#if !NOT_EDITCOMMANDS_ENABLED
    internal string GetDwgDirectory()
    {
      string path = null;
      if (m_db != null)
        path = (Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("DWGPREFIX") as string);
      return path;
    }
#endif
  }

  //####################################################

  /// <summary>
  /// Provides 'AutoCAD DataSource' extension functions
  /// for <see cref="xx_Settings"/> objects.
  /// </summary>
  static class xx_SettingsExtensions
  {
#if !NOT_COMMANDS_ENABLED
    public static void InitAcadDataSources(this xx_Settings me, melrorio.Settings.xx_IniDataSource iniSource)
    {
    }
#endif
  }
}
