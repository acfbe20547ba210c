using NordeRo.Resource;
using System;
using System.IO;
using System.Reflection;
using melrorio.Settings.Legacy;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop;
using melrorio;

namespace NordeRo
{
    /// <summary>
    ///   Provides a placeholder for the definition of constant values.
    /// </summary>
    public class Constants
    {
        public const string NORDEROINI = "NordeRo.ini";

        public const int KeyCode = 123;
        public const int HardwareKeyBit = 24;

        /// <summary>
        ///  Activates the AutoCAD application, loads required components and instruments the moonlighting of the plugin's
        ///  commands to the AutoCAD session.
        /// </summary>
        /// <param name="acApp">Reference to the instance of AutoCAD under command and control of the plugin.</param>
        /// <remarks>
        ///  The initialisation sequence introduces a temporary change in value of AutoCAD's global setting <c>FILEDIA</c>
        ///  to prevent warning messages about accessing plugin files from appearing.
        ///  Immediately thereafter, the setting is restored to its original value.
        /// </remarks>
        public static void initAcadApp(AcadApplication acApp) {
            acApp.Visible = true;
            acApp.LoadArx(GetFileName("AsdkHlrApi22.dbx"));
            object fileDia = acApp.ActiveDocument.GetVariable("FILEDIA");
            acApp.ActiveDocument.SetVariable("FILEDIA", 0);
            string AssyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string CommonPath;
            // The first folder wins when it exists; otherwise the second is used, whether or not
            // it exists.
            if (Directory.Exists("C:/iTs/melreTia/"))
                CommonPath = "C:\\iTs\\melreTia";
            else
                CommonPath = "C:\\Ts\\melreTia";
            try
            {
                string TrustedPaths = acApp.ActiveDocument.GetVariable("TRUSTEDPATHS") as string;
                if (TrustedPaths != null)
                {
                    bool PathsChanged = false;
                    // Contains is a substring test, so a path already present as part of a longer
                    // entry counts as present and is not appended.
                    if (!TrustedPaths.Contains(AssyPath))
                    {
                        TrustedPaths = TrustedPaths + ";" + AssyPath;
                        PathsChanged = true;
                    }
                    if (!TrustedPaths.Contains(CommonPath))
                    {
                        TrustedPaths = TrustedPaths + ";" + CommonPath;
                        PathsChanged = true;
                    }
                    // TRUSTEDPATHS is written only when something was appended, leaving an
                    // unchanged list untouched.
                    if (PathsChanged)
                    {
                        acApp.ActiveDocument.SetVariable("TRUSTEDPATHS", TrustedPaths);
                    }
                }
            }
            catch (Exception)
            {
                // Ignore if TRUSTEDPATHS is not available (does not exist in all versions)
            }
            // The trailing newline ends the NETLOAD prompt so the command runs without waiting for
            // more input.
            string cmd = string.Format("_.NETLOAD {0}{1}", NordeRo.Constants.GetFileName("NordeRo.Acad.dll"), '\n');
            acApp.ActiveDocument.SendCommand(cmd);
            // FILEDIA goes back to the value read before it was set to 0, so the user's dialog
            // setting survives the load.
            acApp.ActiveDocument.SetVariable("FILEDIA", fileDia);
        }

        /// <summary>
        /// Verifies that the software has been registered. 
        /// </summary>
        /// <returns>true if the license-based activation has succeeded; false otherwise.</returns>
        public static bool preCommand()
        {
            // Starts false; every branch below must set it to true explicitly for a command to
            // proceed.
            bool licenseOk = false;

            if (!licenseOk)
            {
                Nullable<bool> hwLock = null;
                string softwareVendor = "";
                xx_IniEdit ini = new xx_IniEdit(Constants.GetFileName(NORDEROINI));
                if (ini.Open())
                {
                    ini.FlushBuffer();
                    // Null here means the ini file could not be opened or has no HardwareLock
                    // entry, which is reported as a missing file below.
                    hwLock = ini.GetBool("HardwareLock");
                    // The same HardwareLock key is read a second time as a string and compared
                    // with a vendor name further down.
                    softwareVendor = ini.GetString("HardwareLock", false);
                    ini.Close();
                }

                if (hwLock.HasValue)
                {
                    if (hwLock.Value)
                    {
                        if (melrorio.Interop.SoftwareProtection.IsLockOk(Constants.HardwareKeyBit))
                        {
                            licenseOk = true;
                        }
                        else
                        {
                            // License is not valid
                        }
                    }
                    else
                    {
                        // The comparison is exact and case-sensitive; any other value leaves the
                        // licence unchecked at this step and falls through to the online check.
                        if (softwareVendor == "pelvoVan")
                        {
                            // API Option
                            if (melrorio.Interop.SoftwareProtection.IsKeyOk(Constants.KeyCode, "NordeRo\0", 1, -1, Assembly.GetExecutingAssembly().Location) == 1)
                            {
                                licenseOk = true;
                            }
                            else
                            {
                                // License is not valid
                                MessageBox.Show("NordeRo software license not valid.", "NordeRo", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }
                        else
                        {
                            // Unknown software vendor.
                        }
                    }
                }
                else
                {
                    MessageBox.Show(Constants.GetFileName(NORDEROINI) + " not found", "NordeRo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // The online check runs only when the ini explicitly says HardwareLock is false
                // and the vendor key did not succeed; a failed hardware key never reaches it.
                if (!licenseOk && hwLock.HasValue && !hwLock.Value)
                {
                    string version = "";
                    try
                    {
                        System.Diagnostics.FileVersionInfo fv = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                        // If version info cannot be read, an empty version string is still passed
                        // to the online validation.
                        if (fv != null)
                            version = fv.FileVersion;
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Unable to retrieve version info from assembly.", "NordeRo");
                    }

                    string language = "E";
                    language = GetLanguage();
                    // Only the N and F languages keep the current UI culture; any other value,
                    // including E, switches to the invariant culture before validation.
                    if (language != "N" && language != "F")
                    {
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;
                    }

                    if (melrorio.xx_WebAuthorisation.Validate(Constants.KeyCode, version))
                    {
                        licenseOk = true;
                    }
                    else
                    {
                        // License is not valid
                        MessageBox.Show("NordeRo software license not valid.", "NordeRo", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }

            // True only when the hardware key, the vendor key or the online check succeeded.
            return licenseOk;
        }

        /// <summary>
        /// Compiles a full path from a path relative to where the plugin assembly is located.
        /// </summary>
        /// <param name="file">Relative path of a file.</param>
        /// <returns>The full (absolute) path of the file.</returns>
        public static string GetFileName(string file)
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), file);
        }

        public static string GetIniLANString(xx_IniEdit ini, string chapter, string key, bool warning)
        {
            string value = "";

            // An empty chapter reads the bare key; otherwise the key is prefixed with "[chapter]".
            if (chapter == string.Empty)
                value = ini.GetString(key, warning);
            else
            {
                value = ini.GetString("[" + chapter + "]" + key, warning);
            }
            // "%LAN%" redirects to a language-specific key, for example Language "F" and key
            // "Title" read "LANF_Title".
            if (value == "%LAN%")
            {
                string LAN_ = ini.GetString("Language", warning);
                if (chapter == string.Empty)
                    value = ini.GetString("LAN" + LAN_ + "_" + key, warning);
                else
                    value = ini.GetString("[" + chapter + "]LAN" + LAN_ + "_" + key, warning);
            }
            return value;
        }

        public static string GetLanguage()
        {
            string language = "E";
            xx_IniEdit ini = new xx_IniEdit(Constants.GetFileName(NORDEROINI));
            if (ini.Open())
            {
                // Replaces the default "E" with whatever the ini holds once it opens, even an
                // empty value.
                language = ini.GetString("Language", false);
                ini.Close();
            }
            return language;
        }


    }
}
