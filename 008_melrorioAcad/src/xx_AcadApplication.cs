/*
 * An AutoCAD extension entry point that also supplies one Lisp function, two commands and a static
 * menu helper. Initialize logs a startup message once. The Lisp function ITC_SHOWCLEANUPTOOL reads
 * a user name and an index, checks the assembly's file version with xx_WebAuthorisation, and then
 * either brings forward the cleanup wizard that is already open or creates one. Two commands add
 * or remove an xx_AcadDebugListener in System.Diagnostics.Trace.Listeners, and both find it
 * through FindTraceListener. AddOsnapCursorMenu edits the current menu customization file to put a
 * macro item on the object snap cursor menu.
 */
using System;
using System.Collections.Generic;

using melrorio;

#region Autodesk.AutoCAD
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Customization;
#endregion

namespace melrorio.Acad
{
   /// <summary>
   /// Summary description for AcadApplication.
   /// </summary>
   public class xx_AcadApplication : IExtensionApplication
   {
      /// <summary>
      /// Guards Initialize so that the startup message is logged at most once for each instance.
      /// </summary>
      private bool m_initialized = false;
      private static List<string> m_allowNewerAssemblyVersion = new List<string>(); 

      public xx_AcadApplication()
      {
      }

      #region IExtensionApplication Members

      public void Initialize()
      {
         if (!m_initialized) {
            m_initialized = true;

            xx_Debug.Message("melrorio_acad.Initialize()");
         }
      }

      public void Terminate()
      {
      }

      #endregion

      /// <summary>
      /// Finds or creates the macro group and the macro by id, and then overwrites the macro's
      /// command, name and help text. A pop-up item is appended only if no item already points at
      /// that macro id. Returns false if anything throws, and true otherwise, even when nothing
      /// changed.
      /// </summary>
      public static bool AddOsnapCursorMenu(string macrogroup, string menumacroId, 
                                            string macroname, string macrocommand, string macrodescription,
                                            string popupname)
      {
         bool returnValue = true;

         try
         {
            Autodesk.AutoCAD.EditorInput.Editor ed;
            ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            string menuName;
            // MENUNAME is used as a base path, and appending ".cuix" gives the customization file
            // that is opened below.
            menuName = (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("MENUNAME");
            menuName = menuName + ".cuix";

            CustomizationSection customSection      = new CustomizationSection(menuName);
            PopMenuCollection coll = customSection.MenuGroup.PopMenus;
            // The pop-up menu is looked up by its display name, and the ampersand accelerator is
            // part of that name.
            PopMenu aPopMenu = coll.FindPopWithName("&Object Snap Cursor Menu");

            MacroGroup aMacroGroup  = customSection.MenuGroup.FindMacroGroup(macrogroup);
            if (aMacroGroup == null) {
               aMacroGroup = new MacroGroup(macrogroup, customSection.MenuGroup);
            }

            if (aMacroGroup != null) {
               // An existing macro with this id is reused, so calling again with new texts updates
               // its command, name and help string.
               MenuMacro aMenuMacro = customSection.getMenuMacro(menumacroId);
               if (aMenuMacro == null) {
                  aMenuMacro = new MenuMacro(aMacroGroup, macroname, macrocommand, menumacroId);
               }

               if (aMenuMacro != null && aMenuMacro.macro != null) {
                  aMenuMacro.macro.Command      = macrocommand;
                  aMenuMacro.macro.Name         = macroname;
                  aMenuMacro.macro.HelpString   = macrodescription;

                  // Search the pop-up menu items to locate ours
                  bool popItemExist = false;
                  // Only PopMenuItem entries carry a MacroID, so other kinds of menu entries are
                  // skipped. The loop keeps going after a match, but the result is the same.
                  foreach (PopMenuItemBase i in aPopMenu.PopMenuItems) {
                     if (i is PopMenuItem) {
                        if ((i as PopMenuItem).MacroID == menumacroId) {
                           popItemExist = true;
                        }
                     }
                  }

                  if (!popItemExist) {
                     // Passing PopMenuItems.Count as the index places the new item at the end of
                     // the menu.
                     PopMenuItem aPopMenuItem = new PopMenuItem(aMenuMacro, popupname,
                                                                 aPopMenu, aPopMenu.PopMenuItems.Count);

                     aPopMenu.PopMenuItems.Add(aPopMenuItem);

                     // Saving is reached only on the branch that appended a new item. Changes made
                     // to an existing macro are written only when an item is added in the same
                     // call.
                     if (customSection.IsModified) {
                        customSection.Save();
                     }
                  }
               }
            }
         }
         catch (System.Exception)
         {
            // Any exception, including one raised while opening or saving the file, is reported to
            // the caller only as false.
            returnValue = false;
         }

         return returnValue;
      }

      /// <summary>
      /// Expects (ITC_SHOWCLEANUPTOOL "name" [index]). For example, ("abc" 2) gives the user "abc"
      /// and index 2. ("abc" "x") gives index 0, because the conversion fails. (5) gives no user
      /// name, so nothing is shown.
      /// </summary>
      [LispFunctionAttribute( "ITC_SHOWCLEANUPTOOL")]
      public void iTcShowCleanupTool(ResultBuffer args)
      {
         if (args != null)
         {
            TypedValue[] arg = args.AsArray();
            int arg_index = 0;
            string strUserName = null;
            int intIndex = 0;

            if (arg != null && arg.Length >= 1)
            {
               if (arg[0].TypeCode == (int)LispDataType.Text)
                  strUserName = (string)arg[0].Value;

               if (arg.Length >= 2) { 
                  try {
                     intIndex = Convert.ToInt32( arg[1].Value );
                  }
                  catch (System.Exception) {
                     intIndex = 0;
                  }
               }
            }

            // Without a non-empty text first argument, the function returns without doing
            // anything.
            if (string.IsNullOrEmpty(strUserName) == false) {
               string strVersion = "";
               try {
                  System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                  // If the version cannot be read, a message box is shown and strVersion stays
                  // empty, but the authorisation check still runs with it.
                  var myFileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(asm.Location);
                  if (myFileVersionInfo != null) {
                     strVersion = myFileVersionInfo.FileVersion;
                  }
               }
               catch (System.Exception) {
                  System.Windows.Forms.MessageBox.Show("Unable to retrieve version info from assembly.", 
                                                       "melrorio_acad.dll (iTcShowCleanupTool)");
               }

               // The wizard is shown only when xx_WebAuthorisation.Validate accepts this id and
               // version.
               if (xx_WebAuthorisation.Validate(9901, strVersion)) {
                  // At most one wizard is kept: an existing one is made visible, restored from
                  // minimized and focused. Otherwise a new one is shown modelessly, so the drawing
                  // stays usable while it is open.
                  if (melrorio.Acad.CleanupComponents.xx_CleanupWizard.ActiveInstance != null) {
                     melrorio.Acad.CleanupComponents.xx_CleanupWizard activeInstance;
                     activeInstance = melrorio.Acad.CleanupComponents.xx_CleanupWizard.ActiveInstance;

                     if (activeInstance.Visible == false) {
                        activeInstance.Visible = true;
                     }

                     if (activeInstance.WindowState == System.Windows.Forms.FormWindowState.Minimized) {
                        activeInstance.WindowState = System.Windows.Forms.FormWindowState.Normal;
                     }

                     activeInstance.Focus();
                  }
                  else {
                     // Create Dialog
                     melrorio.Acad.CleanupComponents.xx_CleanupWizard dlgMain = new melrorio.Acad.CleanupComponents.xx_CleanupWizard(strUserName, intIndex);
                     Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(dlgMain);
                  }
               }
            }
         }
      }

      /// <summary>
      /// The check prevents a second listener from being added, which would make every trace
      /// message appear twice.
      /// </summary>
      [CommandMethodAttribute("ITC_ENABLE_DEBUG_TO_COMMANDLINE")]
      public void iTcEnableDebugLog()
      {
         // Check already loaded
         if( IsAcadDebugListenerLoaded())
         { 
            xx_Debug.Message("xx_AcadDebugListener already registered");
            return;
         }

         System.Diagnostics.Trace.Listeners.Add(new xx_AcadDebugListener());
         xx_Debug.Message("xx_AcadDebugListener registered successful");
      }

      [CommandMethodAttribute("ITC_DISABLE_DEBUG_TO_COMMANDLINE")]
      public void iTcDisableDebugLog()
      {
         var theListener = FindTraceListener<xx_AcadDebugListener>();
         if(theListener == null)
         { 
            xx_Debug.Message("xx_AcadDebugListener not registered");
            return;
         }

         // The message is logged before the listener is removed, so it still reaches the command
         // line through that listener.
         xx_Debug.Message("xx_AcadDebugListener unregistered successful");
         System.Diagnostics.Trace.Listeners.Remove(theListener);
      }

      /// <summary>
      /// Returns the first listener in Trace.Listeners that is a T (or derives from it), or null if
      /// there is none.
      /// </summary>
      private static T FindTraceListener<T>() where T : System.Diagnostics.TraceListener
      {
         T theListener = null;

         foreach( System.Diagnostics.TraceListener tl in System.Diagnostics.Trace.Listeners)
         { 
            theListener = tl as T;
            if (theListener != null)
            {
               break;
            }
         }

         return theListener;
      }

      private static bool IsAcadDebugListenerLoaded()
      {
         return FindTraceListener<xx_AcadDebugListener>() != null;
      }
   }
}
