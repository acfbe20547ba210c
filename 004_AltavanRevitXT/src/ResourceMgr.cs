/*
 * Gives static access to the add-in's shared resources: fixed vendor and label strings, the keys
 * of calculated-parameter formulas, user settings and embedded images. Each settings property
 * forwards its get and set straight to Settings.Default. A set therefore changes only the
 * in-memory value until SaveProperties writes it to the user's settings store. Each image method
 * returns one entry of the generated Properties.Resources class, so forms and ribbon code can
 * fetch icons without referencing that class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using Kobi.Licensing.Check;
using Kobi.Licensing.Check.CheckNotAuthLExceptions;
using Kobi.Licensing.Check.CheckNotPassengerLExceptions;

using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.Library.Guards;

using Altavan.RevitXT.WPF;
using Altavan.RevitXT.WPF.ModelessFilter;
using Altavan.RevitXT.Loader;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Data;
using Altavan.RevitXT.WPF.Template;
using Altavan.RevitXT.Analysis;
using Altavan.RevitXT.Coordinates;
using Altavan.Library.Integrity;
using RibbonService = Altavan.RevitXT.Library.RibbonService;
using Altavan.RevitXT.Library.DebugMessages;
using Settings = Altavan.RevitXT.Properties.Settings;
using Image = System.Drawing.Image;

namespace Altavan.RevitXT
{
    /// <summary>
    /// Manager class to access application-wide resources.
    /// These may vary depending on which vendor version 
    /// of the application we are building.
    /// </summary>
    public class ResourceMgr
    {
        /// <summary>
        /// Because this is const, its value is compiled into every assembly that reads it, so
        /// changing it needs those assemblies rebuilt.
        /// </summary>
        public const string S_VENDOR = "ALTAVAN";

        /// <summary>
        /// Display labels for the sequence, view, room and instance options. These are plain
        /// English literals and nothing here passes them through Locale.
        /// </summary>
        public const string MSG_P_STRING = "String";
        public const string MSG_PG_MANUAL = "Manual";
        public const string MSG_P_NUMERIC_SEQUENCE = "Numeric Sequence";
        public const string MSG_P_DIRECTION_SEQUENCE = "Direction";
        public const string MSG_P_ALPHABETICAL_SEQUENCE = "Alphabetical Sequence";
        public const string MSG_P_VIEW_NAME = "View Name";
        public const string MSG_P_VIEW_NUMBER = "View Number";
        public const string MSG_PG_SEQUENCE = "Sequence";
        public const string MSG_PG_CARDINAL_DIRECTION = "Cardinal Direction";
        public const string MSG_PG_VIEW = "View";
        public const string MSG_PG_INSTANCE = "Instance";
        public const string MSG_P_ROOM = "Room";
        public const string MSG_P_ROOM_VIEW = "Room View";

        /// <summary>
        /// Four characters, W, N, E and S, which give the order of the cardinal direction sequence.
        /// </summary>
        public const string CARDINAL_DIRECTION_SEQUENCE = "WNES";

        /// <summary>
        /// The keys of a calculated parameter's formulas that change no parameter: the element's colour in the
        /// active view ("R,G,B"), its family and type ("Family: Type"), its visibility in the active view
        /// (Show, Hide, Halftone) and a schedule copy (DuplicateSchedule).
        /// </summary>
        public const string COLOR_PARMETER = "SetColor";
        public const string FAMILY_AND_TYPE_PARAMETER = "SetFamilyAndType";
        public const string CALC_PARAM_VISIBILITY = "SetVisibility";
        public const string CALC_PARAM_DUPLICATE = "Duplicate";

        /// <summary>
        /// Persists every value changed through the setters below. Without this call, those changes
        /// last only for the current Revit session.
        /// </summary>
        internal static void SaveProperties() => Settings.Default.Save();

        /// <summary>
        /// Serialized UI state kept as strings. This class neither parses nor checks them and
        /// returns them exactly as stored.
        /// </summary>
        public static string UiModelessModel
        {
            get => Settings.Default.UiModelessModel;
            set => Settings.Default.UiModelessModel = value;
        }

        public static string UiBIMQLModel
        {
            get => Settings.Default.UiBIMQLModel;
            set => Settings.Default.UiBIMQLModel = value;
        }

        /// <summary>
        /// Flags under the BQ prefix. Each getter returns the setting's current value, including
        /// unsaved changes made earlier in the session by a setter.
        /// </summary>
        public static bool BQReportPhase
        {
            get => Settings.Default.BQReportPhase;
            set => Settings.Default.BQReportPhase = value;
        }

        public static bool BQReportSpace
        {
            get => Settings.Default.BQReportSpace;
            set => Settings.Default.BQReportSpace = value;
        }

        /// <summary>
        /// Form layout state stored as a single string and returned unchanged.
        /// </summary>
        public static string FormLayoutSettings
        {
            get => Settings.Default.FormLayoutSettings;
            set => Settings.Default.FormLayoutSettings = value;
        }

        public static bool BQReportRoom
        {
            get => Settings.Default.BQReportRoom;
            set => Settings.Default.BQReportRoom = value;
        }

        public static bool BQExportNumbersAsText
        {
            get => Settings.Default.BQExportNumbersAsText;
            set => Settings.Default.BQExportNumbersAsText = value;
        }

        public static bool BQReportYesNo
        {
            get => Settings.Default.BQReportYesNo;
            set => Settings.Default.BQReportYesNo = value;
        }

        public static bool BQViewProperties
        {
            get => Settings.Default.BQViewProperties;
            set => Settings.Default.BQViewProperties = value;
        }

        /// <summary>
        /// The letters used for alphabetical sequences. They are a user setting, unlike the fixed
        /// direction sequence above.
        /// </summary>
        public static string AlphabeticSequence
        {
            get => Settings.Default.AlphabeticSequence;
            set => Settings.Default.AlphabeticSequence = value;
        }

        /// <summary>
        /// Image accessors. Each returns the named embedded resource from Properties.Resources, so
        /// a renamed resource needs changing only here.
        /// </summary>
        public static Image ProjectFolderLocalImage()
        {
            return Properties.Resources.ProjectFolderLocal_32;
        }

        public static Image ProjectFolderCentralImage()
        {
            return Properties.Resources.ProjectFolderCentral_32;
        }
        public static Image CheckImage()
        {
            return Properties.Resources.check;
        }

        public static Image CheckNoneImage()
        {
            return Properties.Resources.uncheck;
        }
        /// <summary>
        /// Returns the resource named invert; the method name and the resource name differ.
        /// </summary>
        public static Image RevertImage()
        {
            return Properties.Resources.invert;
        }

        public static Image CheckSelectedImage()
        {
            return Properties.Resources.checkselected;
        }

        public static Image UncheckSelectedImage()
        {
            return Properties.Resources.uncheckselected;
        }

        public static Image CollapseSelectedImage()
        {
            return Properties.Resources.collapseselected;
        }

        public static Image ExpandSelectedImage()
        {
            return Properties.Resources.expandselected;
        }

        public static Image CollapseImage()
        {
            return Properties.Resources.collapse;
        }
        public static Image ExpandAllImage()
        {
            return Properties.Resources.expand;
        }
        public static Image Expand1stImage()
        {
            return Properties.Resources.expand1st;
        }

        public static Image FilterImage()
        {
            return Properties.Resources.selectionfilter;
        }
        public static Image SearchImage()
        {
            return Properties.Resources.search;
        }


        /// <summary>
        /// These accessors are internal to this assembly. The Bitmap ones return the concrete
        /// Bitmap type for callers that need it rather than Image.
        /// </summary>
        internal static Image PropertiesArrow_16()
        {
            return Properties.Resources.properties_arrow;
        }

        internal static Image AjaxLoaderSnakeBig_16()
        {
            return Properties.Resources.ajax_loader_snake_big;
        }

        internal static System.Drawing.Bitmap Separator()
        {
            return Properties.Resources.separator;
        }

        internal static System.Drawing.Bitmap Close32()
        {
            return Properties.Resources.close_32;
        }

        internal static System.Drawing.Bitmap Close16()
        {
            return Properties.Resources.close_16;
        }

        internal static System.Drawing.Bitmap View32()
        {
            return Properties.Resources.view_32;
        }

        internal static System.Drawing.Bitmap Project32()
        {
            return Properties.Resources.project_32;
        }
    }
}
