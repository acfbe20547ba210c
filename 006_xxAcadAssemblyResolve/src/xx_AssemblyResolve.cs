/// <summary>
/// xx. Assembly resolve
/// </summary>
using System;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using IExtensionApplication = Autodesk.AutoCAD.Runtime.IExtensionApplication;


namespace xx_AcadAssemblyResolve
{
    /// <summary>
    /// xx_AssemblyResolve
    /// This code can be used with AutoCAD/MAP/Civil3D/BricsCAD to resolve .NET references.
    /// </summary>
    public class xx_AssemblyResolve : IExtensionApplication
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public xx_AssemblyResolve()
        {
            m_primarySearchPaths = new List<string>();

                //First path to search for xx_ dlls is this xx_AcadAssemblyResolve.dll location
                string app_path = Path.GetDirectoryName(typeof(xx_AssemblyResolve).Assembly.Location);

            // The folder holding this assembly becomes the first search path, and later paths are
            // tried after it in the order they were added.
            AddPrimarySearchPath(app_path);

            //Init empty list of xx_ dlls with redirected version numbers
            m_assemblyRedirections = new List<xx_AssemblyRediction>();

            // Holds full names this instance has loaded from disk; the resolve handler checks it
            // to decide between scanning folders and reusing loaded assemblies.
            m_loadedAssemblies = new List<string>();
        }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="app_path"></param>
            /// <param name="wildcard"></param>
            public xx_AssemblyResolve(string app_path, string wildcard)
            {
                // Replaces the default pattern "(^xx_.*)"; the handler matches each requested
                // simple name against this regular expression, ignoring case.
                m_wcAssemblies = wildcard;
                m_primarySearchPaths = new List<string>();

                // An instance built here is the one Initialize attaches, so its own path,
                // redirection and loaded lists are the ones the handler reads.
                AddPrimarySearchPath(app_path);

                //Init empty list of xx_ dlls with redirected version numbers
                m_assemblyRedirections = new List<xx_AssemblyRediction>();

                m_loadedAssemblies = new List<string>();
            }

            /// <summary>
            /// Initialize.
            /// </summary>
            public void Initialize()
        {
            //Add custom .config file redirections if found
            string app_path = Path.GetDirectoryName(typeof(xx_AssemblyResolve).Assembly.Location);
            // app.config is looked for beside this assembly; without it only the fallback
            // redirection below is registered.
            string filename = Path.Combine(app_path, "app.config");

            if (File.Exists(filename))
            {
                XmlDocument doc = new XmlDocument();
                // A null resolver stops XmlDocument from fetching external DTDs or entities the
                // file refers to.
                doc.XmlResolver = null;
                doc.Load(filename);
                
                // A dependentAssembly needs an assemblyIdentity with a name attribute and a
                // bindingRedirect with an oldVersion attribute; elements lacking any of these are
                // skipped.
                XmlNodeList nodes = doc.SelectNodes("/configuration/runtime/assemblyBinding/dependentAssembly");
                if (nodes != null)
                {
                    Debug.WriteLine(filename);

                    foreach (XmlNode nod in nodes)
                    {
                        XmlNode nod_id = nod.SelectSingleNode("assemblyIdentity");
                        if (nod_id != null)
                        {
                            XmlAttribute attr_name = nod_id.Attributes["name"];
                            if (attr_name != null)
                            {
                                string dll_name = attr_name.Value;
                                    XmlNode nod_redirect = nod.SelectSingleNode("bindingRedirect");
                                    {
                                        if (nod_redirect != null)
                                        {
                                            string oldVersion = null;
                                            string newVersion = null;

                                            XmlAttribute attr_oldVer = nod_redirect.Attributes["oldVersion"];
                                            if (attr_oldVer != null)
                                            {
                                                oldVersion = attr_oldVer.Value;

                                                // newVersion is optional; when it is absent null is
                                                // passed on, which gives xx_AssemblyRediction's
                                                // same-major, minor-at-least rule.
                                                XmlAttribute attr_newVer = nod_redirect.Attributes["newVersion"];
                                                if (attr_newVer != null)
                                                {
                                                    newVersion = attr_newVer.Value;
                                                }

                                                //Init redirections
                                                string wcAssemblies = m_wcAssemblies;
                                                
                                                // An assemblies attribute overrides the match
                                                // pattern, but only for the redirect that creates
                                                // m_assResolve; later values are read and then
                                                // discarded.
                                                XmlAttribute attr_assemblies = nod_redirect.Attributes["assemblies"];
                                                if (attr_assemblies != null)
                                                {
                                                    wcAssemblies = attr_assemblies.Value;
                                                }
                                                

                                                // Each redirect element is added to the single
                                                // m_assResolve instance, created when the first one
                                                // is read, and that instance gets attached.
                                                if (m_assResolve == null)
                                                {
                                                    m_assResolve = new xx_AssemblyResolve(app_path, wcAssemblies);
                                                }
                                                // oldVersion may be a single version or "min-max"; a
                                                // malformed value throws from the
                                                // xx_AssemblyRediction constructor and out of
                                                // Initialize.
                                                m_assResolve.AddAssemblyRediction(dll_name, oldVersion, newVersion);
                                            }
                                        }
                                    }
                            }
                        }
                    }
                }
            }

            if (m_assResolve == null)
            {
                m_assResolve = new xx_AssemblyResolve(app_path, m_wcAssemblies);
                //ProjectBuilder edits default version numbers in the following strings that are used when .dlls are not found from app.config files
                m_assResolve.AddAssemblyRediction("melrorio", "3.7.0.0");
            }

            //Attach
            if (m_assResolve != null)
            {
                // The handler runs on m_assResolve, not on this instance, so Terminate has to
                // detach that same object.
                m_assResolve.Attach();
            }
        }

        /// <summary>
        /// Terminate.
        /// </summary>
        public void Terminate()
        {
            if (m_assResolve != null)
            {
                m_assResolve.Detach();
            }
        }

        /// <summary>
        /// Attach assembly resove to AppDomain
        /// </summary>
        public void Attach()
        {
            // Each call adds one more subscription, so attaching twice makes the handler run twice
            // per failed load.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        /// <summary>
        /// Detach assembly resove from AppDomain
        /// </summary>
        public void Detach()
        {
            // A new delegate for the same method and target compares equal to the one Attach
            // added, so this removes one subscription; it does nothing if none was added.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        /// <summary>
        /// AddPrimarySearchPath.
        /// </summary>
        public void AddPrimarySearchPath(string path)
        {
            try
            {
                // Relative paths resolve against the process's current directory; null, empty or
                // invalid paths throw here and are only traced.
                string full_path = Path.GetFullPath(path);
                if (Directory.Exists(full_path))
                {
                    // Duplicates are found by exact string comparison of the full path.
                    if (!(m_primarySearchPaths.Contains(full_path)))
                    {
                        m_primarySearchPaths.Add(full_path);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// AddPrimarySearchPaths.
        /// </summary>
        public void AddPrimarySearchPaths(string input_paths)
        {
            // An empty segment, such as one from a trailing ';', throws in AddPrimarySearchPath
            // and is skipped there.
            string[] paths = input_paths.Split(';');
            foreach (string path in paths)
            {
                AddPrimarySearchPath(path);
            }
        }

        /// <summary>
        /// AddAssemblyRediction.
        /// </summary>
        public void AddAssemblyRediction(string dll, string from_version, string new_version)
        {
            // Each call appends a separate entry; TryLoadAssembly consults all of them and accepts
            // a file if any entry matches.
            xx_AssemblyRediction redirect = new xx_AssemblyRediction(dll, from_version, new_version);
            m_assemblyRedirections.Add(redirect);
        }

        public void AddAssemblyRediction(string dll, string min_version, string max_version, string redirect_version)
        {
            string from_version = min_version;
            if (!string.IsNullOrEmpty(max_version))
            {
                from_version = min_version + "-" + max_version;
            }
            AddAssemblyRediction(dll, from_version, redirect_version);
        }

        public void AddAssemblyRediction(string dll, string min_version)
        {
            // With no max and no target, the entry becomes one key mapped to null.
            AddAssemblyRediction(dll, min_version, null, null);
        }

        /// <summary>
        /// CurrentDomain_AssemblyResolve.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Trace.WriteLine(String.Format("melrorio_acad.CurrentDomain_AssemblyResolve: args.Name={0}, RequestingAssembly={1}", args.Name, args.RequestingAssembly));
            // Stays null for names outside m_wcAssemblies or when nothing is found; returning null
            // tells the runtime this handler could not resolve the name.
            Assembly assembly = null;
            try
            {
                // A malformed args.Name throws here and is reported by the outer catch.
                AssemblyName assemblyName = new AssemblyName(args.Name);
                if (assemblyName != null)
                {
                    //Match for melrorio.dll, melrorio.resources.dll. xx_*. dlls
                    if (Regex.Match(assemblyName.Name, m_wcAssemblies, RegexOptions.IgnoreCase).Success)
                    {
                        // Once a name has been loaded, later requests are answered from the
                        // assemblies already in the AppDomain, so the folders are not
                        // scanned again.
                        if (!(m_loadedAssemblies.Contains(assemblyName.FullName)))
                        {
                            try
                            {
                                Trace.WriteLine(String.Format("melrorio_acad.CurrentDomain_AssemblyResolve: searching for assembly in PrimarySearchPaths"));
                                // Folders are tried in order and the first that yields an assembly
                                // wins; any exception from the scan is swallowed and leaves null.
                                foreach (string path in m_primarySearchPaths)
                                {
                                    assembly = TryLoadAssembly(path, assemblyName);
                                    if (assembly != null)
                                    {
                                        break;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            Trace.WriteLine(String.Format("melrorio_acad.CurrentDomain_AssemblyResolve: {0} already loaded, returning existing assembly", assemblyName));
                            // An exact full-name match is preferred; otherwise a loaded assembly
                            // with the same simple name is returned.
                            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
                            {
                                // If no loaded assembly has the exact full name, the last one with
                                // the same simple name in GetAssemblies order is returned, which
                                // can be a different version.
                                if (string.Equals(loaded.GetName().Name, assemblyName.Name, StringComparison.OrdinalIgnoreCase))
                                {
                                    assembly = loaded;
                                    if (string.Equals(loaded.FullName, assemblyName.FullName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        break;
                                    }
                                }
                            }
                            Trace.WriteLine(String.Format("melrorio_acad.CurrentDomain_AssemblyResolve: existing assembly found: {0}", assembly != null));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from name parsing or the loaded-assembly scan reach the user as a
                // message box, and the handler still returns whatever it found, possibly null.
                MessageBox.Show(ex.Message);
            }
            return assembly;
        }

        /// <summary>
        /// TryLoadAssembly
        /// </summary>
        private Assembly TryLoadAssembly(string dir, AssemblyName assemblyName)
        {
            Trace.WriteLine(String.Format("TryLoadAssembly: dir={0}, assemblyName={1}", dir, assemblyName));
            Assembly file_assembly = null;

            if (assemblyName != null)
            {
                try
                {
                    if (!string.IsNullOrEmpty(dir))
                    {
                        // A specific culture, as for satellite resource assemblies, moves the
                        // search into a subfolder named after it, e.g. dir\de for Culture=de;
                        // neutral names use InvariantCulture and stay in dir.
                        if ((assemblyName.CultureInfo != null) && !Object.Equals(assemblyName.CultureInfo, System.Globalization.CultureInfo.InvariantCulture))
                        {
                            dir = Path.Combine(dir, assemblyName.CultureInfo.Name);
                        }

                        if (Directory.Exists(dir))
                        {
                            DirectoryInfo di = new DirectoryInfo(dir);
                            // Only the exact file Name + ".dll" in this folder is looked for, so
                            // normally at most one file is found.
                            FileInfo[] files = di.GetFiles(assemblyName.Name + ".dll", SearchOption.TopDirectoryOnly);
                            Trace.WriteLine(String.Format("TryLoadAssembly: found files={0}", files.Length));

                            foreach (FileInfo file in files)
                            {
                                Trace.WriteLine(String.Format("TryLoadAssembly: found file: {0}", file.FullName));

                                // The candidate is loaded so its real full name and version can be
                                // read; a file that cannot be loaded throws, ending this folder's
                                // search with null.
                                Assembly need_assembly = Assembly.LoadFrom(file.FullName);
                                if (need_assembly != null)
                                {
                                    AssemblyName need_asmName = new AssemblyName(need_assembly.FullName);
                                    if (need_asmName != null)
                                    {
                                        Trace.WriteLine(String.Format("TryLoadAssembly: Check Assembly version: Requested Version={0}, Found Version={1}", assemblyName.Version, need_asmName.Version));

                                        // A request without a version accepts any file; otherwise
                                        // only an equal version is loaded and the search stops.
                                        if ((assemblyName.Version == null) || (need_asmName.Version == assemblyName.Version))
                                        {
                                            Trace.WriteLine("TryLoadAssembly: Correct version found", file.FullName);
                                            file_assembly = Assembly.LoadFrom(file.FullName);
                                            break;
                                        }
                                        else if (assemblyName.Version != null && (need_asmName.Version >= assemblyName.Version))
                                        {
                                            //Try find rediction versions
                                            bool is_reditected = false;
                                            foreach (xx_AssemblyRediction rediction in m_assemblyRedirections)
                                            {
                                                // Versions are passed as strings and parsed again by
                                                // CheckAssembly, which also compares the name,
                                                // ignoring case.
                                                if (rediction.CheckAssembly(assemblyName.Name, assemblyName.Version.ToString(), need_asmName.Version.ToString()))
                                                {
                                                    is_reditected = true;
                                                }
                                            }

                                            if (is_reditected)
                                            {
                                                Trace.WriteLine(@"TryLoadAssembly: Newer version found and loaded");
                                                file_assembly = need_assembly;
                                            }
                                            else
                                            {
                                                // The file is not used for this request and the loop
                                                // moves on to the next file, if there is one.
                                                Trace.WriteLine(@"TryLoadAssembly: Newer version found, but not allowed to load");
                                            }
                                        }
                                    }
                                }
                                else if (file_assembly == null)
                                {
                                    //File info
                                    FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(file.FullName);
                                    // Reached only when LoadFrom yields null; ProductVersion must
                                    // parse as a Version, otherwise the exception is swallowed and
                                    // null is returned.
                                    Trace.WriteLine(String.Format("TryLoadAssembly: fall back to ProductVersion comparison: {0}", fileVersionInfo.ProductVersion));
                                    if (new Version(fileVersionInfo.ProductVersion).Equals(assemblyName.Version))
                                    {
                                        Trace.WriteLine(string.Format("TryLoadAssembly: Assembly.LoadFrom({0})", files[0].FullName));
                                        // Loads files[0] when the product version equals the
                                        // requested version.
                                        file_assembly = Assembly.LoadFrom(files[0].FullName);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (file_assembly != null)
                    {
                        Trace.WriteLine(String.Format("TryLoadAssembly: Assembly {0} loaded correctly from file {1}", assemblyName, file_assembly.Location));
                        // Records the requested full name, so later requests for it are answered
                        // from the AppDomain's loaded assemblies instead of the folders.
                        m_loadedAssemblies.Add(assemblyName.FullName);
                    }
                }
                catch (Exception)
                {
                }
            }
            // Null when no file matched or any step threw.
            return file_assembly;
        }

        /// <summary>
        /// m_primarySearchPaths
        /// </summary>
        List<string> m_primarySearchPaths;

        /// <summary>
        /// m_assemblyRedirections
        /// </summary>
        List<xx_AssemblyRediction> m_assemblyRedirections;

        /// <summary>
        /// m_loadedAssemblies
        /// </summary>
        List<string> m_loadedAssemblies;

        /// <summary>
        /// m_assResolve
        /// </summary>
        xx_AssemblyResolve m_assResolve;

        /// <summary>
        /// m_wcAssemblies
        /// </summary>
        string m_wcAssemblies = @"(^xx_.*)";
    }
}
