namespace NordeRo
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using Autodesk.AutoCAD.Interop;
    using melrorio.Interop;
    using melrorio.Settings.Legacy;

    public class Constants
	{
        public const string NORDEROINI = "NordeRo.ini";

        /// <summary>
        /// The same code is passed to the key check and to the online validation in preCommand.
        /// </summary>
        public const int KeyCode = 123;
        /// <summary>
        /// This is the bit passed to the hardware lock check.
        /// </summary>
        public const int HardwareKeyBit = 24;

        /// <summary>
        /// Initialize AutoCAD application
        /// </summary>
        /// <param name="acApp"></param>
        public static void initAcadApp(AcadApplication acApp)
		{
            // Makes the host window visible before it is prepared for the add-in.
            acApp.Visible = true;

            // load RealDWG libraries
            acApp.LoadArx(GetFileName("AsdkHlrApi22.dbx"));

            // turn of FILEDIA because load arx opens a message box
            object fileDia = acApp.ActiveDocument.GetVariable("FILEDIA");
            // The previous value was saved above and is written back after NETLOAD is sent. Any
            // new early exit between these steps would leave file dialogs switched off.
            acApp.ActiveDocument.SetVariable("FILEDIA", 0);

            /* Find the path of this assembly */
            string codeBase = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // Find path to common files
            string commonFilesPath = Directory.Exists(@"C:/iTs/iTsCommonFiles/") ? @"C:\iTs\iTsCommonFiles" : @"C:\Ts\iTsCommonFiles";

            // Failures here are swallowed, so setup continues even when the trusted paths cannot
            // be read or written.
            try
            {
                // A value that is not a string gives null, and then the list is left unchanged.
                string trustedPaths = acApp.ActiveDocument.GetVariable("TRUSTEDPATHS") as string;
                if (trustedPaths != null)
                {
                    bool changed = false;

                    // Check if the path of the assembly is in the list of trusted locations
                    if (!trustedPaths.Contains(codeBase))
                    {
                        // The check is a substring test, so a folder counts as present if its path
                        // appears inside any longer entry.
                        trustedPaths += ";" + codeBase;
                        changed = true;
                    }

                    // Check if the path to the common files folder is in the list of trusted locations
                    if (!trustedPaths.Contains(commonFilesPath))
                    {
                        trustedPaths += ";" + commonFilesPath;
                        changed = true;
                    }

                    // If one of the above paths was missing and has been added, update the trusted location paths in AutoCAD
                    if (changed)
                    {
                        // The list is written back only when something was appended, which avoids
                        // needless writes on later starts.
                        acApp.ActiveDocument.SetVariable("TRUSTEDPATHS", trustedPaths);
                    }
                }
            }
            catch (System.Exception)
            {
                // Unable to change the trusted paths, will not bother the user
            }

            // load the assembly
            string sCmd = string.Format("_.NETLOAD {0}\n", GetFileName("NordeRo.Acad.dll"));
            // The command ends with a newline so the host runs it as if Enter were pressed.
            acApp.ActiveDocument.SendCommand(sCmd);
			// restore FILEDIA
			acApp.ActiveDocument.SetVariable("FILEDIA", fileDia);
		}

		/// <summary>
		/// License Types
		/// </summary>
		/// <returns></returns>
		public static bool preCommand()
		{
			// The licence is accepted if any one of three checks passes: hardware lock, licence
			// key, or online validation.
			bool bOK = false;
			if (!bOK)
			{
				// This stays null only when the settings file could not be opened, and in that
				// case the "not found" message is shown.
				bool? hardwareLock = null;
                string licenseType = "";

                xx_IniEdit ini = new xx_IniEdit(GetFileName(NORDEROINI));
                if (ini.Open())
                {
                    // Flushes the buffer before reading so that values written earlier in the
                    // session are picked up.
                    ini.FlushBuffer();
                    hardwareLock = ini.GetBool("HardwareLock");
                    // The same entry is read twice: once as a boolean for the lock choice, and
                    // once as text for the licence type.
                    licenseType = ini.GetString("HardwareLock", false);

                    ini.Close();
                }

                if (hardwareLock != null)
				{
					// With the hardware lock on, a failed lock check shows no message and no
					// online check follows, so the result is simply false.
					if ((bool)hardwareLock)  // hardware protection
					{
						if (SoftwareProtection.IsLockOk(HardwareKeyBit) == true)
							bOK = true;
					}
                    else if (licenseType == "i-Theses")
					{
                        // Only a return value of 1 counts as valid. Any other value leads to the
                        // message below.
                        int nIsOK = SoftwareProtection.IsKeyOk(KeyCode, "NordeRo\0", 1, -1, System.Reflection.Assembly.GetExecutingAssembly().Location);
                        if (nIsOK == 1)
                        {
							bOK = true;
						}
                        else
						{
							System.Windows.Forms.MessageBox.Show("NordeRo software license not valid.", "NordeRo",
								System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
						}
					}
				}
                else
                {
                    // This message is only shown when the file could not be opened.
                    System.Windows.Forms.MessageBox.Show(GetFileName(NORDEROINI) + " not found", "NordeRo",
						System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }

				// ***** PriteVo validation *****
				if (!bOK && hardwareLock != null && ((bool)hardwareLock) == false)
				{
					string version = "";
					// If the version cannot be read, the validation is sent an empty version
					// string.
					try
					{
						FileVersionInfo info = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
						if (info != null)
						{
							version = info.FileVersion;
						}
					}
					catch(Exception)
					{
						System.Windows.Forms.MessageBox.Show("Unable to retrieve version info from assembly.", "NordeRo");
					}

					string language = "E";
					language = GetLanguage();

					// Any language other than Dutch or French switches the thread to the invariant
					// culture for the online check. This change is not undone afterwards.
					if (language != "N" && language != "F")
					{
						Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
					}

					// Check PriteVo license
					if (melrorio.xx_WebAuthorisation.Validate(KeyCode, version))
					{
						bOK = true;
					}
					else
					{
						System.Windows.Forms.MessageBox.Show("NordeRo software license not valid.", "NordeRo",
							System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					}
				}
			}
			return bOK;
		}

        /// <summary>
        /// Returns the full path of the file, that is expected to reside
        /// in the same location as this assembly.
        /// Example: GetFileName("Components.txt")
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
		public static string GetFileName(string file)
        {
            // The path is built from this assembly's folder, not from the working directory.
            // Example: with the assembly in C:\A, "NordeRo.ini" gives C:\A\NordeRo.ini.
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), file);
        }

		/// <summary>
		/// Returns a string based on the current UI language and the chapter and key name.
		/// If the key is not defined in an ini file, the expression "LANE_" + key 
		/// or "LANN_" + key or "LANF_" + key will be used, depending on the current language.
		/// If the corresponding language version of the chapter + key does not 
		/// exist, the default (English) version will be returned.
		/// </summary>
		/// <param name="ini">The ini file to read the information from.</param>
		/// <param name="chapter">The chapter name - may be an empty string.</param>
		/// <param name="key">The key name - may not be an empty string.</param>
		/// <param name="warning"></param>
		/// <returns>The string value, or else "".</returns>
		public static string GetIniLANString(xx_IniEdit ini, string chapter, string key, bool warning)
		{
			string returnStr = "";

			// Chapter keys are written as "[chapter]key". Only an exactly empty chapter skips the
			// brackets, so a null chapter still takes the bracket form.
			if (chapter == string.Empty)
			{
				returnStr = ini.GetString(key, warning);
			}
			else
			{
				returnStr = ini.GetString("[" + chapter + "]" + key, warning);
			}

			// The placeholder "%LAN%" sends the lookup to the language-specific key. For example,
			// with Language=N and key "Title", the key becomes "LANN_Title", or
			// "[chapter]LANN_Title" when a chapter is given.
			if (returnStr == "%LAN%")
			{
				string lan = ini.GetString("Language", warning);

				if (chapter == string.Empty)
				{
					returnStr = ini.GetString("LAN" + lan + "_" + key, warning);
				}
				else
				{
					returnStr = ini.GetString("[" + chapter + "]LAN" + lan + "_" + key, warning);
				}
			}

			return returnStr;
		}
        public static string GetLanguage()
        {
            // "E" is returned only when the file does not open. Otherwise the stored value is
            // returned as it is, even if it is not E, N or F.
            string language = "E";
            /* UI language - Possible valus: E=English, N=Dutch, F=French */
            xx_IniEdit ini = new xx_IniEdit(GetFileName(NORDEROINI));
            if (ini.Open())
            {
                language = ini.GetString("Language", false);
                ini.Close();
            }
            return language;
        }
    }
}
