/*
 * Holds the ini file name and license constants together with the helpers the Revit commands call.
 * preCommand decides whether a command may run by reading the HardwareLock key from NordeRo.ini
 * and checking a hardware lock, a license key or web authorisation. initAcadApp prepares a running
 * AutoCAD by loading a helper module, trusting the add-in folders and NETLOADing NordeRo.Acad.dll.
 * GetFileName resolves every file next to the executing assembly, and both the ini helpers and the
 * AutoCAD set-up rely on it.
 */
using System;
using System.IO;
using System.Globalization;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop;
using melrorio.Interop;
using melrorio.Settings.Legacy;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

using melrorio;

using NordeRo.Resource;


namespace NordeRo
{
    public class Constants
    {
        public const string
            NORDEROINI = "NordeRo.ini";
        public const Int32
            KeyCode = 123,
            HardwareKeyBit = 24;	//HASP_PROGNUM

        /// <summary>
        /// FILEDIA is saved and set to 0 so that NETLOAD takes its path from the command line and
        /// opens no file dialog; the saved value is restored at the end.
        /// </summary>
        public static void initAcadApp(AcadApplication acApp)
        {
            acApp.Visible = true;

            acApp.LoadArx(GetFileName("AsdkHlrApi22.dbx"));
            object oldFileDia = acApp.ActiveDocument.GetVariable("FILEDIA");
            acApp.ActiveDocument.SetVariable("FILEDIA", 0);                    // Turn off FILEDIA
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Uses the first common-files folder if it exists, and otherwise the second.
            string commonFiles = (Directory.Exists("C:/iTs/iTsCommonFiles/"))
                ? @"C:\iTs\iTsCommonFiles"
                : @"C:\Ts\iTsCommonFiles";
            // Add our path to trusted Locations of autocad. otherwise we are not able to .NETLOAD the stuff that resides at our base Path
            try
            {
                // When TRUSTEDPATHS is not a string, it is left alone. Any failure while updating
                // it is swallowed, and NETLOAD is sent regardless.
                string trusted = acApp.ActiveDocument.GetVariable("TRUSTEDPATHS") as string;
                if (trusted != null)
                {
                    bool changed = false;
                    if (!trusted.Contains(path))
                    {
                        trusted += ";" + path;
                        changed = true;
                    }
                    if (!trusted.Contains(commonFiles))
                    {
                        trusted += ";" + commonFiles;
                        changed = true;
                    }
                    if (changed)
                    {
                        acApp.ActiveDocument.SetVariable("TRUSTEDPATHS", trusted);
                    }
                }
            }
            catch (Exception ex)
            {

            }

            // The "\n" ends the command line; the DLL is taken from the add-in's own folder.
            string line = string.Format("_.NETLOAD {0}\n", GetFileName("NordeRo.Acad.dll"));

            acApp.ActiveDocument.SendCommand(line);

            acApp.ActiveDocument.SetVariable("FILEDIA", oldFileDia);           // Restore FILEDIA              
        }


        /// <summary>
        /// HardwareLock is read twice, once as a bool and once as raw text. When the key is
        /// unreadable, a "not found" message appears and the result is false. When it is true, only
        /// the hardware lock bit decides, and a failure shows no message. When it is false and the
        /// raw text equals the fixed LAN string, the key check runs. If that check fails, or the
        /// text differs, web authorisation follows.
        /// </summary>
        public static bool preCommand()
        {
            bool accessOK = false;

            if (!accessOK)
            {
                bool? HardwareLock = null;
                string LANString = "";

                // Read from Ini-File, if we want to use hardware lock
                xx_IniEdit ini = new xx_IniEdit(Constants.GetFileName(NordeRo.Constants.NORDEROINI));

                if (ini.Open())
                {
                    ini.FlushBuffer();

                    HardwareLock = ini.GetBool("HardwareLock");
                    LANString = ini.GetString("HardwareLock", false);

                    ini.Close();
                }
                if (HardwareLock.HasValue)
                {
                    if (HardwareLock.Value == true)
                    {
                        if (SoftwareProtection.IsLockOk((Int32)(HardwareKeyBit)))
                        {
                            accessOK = true;
                        }
                    }
                    else if(LANString == "i-Theses")
                    {
                        if (SoftwareProtection.IsKeyOk(KeyCode, "NordeRo"+"\0", 1, -1, System.Reflection.Assembly.GetExecutingAssembly().Location) == 1)
                        {
                            accessOK = true;
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("NordeRo"+" software license not valid.", "NordeRo", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(Constants.GetFileName(NordeRo.Constants.NORDEROINI) + " not found", "NordeRo",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }

                if (!accessOK && HardwareLock.HasValue && !HardwareLock.Value)
                {
                    // If the version lookup fails, an empty version is sent to the web check.
                    string version = string.Empty;
                    try
                    {
                        FileVersionInfo fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        if (fileVersion != null)
                            version = fileVersion.FileVersion;
                    }
                    catch (Exception)
                    {
                        System.Windows.Forms.MessageBox.Show("Unable to retrieve version info from assembly.", "NordeRo");
                    }
                    //Get Language from Nordero.ini

                    string Language = "E";
                    // Read from Ini-File
                    Language = GetLanguage();

                    // Any language other than N or F switches this thread's UI culture to
                    // invariant for the later dialogs.
                    if (Language != "N" && Language != "F")
                        Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;

                    if (xx_WebAuthorisation.Validate(KeyCode, version))
                    {
                        accessOK = true;
                    }
                    else
                    {
                        // Access denied!
                        System.Windows.Forms.MessageBox.Show("NordeRo software license not valid.", "NordeRo", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                }
            }

            return accessOK;
        }


        public static string GetFileName(string file)
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), file);
        }

        /// <summary>
        /// Keys inside a section are addressed as "[chapter]key". If the stored value is "%LAN%",
        /// the text is read again from a language-specific key: key Title with Language N reads
        /// "LANN_Title".
        /// </summary>
        public static string GetIniLANString(xx_IniEdit ini, string chapter, string key, bool warning)
        {
            string POINTER_STRING = "%LAN%";
            string text = "";
            //try to get the key...
            if (chapter == string.Empty)
            {
                text = ini.GetString(key, warning);
            }
            else
            {
                text = ini.GetString("[" + chapter + "]" + key, warning);
            }
            if (text == POINTER_STRING)
            {
                //get the LAN language...
                string lan = ini.GetString("Language", warning);
                if (chapter == string.Empty)
                {
                    text = ini.GetString("LAN" + lan + "_" + key, warning);
                }
                else
                {
                    text = ini.GetString("[" + chapter + "]" + "LAN" + lan + "_" + key, warning);
                }
            }
            return text;
        }

        /// <summary>
        /// "E" is returned only when the ini cannot be opened; otherwise whatever GetString returns
        /// for Language is used.
        /// </summary>
        public static string GetLanguage()
        {
            string Language = "E";
            //Get Language from nordero.ini
            xx_IniEdit ini = new xx_IniEdit(Constants.GetFileName(NordeRo.Constants.NORDEROINI));

            if (ini.Open())
            {
                Language = ini.GetString("Language", false);
                ini.Close();
            }

            return Language;
        }
    }
}
