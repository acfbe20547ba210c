/*
 * Registers the add-in with Revit. On startup it sets the interface language, builds the ribbon
 * panel and hooks an assembly-resolve handler, which it unhooks on shutdown. The handler supplies
 * AutoCAD interop and melrorio assemblies when normal loading fails. For the interop it reads the
 * AutoCAD path from NordeRo.ini and loads the DLL next to that file. For melrorio it gathers
 * copies from six groups of folders and loads the one with the highest product version. An
 * assembly already loaded whose full name matches the request is returned in place of either.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;

using ExportXMLInfo;

using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using NordeRo.Resource;

namespace NordeRo.Revit
{
    //Возвращает или задает флаг выполнения внешней команды в транзакции (требуемый параметр для всех внешних команд)
    [Transaction(TransactionMode.Manual)]
    //Возвращает или задает опцию достоверности элементов, меняющихся во время обработки этой команды
    [Regeneration(RegenerationOption.Manual)]
    //Возвращает или задает режим, который Revit использует для журналирования внешней команды с помощью журнальных файлов
    [Journaling(JournalingMode.UsingCommandData)]
    public partial class Ribbon : IExternalApplication
    {

        /// <summary>
        /// Declares ole32's CLSIDFromProgID, which returns an HRESULT and writes out the class GUID
        /// registered for a COM ProgID.
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern int CLSIDFromProgID(
             [MarshalAs(UnmanagedType.LPWStr)] string lpszProgID,
             out Guid pclsid);
        //Метод, срабатывающий при старте Revit. Здесь перечислены команды, доступные из Revit.
        public Result OnStartup(UIControlledApplication application)
        {

            // Attached before language setup and panel creation run, so any assembly those calls
            // need that cannot be found the normal way goes through the handler.
            AppDomain.CurrentDomain.AssemblyResolve += new System.ResolveEventHandler(CurrentDomain_AssemblyResolve);

            try
            {
                AttributeTranslate.SetLanguage();
                CreateNordeRoRibbonPanel(application);

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                // An exception whose message is exactly the collection-modified text is not shown,
                // and startup still returns Succeeded.
                if (ex.Message != "Collection was modified; enumeration operation may not execute.")
                {
                    // Any other exception is shown in full, stack trace included, and the add-in
                    // reports a failed startup.
                    MessageBox.Show(ex.ToString(), "PriteVo Extensions Ribbon");
                    return Result.Failed;
                }

                return Result.Succeeded;
            }
        }

        //Метод, срабатывающий при закрытии Revit.
        public Result OnShutdown(UIControlledApplication application)
        {
            // Removing with a new delegate instance works because delegates compare equal by
            // target and method, so this detaches the handler added in OnStartup.
            AppDomain.CurrentDomain.AssemblyResolve -= new System.ResolveEventHandler(CurrentDomain_AssemblyResolve);
            return Result.Succeeded;
        }

        private System.Reflection.Assembly CurrentDomain_AssemblyResolve(System.Object sender, ResolveEventArgs args)
        {
            // Stays null unless a branch below finds something, and returning null tells the
            // runtime the request could not be resolved.
            Assembly MyAssembly = null;

            // Check if it is looking for Autodesk.AutoCAD.Interop
            if (args.Name.Contains("Autodesk.AutoCAD.Interop"))
            {
                // If NordeRo.ini cannot be opened, no interop assembly is loaded by this branch.
                melrorio.Settings.Legacy.xx_IniEdit f = new melrorio.Settings.Legacy.xx_IniEdit(Constants.GetFileName("NordeRo.ini"));
                if (f.Open())
                {
                    // AcadPath is treated as a file path and its folder is searched, e.g.
                    // D:\Acad\acad.exe leads to D:\Acad\Autodesk.AutoCAD.Interop.dll.
                    string AcadDwgPath = Constants.GetIniLANString(f, "", "AcadPath", true);
                    f.Close();
                    if (!String.IsNullOrEmpty(AcadDwgPath))
                    {
                        string dllPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(AcadDwgPath), "Autodesk.AutoCAD.Interop.dll");
                        if (System.IO.File.Exists(dllPath))
                        {
                            MyAssembly = System.Reflection.Assembly.LoadFrom(dllPath);
                        }
                    }
                }
            }

            // Check if it is looking for melrorio
            if (args.Name.Contains("melrorio") && !args.Name.Contains("resources"))
            {
                bool boFind = false;
                System.Version maxVer = new System.Version(0, 0, 0, 0);
                string maxVerPath = "";

                // Holds distinct full paths. The Contains checks keep a file found in two
                // locations from being added twice.
                List<string> pathDLL = new List<string>();

                //загружаем подходящие файлы
                for (int i = 1; i < 7; i++)
                {
                    // Cases run in order 1 to 6, which fixes the list order. That order decides
                    // ties later, since only a strictly greater version replaces the current
                    // choice.
                    switch (i)
                    {
                        //1.В корне системного диска (папка iTs или Ts)
                        case 1:
                            {
                                // GetPathRoot returns the root with its backslash, e.g. C:\, so
                                // plain concatenation yields C:\iTs\melreTia\.
                                string dir = Path.GetPathRoot(Environment.SystemDirectory);
                                // The iTs folder is used when it exists and Ts otherwise, e.g.
                                // C:\iTs\melreTia\melrorio.dll.
                                string strTryPath = Path.Combine(Directory.Exists(dir + "iTs\\melreTia\\") ? dir + "iTs\\melreTia\\" : dir + "Ts\\melreTia\\", "melrorio.dll");
                                if (!String.IsNullOrEmpty(strTryPath) && File.Exists(strTryPath))
                                {
                                    boFind = true;
                                    if (!pathDLL.Contains(strTryPath))
                                        pathDLL.Add(strTryPath);
                                }
                            }
                            break;
                        //2.Рядом с приложением
                        case 2:
                            {
                                string strTryPath = Constants.GetFileName("melrorio.dll");
                                if (!String.IsNullOrEmpty(strTryPath) && File.Exists(strTryPath))
                                {
                                    boFind = true;
                                    if (!pathDLL.Contains(strTryPath))
                                        pathDLL.Add(strTryPath);
                                }
                            }
                            break;
                        //3. В папке пользовательских данных
                        case 3:
                            {
                                string strTryPath = Constants.GetFileName(@"melreTia\melrorio.dll");
                                if (!String.IsNullOrEmpty(strTryPath) && File.Exists(strTryPath))
                                {
                                    boFind = true;
                                    if (!pathDLL.Contains(strTryPath))
                                        pathDLL.Add(strTryPath);
                                }
                            }
                            break;
                        //4.В папке(ах) из Path/Переменная среды PATH
                        case 4:
                            {
                                // Each entry of the Path variable is tried. An empty entry, as
                                // after a trailing semicolon, gives the bare name melrorio.dll,
                                // checked against the current directory.
                                foreach (string dir in Environment.GetEnvironmentVariable("Path").Split(';'))
                                {
                                    string strTryPath = System.IO.Path.Combine(dir, "melrorio.dll");
                                    if (!String.IsNullOrEmpty(strTryPath) && System.IO.File.Exists(strTryPath))
                                    {
                                        boFind = true;
                                        if (!pathDLL.Contains(strTryPath))
                                            pathDLL.Add(strTryPath);
                                    }
                                }
                            }
                            break;
                        //5.В папке ApplicationPlugins общих данных приложений
                        case 5:
                            {
                                string allDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Autodesk\ApplicationPlugins\");
                                // Inside the for loop, continue skips straight to case 6, which
                                // here has the same effect as break.
                                if (!Directory.Exists(allDir))
                                    continue;
                                // The search is recursive, so copies in any plugin bundle
                                // subfolder are found, and each copy is added.
                                foreach (string strTryPath in Directory.GetFiles(allDir, "melrorio.dll", SearchOption.AllDirectories))
                                {
                                    if (!String.IsNullOrEmpty(strTryPath) && File.Exists(strTryPath))
                                    {
                                        boFind = true;
                                        if (!pathDLL.Contains(strTryPath))
                                            pathDLL.Add(strTryPath);
                                    }
                                }
                            }
                            break;
                        //6.В папке pelvoVan общих данных приложений
                        case 6:
                            {
                                string allDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"pelvoVan\");
                                // Same recursive search under pelvoVan, guarded by an if instead
                                // of continue.
                                if (Directory.Exists(allDir))
                                {
                                    foreach (string strTryPath in Directory.GetFiles(allDir, "melrorio.dll", SearchOption.AllDirectories))
                                    {
                                        if (!String.IsNullOrEmpty(strTryPath) && File.Exists(strTryPath))
                                        {
                                            boFind = true;
                                            if (!pathDLL.Contains(strTryPath))
                                                pathDLL.Add(strTryPath);
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }

                //определяем самый новый
                if (boFind)
                {
                    foreach (string strPath in pathDLL)
                    {
                        System.Version ver = new System.Version(FileVersionInfo.GetVersionInfo(strPath).ProductVersion);
                        if (ver > maxVer)
                        {
                            maxVer = ver;
                            maxVerPath = strPath;
                        }
                    }

                    // Only the newest copy is loaded; the other candidates are left alone.
                    MyAssembly = System.Reflection.Assembly.LoadFrom(maxVerPath);
                }
            }

            //no need to load it, we will return dll from previously loaded
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.FullName.Equals(args.Name))
                {
                    MyAssembly = a;
                    break;
                }
            }
            // Null when neither branch loaded anything and no loaded assembly matched.
            return MyAssembly;
        }



    }
}
