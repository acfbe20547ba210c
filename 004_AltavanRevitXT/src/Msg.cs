/*
 * Holds, in static members, the licensing and partner-branding state of a Revit add-in, plus
 * helpers for per-user folders and resource paths. RefreshModuleID finds the .ribbon file in the
 * assembly folder and maps its name to one Set method, which writes _moduleID and _3rdPartyID. It
 * then records the module in _modules. GetPartnerEnum runs that refresh, turns _3rdPartyID into a
 * PartnersE value and fills the branding properties through SetPartnerData. The License property
 * and ShowLicenseDialog create one shared Licenca on first use and pass it the same two keys,
 * server URL, settings path and REVIT_MODULE_ID. Branding properties stay null until
 * GetPartnerEnum has run, so code that shows ProductName or links calls it first, as NoLicenseMsg
 * and ShowLicenseDialog do.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Autodesk.Revit.DB.ExtensibleStorage;
using Altavan.Library.Extensions;
using Altavan.Library;
using System.Reflection;
using Autodesk.Revit;
using Kobi.Licensing;
using System.Text;
using System.IO;
using Autodesk.Revit.DB.Plumbing;

namespace Altavan.RevitXT
{
    /// <summary>
    /// Every member is static, so all callers in the add-in share one set of IDs, branding values
    /// and one licensing object.
    /// </summary>
    internal class Msg
    {
        /// <summary>
        /// These two keys always travel together and in the same order, validation key first and
        /// demo key second, in each Status, CheckDemo, TryActivateLic and ShowLicensingDialog call
        /// below.
        /// </summary>
        internal const string DEMO_KEY = "DEMO_LICENSE_KEY_PLACEHOLDER";
        internal const string VALIDATION_KEY = "VALIDATION_KEY_PLACEHOLDER";
        /// <summary>
        /// Before each activation or dialog call, this class assigns SERVER_URL to _licLib.Url.
        /// </summary>
        internal const string SERVER_URL = "http://licensing.vendorlabs.example/service.asmx";
        internal const string SERVER_URL_ALT = "http://licensing.vendor.example/service.asmx";

        /// <summary>
        /// The %AppDomainAppPath% token is not expanded in this class. The string is assigned as it
        /// stands to _licLib.Path next to SERVER_URL.
        /// </summary>
        internal const string SETTINGS_PATH = @"%AppDomainAppPath%App_Data\Settings_kobi.xml";
        internal const string SETTINGS_PATH_ALT = @"%AppDomainAppPath%App_Data\Settings_tools.xml";

        /// <summary>
        /// REVIT_MODULE_ID is the module passed to the licensing library. MODULE_ID and PRITEVO_ID
        /// are written only to _moduleID, which BaseModuleID reports, so the two kinds of ID are
        /// separate.
        /// </summary>
        internal const int REVIT_MODULE_ID = 2;
        internal const int MODULE_ID = 128;
        internal const int PRITEVO_ID = 135;

        /// <summary>
        /// Each message has a {0} placeholder for string.Format. The 30-days text also goes into
        /// the dialog text list through Locale._T. MSG_EXPIRED ends in "prolong it", while the
        /// expiry text built inline in ShowLicenseDialog ends in "prolong the license", so the two
        /// are separate lookup keys.
        /// </summary>
        internal const string NO_LICENSE = "No license present for module ID: {0}";
        internal const string MSG_30_DAYS_LEFT = "Your license will expire in {0} days. Please contact your reseller to prolong the license.";
        internal const string MSG_EXPIRED = "Your license has expired. Please contact your reseller, you have {0} days to prolong it.";
        internal const string MSG_FILE_READ_ONLY = "File {0} is read only, please choose different file.";

        internal const int TOAST_LENGTH = 2000;
        internal const int TOAST_LENGTH_2 = 5000;

        /// <summary>
        /// Holds the module ID chosen by the last RefreshModuleID. RefreshModuleID(string) clears
        /// the list and adds one entry, so after a refresh it has exactly one element.
        /// </summary>
        static List<int> _modules = new List<int>();
        /// <summary>
        /// Starts as MODULE_ID. Only the Set methods overwrite it, and it reaches _modules only
        /// when RefreshModuleID(string) copies it there.
        /// </summary>
        static int _moduleID = MODULE_ID;
        /// <summary>
        /// Created on first use by License or ShowLicenseDialog, then reused by both. It is public,
        /// so code outside this class can replace it, and the next call then uses that instance.
        /// </summary>
        public static Licenca _licLib;
        internal static RadDesktopAlert DesktopAlert { get; set; }

        /// <summary>
        /// Partner IDs that the Set methods store in _3rdPartyID and GetPartnerEnum matches in its
        /// switch. Values 6 to 8 have no constant, and the last one jumps to 69. An ID with no case
        /// in that switch maps to PartnersE.CGSALLC.
        /// </summary>
        internal const int _3RDPARTY_ID_PRITEVO = 1;
        internal const int _3RDPARTY_ID_JALNOTIX = 2;
        internal const int _3RDPARTY_ID_GARVERIX = 3;
        internal const int _3RDPARTY_ID_CGSALLC = 4;
        internal const int _3RDPARTY_ID_FENLENO = 5;
        internal const int _3RDPARTY_ID_PPIGROUP = 9;
        internal const int _3RDPARTY_ID_ZENVELIA = 10;
        internal const int _3RDPARTY_ID_LOGO = 11;
        internal const int _3RDPARTY_ID_BELVEVIK = 12;
        internal const int _3RDPARTY_ID_BRALEMEX = 13;
        internal const int _3RDPARTY_ID_SOLVEMEX = 14;
        internal const int _3RDPARTY_ID_EEI = 15;
        internal const int _3RDPARTY_ID_INITIAL = 16;
        internal const int _3RDPARTY_ID_MANAGED = 17;
        internal const int _3RDPARTY_ID_ALBENIX = 18;
        internal const int _3RDPARTY_ID_WELLETRA = 19;
        internal const int _3RDPARTY_ID_VELNERIX = 20;
        internal const int _3RDPARTY_ID_TORNELOR = 21;
        internal const int _3RDPARTY_ID_KOBI = 69;

        internal const double EPS = 0.0000000001;

        /// <summary>
        /// The int and the string form of the version are two separate constants, appV and
        /// STR_DEFAULT_VERSION. If one changes, the other must be changed to match.
        /// </summary>
        internal static int ApplicationVersion => appV;
        internal static string DefaultApplicationVersion => STR_DEFAULT_VERSION;
        internal static Version AssemblyVersion { get { return Altavan.RevitXT.Library.Application.ApplicationVersion; } }
        /// <summary>
        /// Written by the Set methods. GetPartnerEnum reads it right after RefreshModuleID has
        /// rewritten it, so a value set here directly is overwritten on the next GetPartnerEnum
        /// call.
        /// </summary>
        internal static int _3rdPartyID { get; set; }
        /// <summary>
        /// The branding properties below are written by SetPartnerData. SetPartnerData resets only
        /// some of them before the partner case runs. A property that neither the shared block nor
        /// the partner's case sets keeps the value from an earlier call, or null if none has run.
        /// </summary>
        public static string ProductName { get; set; }
        internal static string Description { get; set; }
        internal static string ProductXmlTag { get; set; }
        internal static Image AboutImage { get; set; }
        internal static string PartnerLink { get; set; }
        internal static string TalnenixLink { get; set; }
        internal static string SupportEmail { get; set; }
        internal static Size AboutFormSize { get; set; }
        internal static PictureBoxSizeMode ImageSizeMode { get; set; }
        internal static string BuyLink { get; set; }
        internal static string LicensingHelpLink { get; set; }
        internal static string ToolsHelpLink { get; set; }
        /// <summary>
        /// Every branch of SetPartnerData that assigns this sets it to false.
        /// </summary>
        internal static bool AllowNetworkLicense { get; set; }
        internal static string SupportPhone { get; set; }
        internal static string SupportPhoneMessage { get; set; }

        #region social links
        /// <summary>
        /// None of the social links are reset in the shared block of SetPartnerData. A partner case
        /// that leaves a link out keeps whatever an earlier call stored there.
        /// </summary>
        internal static string WebLink { get; set; }
        internal static string YouTubeLink { get; set; }
        internal static string BlogLink { get; set; }
        internal static string TwitterLink { get; set; }
        internal static string WebinarLink { get; set; }
        internal static string FacebookLink { get; set; }
        internal static string LinkedInLink { get; set; }
        internal static string GooglePlusLink { get; set; }
        #endregion

        /// <summary>
        /// The base version year. DefaultDataFolder uses it as the last folder of the per-user data
        /// path.
        /// </summary>
        internal const int appV = 2015;
        private const string STR_DEFAULT_VERSION = "2015";

        /// <summary>
        /// Builds CurrentUserFolder + COMPANY_FOLDER + "\" + APPLICATION_NAME + "\". No separator
        /// is added after CurrentUserFolder, so the path is only well formed if that value already
        /// ends in a backslash.
        /// </summary>
        public static string DefaultApplicationFolder()
        {
            return Altavan.RevitXT.Library.Application.CurrentUserFolder + COMPANY_FOLDER + @"\" + APPLICATION_NAME + @"\";
        }

        /// <summary>
        /// Same as DefaultApplicationFolder plus the version folder. With appV = 2015 the result
        /// ends in COMPANY_FOLDER\APPLICATION_NAME\2015\, with a trailing backslash so a file name
        /// can be appended directly.
        /// </summary>
        public static string DefaultDataFolder()
        {
            return Altavan.RevitXT.Library.Application.CurrentUserFolder + COMPANY_FOLDER + @"\" + APPLICATION_NAME + @"\" + ApplicationVersion + @"\";
        }

        /// <summary>
        /// Returns the add-in's folder as the library reports it. GetResourceFileName puts this in
        /// place of [program_files], and RefreshModuleID looks here for the .ribbon file.
        /// </summary>
        public static string AssemblyFolder()
        {
            return Altavan.RevitXT.Library.Application.ApplicationPath;
        }

        /// <summary>
        /// Returns the full name of the add-in assembly. GetResourceFileName returns this for the
        /// exact token [assembly_path].
        /// </summary>
        public static string AssemblyPath()
        {
            return Altavan.RevitXT.Library.Application.ApplicationFullName;
        }

        /// <summary>
        /// The two folder names used by DefaultApplicationFolder and DefaultDataFolder, joined in
        /// that order with a backslash between them.
        /// </summary>
        private const string COMPANY_FOLDER = @"Fabrikam";
        private const string APPLICATION_NAME = @"Revit Tools";

        /// <summary>
        /// Resolves a resource reference in this order: a [program_data] prefix, then a
        /// [program_files] prefix, then the whole string equal to [assembly_path]; anything else is
        /// appended to rootFolder. A null resource makes the first StartsWith call throw, before
        /// rootFolder is used.
        /// </summary>
        public static string GetResourceFileName(string rootFolder, string resource)
        {
            // Example: "[program_data]a.xml" becomes DefaultDataFolder() + "a.xml". The data
            // folder already ends in a backslash, so the resource should not start with one. The
            // pattern is written with escaped brackets.
            if (resource.StartsWith("[program_data]"))
                return resource.ReplaceWith(@"\[program_data\]", DefaultDataFolder());
            if (resource.StartsWith("[program_files]"))
                return resource.ReplaceWith(@"\[program_files\]", AssemblyFolder());
            // Unlike the two prefix tokens, this one must be the entire string. A value such as
            // "[assembly_path]x" falls through to the rootFolder concatenation.
            if (resource.IsEqualTo("[assembly_path]"))
                return AssemblyPath();
            // Plain relative names are joined to rootFolder as they are, with no separator added
            // between the two.
            return rootFolder.ConcatWith(resource);
        }

        /// <summary>
        /// Opens the licensing dialog for REVIT_MODULE_ID. If a license file exists, it uses the
        /// overload that takes the file path; otherwise it uses the overload without it.
        /// </summary>
        public static void ShowLicenseDialog()
        {
            // GetPartnerEnum is called for its side effect: it refreshes the module and partner
            // IDs and sets LicensingHelpLink and BuyLink before they are appended below.
            PartnersE p = Msg.GetPartnerEnum();
            StringBuilder loc = new StringBuilder();
            loc.Append(Locale._T("Activate product"));
            loc.Append(";;" + Locale._T("License information"));
            loc.Append(";;" + Locale._T("Activate"));
            loc.Append(";;" + Locale._T("Close"));
            loc.Append(";;" + Locale._T("Serial number validation failed! Please contact your dealer."));
            loc.Append(";;" + Locale._T("Invalid serial number. Check your serial or contact your dealer."));
            loc.Append(";;" + Locale._T("License validation failed. Reason:"));
            loc.Append(";;" + Locale._T("Product activated successfully."));
            loc.Append(";;" + Locale._T("No license."));
            loc.Append(";;" + Locale._T("User:"));
            loc.Append(";;" + Locale._T("Company:"));
            loc.Append(";;" + Locale._T("Email:"));
            loc.Append(";;" + Locale._T("Serial number:"));
            loc.Append(";;" + Locale._T("Warning"));
            loc.Append(";;" + Locale._T("Please check data."));
            loc.Append(";;" + Locale._T("Connecting with license server..."));
            loc.Append(";;" + Locale._T("Error:"));
            loc.Append(";;" + Locale._T("Aborted!"));
            loc.Append(";;" + Locale._T("License active."));
            loc.Append(";;" + Locale._T("Demo license active. Remaining {0} days."));
            loc.Append(";;" + Locale._T("Demo license not active."));
            loc.Append(";;" + Msg.LicensingHelpLink);
            loc.Append(";;" + Msg.BuyLink);
            loc.Append(";;" + Locale._T("Get Machine Code"));
            loc.Append(";;" + Locale._T("Machine code '{0}' copied to clipboard."));
            loc.Append(";;" + Locale._T("Local License"));
            loc.Append(";;" + Locale._T("Network License"));
            loc.Append(";;" + Locale._T("License Server:"));
            loc.Append(";;" + Locale._T("License Code:"));
            loc.Append(";;" + Locale._T("Network license not available or license server not found."));
            loc.Append(";;" + Locale._T("BUY"));
            loc.Append(";;" + Locale._T("Network license activation successful."));
            loc.Append(";;" + Locale._T("Statistics"));
            loc.Append(";;" + Locale._T("Copy license"));            
            loc.Append(";;" + Locale._T("Contact Reseller"));
            loc.Append(";;" + Locale._T(MSG_30_DAYS_LEFT));
            loc.Append(";;" + Locale._T("Your license has expired. Please contact your reseller, you have {0} days to prolong the license."));
            loc.Append(";;" + Locale._T("Your license is non expiring."));
            loc.Append(";;" + Locale._T("Your license is term based. You have {0} days left on your license."));
            loc.Append(";;" + Locale._T("Your license is not valid for your version of the software: {0}"));

            // On first use the instance is created and Status is called once with the keys, before
            // Url and Path are assigned.
            if (_licLib == null)
            {
                _licLib = new Licenca();
                _licLib.Status(VALIDATION_KEY, DEMO_KEY);
            }
            // The license file path comes from the library. Only whether the file exists picks the
            // dialog overload; this method does not read the file.
            string licFile = Altavan.RevitXT.Library.Application.LicenseFile();
            if (File.Exists(licFile))
            {
                // Url and Path are assigned just before each dialog call, so both overloads get
                // the same server and settings values.
                _licLib.Url = SERVER_URL;
                _licLib.Path = SETTINGS_PATH;
                _licLib.ShowLicensingDialog(licFile, VALIDATION_KEY, DEMO_KEY, REVIT_MODULE_ID);
                return;
            }
            _licLib.Url = SERVER_URL;
            _licLib.Path = SETTINGS_PATH;
            _licLib.ShowLicensingDialog(VALIDATION_KEY, DEMO_KEY, REVIT_MODULE_ID);
        }

        /// <summary>
        /// Returns true when the license is valid, when demo mode is still running, or when
        /// activating from the license file succeeds. Each read calls Status again and may try
        /// activation, so each read can reach the licensing library.
        /// </summary>
        internal static bool License
        {
            get
            {
                if (_licLib == null)
                    _licLib = new Licenca();
                int days;
                int demo_days_left;
                // The two keys are passed again on each read; no result is cached in this class.
                bool status = _licLib.Status(VALIDATION_KEY, DEMO_KEY);
                if (!status)
                {
                    // Only when Status fails is the demo checked. A running demo returns true at
                    // once and skips activation from the file. The day counts it returns are not
                    // used here.
                    if (_licLib.CheckDemo(VALIDATION_KEY, DEMO_KEY, out days, out demo_days_left)) //Demo mode
                        return true;
                }
                // Activation is tried when Status failed and demo mode is not running. It is also
                // tried when Status succeeded on a demo license, so a full license file can
                // replace a demo.
                if (!status || _licLib.IsDemoLicense)
                {
                    string licFile = Altavan.RevitXT.Library.Application.LicenseFile();
                    if (File.Exists(licFile))
                    {
                        _licLib.Url = SERVER_URL;
                        _licLib.Path = SETTINGS_PATH;
                        // The activation result replaces status, so on a demo license a failed
                        // activation makes the property return false even though Status returned
                        // true.
                        status = _licLib.TryActivateLic(licFile, VALIDATION_KEY, DEMO_KEY, REVIT_MODULE_ID);
                    }
                }
                // If no license file exists, status keeps the value from Status: false after a
                // failed check, true for an active demo license.
                return status;
            }
        }

        /// <summary>
        /// Returns the module ID picked from the ribbon file, running the directory scan only while
        /// _modules is empty. After one refresh the list holds one entry, so later reads do not
        /// scan again.
        /// </summary>
        internal static int BaseModuleID
        {
            get
            {
                // A Set method called directly changes _moduleID but not _modules, so this
                // property keeps returning the ID from the last refresh.
                if (_modules.Count == 0)
                    RefreshModuleID();
                if (_modules.Count > 0)
                    return _modules[0];

                return 0;
            }
        }

        /// <summary>
        /// Calls GetPartnerEnum first so that ProductName holds the current partner's name before
        /// it is formatted into the text.
        /// </summary>
        internal static string NoLicenseMsg()
        {
            Msg.GetPartnerEnum();
            return string.Format(Locale._T("No license for {0}. Please contact your dealer."), ProductName);
        }

        internal static string NotWorkingInFamilyDocument()
        {
            return Locale._T("The tool does not work in a family document.");
        }

        public static Timer _t = null;

        /// <summary>
        /// Maps _3rdPartyID to PartnersE and loads that partner's branding. Each call scans the
        /// assembly folder again through RefreshModuleID, so the result always follows the ribbon
        /// file and not an earlier Set call.
        /// </summary>
        public static PartnersE GetPartnerEnum()
        {
            // This refresh is the step that sets _3rdPartyID. Without it the switch below would
            // read whatever ID was last stored, or 0 before any Set call, which would fall to
            // default.
            Msg.RefreshModuleID();
            PartnersE p;
            // The constants map one to one to enum values. PartnersE.ALTAVAN is never produced
            // here, and _3RDPARTY_ID_MANAGED maps to the member spelled MANGED.
            switch (_3rdPartyID)
            {
                case _3RDPARTY_ID_PRITEVO:
                    p = PartnersE.PRITEVO;
                    break;
                case _3RDPARTY_ID_JALNOTIX:
                    p = PartnersE.JALNOTIX;
                    break;
                case _3RDPARTY_ID_GARVERIX:
                    p = PartnersE.GARVERIX;
                    break;
                case _3RDPARTY_ID_CGSALLC:
                    p = PartnersE.CGSALLC;
                    break;
                case _3RDPARTY_ID_FENLENO:
                    p = PartnersE.FENLENO;
                    break;
                case _3RDPARTY_ID_PPIGROUP:
                    p = PartnersE.PPIGROUP;
                    break;
                case _3RDPARTY_ID_ZENVELIA:
                    p = PartnersE.ZENVELIA;
                    break;
                case _3RDPARTY_ID_LOGO:
                    p = PartnersE.LOGO;
                    break;
                case _3RDPARTY_ID_BELVEVIK:
                    p = PartnersE.BELVEVIK;
                    break;
                case _3RDPARTY_ID_BRALEMEX:
                    p = PartnersE.BRALEMEX;
                    break;
                case _3RDPARTY_ID_SOLVEMEX:
                    p = PartnersE.SOLVEMEX;
                    break;
                case _3RDPARTY_ID_EEI:
                    p = PartnersE.EEI;
                    break;
                case _3RDPARTY_ID_INITIAL:
                    p = PartnersE.INITIAL;
                    break;
                case _3RDPARTY_ID_MANAGED:
                    p = PartnersE.MANGED;
                    break;
                case _3RDPARTY_ID_ALBENIX:
                    p = PartnersE.ALBENIX;
                    break;
                case _3RDPARTY_ID_WELLETRA:
                    p = PartnersE.WELLETRA;
                    break;
                case _3RDPARTY_ID_VELNERIX:
                    p = PartnersE.VELNERIX;
                    break;
                case _3RDPARTY_ID_TORNELOR:
                    p = PartnersE.TORNELOR;
                    break;
                case _3RDPARTY_ID_KOBI:
                    p = PartnersE.KOBI;
                    break;
                // An ID with no case gets the same partner as _3RDPARTY_ID_CGSALLC, so its
                // branding matches the ribbon-name fallback.
                default:
                    p = PartnersE.CGSALLC;
                    break;
            }
            Msg.SetPartnerData(p);
            return p;
        }

        /// <summary>
        /// PriteVo is the only partner with its own module ID (PRITEVO_ID, 135). Every other Set
        /// method uses MODULE_ID, 128.
        /// </summary>
        public static void SetPRITEVO()
        {
            _moduleID = Msg.PRITEVO_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_PRITEVO;
        }

        /// <summary>
        /// Like every Set method, it writes only _moduleID and _3rdPartyID. It does not update
        /// _modules or the branding properties; those change through RefreshModuleID(string) and
        /// GetPartnerEnum.
        /// </summary>
        public static void SetJalnoTix()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_JALNOTIX;
        }

        public static void SetGarverix()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_GARVERIX;
        }

        public static void SetAltavanLLC()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_CGSALLC;
        }

        public static void SetFenleno()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_FENLENO;
        }

        public static void SetPpiGroup()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_PPIGROUP;
        }

        public static void SetZenveLia()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_ZENVELIA;
        }

        public static void SetLogo()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_LOGO;
        }

        public static void SetBelveVik()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_BELVEVIK;
        }

        public static void SetBralemex()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_BRALEMEX;
        }

        public static void SetSOLVEMEX()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_SOLVEMEX;
        }

        public static void SetEEI()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_EEI;
        }

        public static void SetInitial()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_INITIAL;
        }

        public static void SetManaged()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_MANAGED;
        }

        public static void SetAlbenix()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_ALBENIX;
        }

        public static void SetWelleTra()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_WELLETRA;
        }

        public static void SetVelnerix()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_VELNERIX;
        }

        public static void SetTornelor()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_TORNELOR;
        }

        public static void SetKobi()
        {
            _moduleID = Msg.MODULE_ID;
            _3rdPartyID = Msg._3RDPARTY_ID_KOBI;
        }

        #region refresh module ID and partner
        /// <summary>
        /// Takes the name of the first *.ribbon file that GetFiles returns in the assembly folder.
        /// If several are present, which one wins depends on that order. If none is present,
        /// indexing [0] throws.
        /// </summary>
        private static void RefreshModuleID()
        {
            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(Altavan.RevitXT.Library.Application.ApplicationPath);
            // Only the file name is passed on, which matches the overload's rule that the name
            // carries no folder.
            string fileName = di.GetFiles("*.ribbon")[0].Name;
            Msg.RefreshModuleID(fileName);
        }

        /// <summary>
        /// Matches the ribbon file name against the known reseller names and sets the module and
        /// partner IDs. The match is on the file name only, so pass a name without its folder. Any
        /// name not listed here falls back to the Altavan LLC settings, so an unknown or renamed
        /// ribbon still loads with the default branding.
        /// </summary>
        public static void RefreshModuleID(string fileName)
        {
            if (fileName.IsEqualTo("PriteVo.ribbon")) //PriteVo
            {
                Msg.SetPRITEVO();
            }
            else if (fileName.IsEqualTo("JalnoTix.ribbon")) //JalnoTix
            {
                Msg.SetJalnoTix();
            }
            else if (fileName.IsEqualTo("Garverix.ribbon")) //Garverix
            {
                Msg.SetGarverix();
            }
            else if (fileName.IsEqualTo("Altavan.RevitTools.ribbon")) //Altavan LLC
            {
                Msg.SetAltavanLLC();
            }
            else if (fileName.IsEqualTo("FenlenoTools.ribbon")) //Fenleno
            {
                Msg.SetFenleno();
            }
            else if (fileName.IsEqualTo("PPIsBriefcase.ribbon"))
            {
                Msg.SetPpiGroup();
            }
            else if (fileName.IsEqualTo("ZenveLiaTools.ribbon")) //ZenveLia
            {
                Msg.SetZenveLia();
            }
            else if (fileName.IsEqualTo("LogoTools.ribbon")) //Logo
            {
                Msg.SetLogo();
            }
            else if (fileName.IsEqualTo("BelveVik.ribbon"))
            {
                Msg.SetBelveVik();
            }
            else if (fileName.IsEqualTo("Bralemex.ribbon")) //Bralemex
            {
                Msg.SetBralemex();
            }
            else if (fileName.IsEqualTo("SOLVEMEX.ribbon")) //SOLVEMEX
            {
                Msg.SetSOLVEMEX();
            }
            else if (fileName.IsEqualTo("EEI.ribbon"))
            {
                Msg.SetEEI();
            }
            else if (fileName.IsEqualTo("initial.ribbon"))
            {
                Msg.SetInitial();
            }
            else if (fileName.IsEqualTo("managed.ribbon"))
            {
                Msg.SetManaged();
            }
            else if (fileName.IsEqualTo("albenix.ribbon")) //Albenix
            {
                Msg.SetAlbenix();
            }
            else if (fileName.IsEqualTo("welletra.ribbon"))
            {
                Msg.SetWelleTra();
            }
            else if (fileName.IsEqualTo("velnerix.ribbon")) //Velnerix
            {
                Msg.SetVelnerix();
            }
            else if (fileName.IsEqualTo("tornelor.ribbon")) //Tornelor
            {
                Msg.SetTornelor();
            }
            else if (fileName.IsEqualTo("Kobi.Toolkit4R.ribbon")) //Kobi Toolkit
            {
                Msg.SetKobi();
            }
            else
            {
                // Fallback for unknown ribbon names. It sets the same IDs as
                // "Altavan.RevitTools.ribbon".
                Msg.SetAltavanLLC();
            }
            // Runs after every branch, including the fallback, so the list always ends with
            // exactly one entry equal to the _moduleID the chosen Set method wrote.
            _modules.Clear();
            _modules.Add(_moduleID);
        }
        #endregion

        #region Partners
        /// <summary>
        /// Fills the branding properties in two layers: a shared block assigns defaults, then the
        /// partner's case overwrites some of them. SupportPhoneMessage is built last from whatever
        /// SupportPhone ends up holding.
        /// </summary>
        private static void SetPartnerData(PartnersE partner)
        {
            #region user data
            // The shared block resets these properties on every call. BuyLink, SupportPhone,
            // WebLink and the social links are not reset here.
            Msg.ProductName = "Fabrikam Revit Tools";
            Msg.Description = "\"Fabrikam Revit Tools\"";
            Msg.ProductXmlTag = "Altavan_RevitTools_r";
            Msg.AboutImage = Properties.Resources.about_talnenix_2014;
            Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
            // An empty Size, so the shared block sets width and height to 0. No case below changes
            // it.
            Msg.AboutFormSize = new Size();
            Msg.PartnerLink = "http://www.vendor.example";
            Msg.TalnenixLink = "http://www.vendor.example";
            Msg.SupportEmail = "support@vendor.example";
            Msg.LicensingHelpLink = "http://www.youtube.com/user/vendorchannel";
            Msg.ToolsHelpLink = "http://www.youtube.com/user/vendorchannel";
            Msg.AllowNetworkLicense = false;
            #endregion

            // The ALTAVAN and CGSALLC cases share one branding. GetPartnerEnum also sends unknown
            // IDs here.
            switch (partner)
            {
                #region Altavan LLC
                // Unlike most cases, this one sets BuyLink and SupportPhone. It also replaces the
                // shared ToolsHelpLink with the vendor site, while LicensingHelpLink keeps its
                // shared value.
                case PartnersE.ALTAVAN:
                case PartnersE.CGSALLC:
                    Msg.BuyLink = "http://www.vendor.example";
                    Msg.YouTubeLink = "http://www.youtube.com/user/vendorchannel";
                    Msg.FacebookLink = "http://www.facebook.com/vendorpage";
                    Msg.LinkedInLink = "http://www.linkedin.com/company/vendor";
                    Msg.ToolsHelpLink = "http://www.vendor.example";
                    Msg.SupportPhone = "+1 555 0100";
                    Msg.AllowNetworkLicense = false;
                    break;
                #endregion

                #region PriteVo
                // This case and several others do not set SupportPhone. In those cases the phone
                // in SupportPhoneMessage is whatever an earlier call left, or empty if none did.
                case PartnersE.PRITEVO:
                    Msg.ProductName = "PriteVo® Extensions";
                    Msg.Description = "\"PriteVo® Extensions\"";
                    Msg.ProductXmlTag = "PriteVo_Extensions_";
                    Msg.AboutImage = Properties.Resources.pritevo;
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "http://www.partner-a.example";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "support@partner-a.example";
                    Msg.BuyLink = "http://www.reseller-a.example/";
                    Msg.LicensingHelpLink = "http://www.partner-a.example/";
                    Msg.ToolsHelpLink = "http://www.partner-a.example/helpfile/index.html";
                    Msg.AllowNetworkLicense = false;
                    break;
                #endregion

                #region JalnoTix
                case PartnersE.JALNOTIX:
                    Msg.ProductName = "JalnoTix Revit Extensions";
                    Msg.Description = "\"JalnoTix Revit Extensions\"";
                    Msg.ProductXmlTag = "CADX_Extensions_";
                    Msg.AboutImage = Properties.Resources.jalnotix;
                    Msg.ImageSizeMode = PictureBoxSizeMode.CenterImage;
                    Msg.PartnerLink = "http://www.partner-b.example";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "info@partner-b.example";
                    Msg.FacebookLink = "https://www.facebook.com/partnerb";
                    Msg.LinkedInLink = "http://www.linkedin.com/company/partnerb";
                    break;
                #endregion

                #region Garverix
                case PartnersE.GARVERIX:
                    Msg.ProductName = "Garverix Revit Extensions";
                    Msg.Description = "\"Garverix Revit Extensions\"";
                    Msg.ProductXmlTag = "Garverix_Extensions_";
                    Msg.AboutImage = Properties.Resources.Garverix;
                    Msg.ImageSizeMode = PictureBoxSizeMode.CenterImage;
                    Msg.PartnerLink = "http://www.partner-c.example";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "service@partner-c.example";
                    Msg.LicensingHelpLink = "http://www.partner-c.example/help";
                    Msg.ToolsHelpLink = "http://www.partner-c.example/help";
                    break;
                #endregion

                #region Fenleno
                case PartnersE.FENLENO:
                    Msg.ProductName = "Fenleno Revit Tools";
                    Msg.Description = "\"Fenleno Revit Tools\"";
                    Msg.ProductXmlTag = "Altavan_FenlenoTools_r";
                    Msg.AboutImage = Properties.Resources.altavan_fenleno_tools;
                    Msg.ImageSizeMode = PictureBoxSizeMode.CenterImage;
                    Msg.PartnerLink = "http://www.partner-d.example";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "support@partner-d.example";
                    break;
                #endregion

                #region PPIGROUP
                case PartnersE.PPIGROUP:
                    Msg.ProductName = "Northwind Revit Briefcase";
                    Msg.Description = "\"Northwind Revit Briefcase\"";
                    Msg.ProductXmlTag = "Altavan_PpiGroupTools_r";
                    Msg.AboutImage = Properties.Resources.about_ppis;
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "http://www.partner-e.example";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "support@partner-e.example";
                    Msg.BuyLink = "http://www.partner-e.example/";
                    Msg.WebLink = "http://www.partner-e.example";
                    Msg.SupportPhone = "+1 555 0102";
                    Msg.YouTubeLink = "http://www.youtube.com/user/partnere";
                    Msg.TwitterLink = "https://twitter.com/partnere";
                    Msg.WebinarLink = "http://www.partner-e.example/webcasts.html";
                    Msg.FacebookLink = "https://www.facebook.com/partnere";
                    break;
                #endregion

                #region ZenveLia
                case PartnersE.ZENVELIA:
                    Msg.ProductName = "Proseware Group Revit Tools";
                    Msg.Description = "\"Proseware Group Revit Tools\"";
                    Msg.ProductXmlTag = "Altavan_ZenveLiaGroupTools_r";
                    Msg.AboutImage = Properties.Resources.CadAndVelneRix;
                    Msg.ImageSizeMode = PictureBoxSizeMode.CenterImage;
                    Msg.PartnerLink = "http://www.partner-f.example/default.asp";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "info@partner-f.example";
                    break;
                #endregion

                #region Logo
                case PartnersE.LOGO:
                    Msg.ProductName = "Your Company Revit Tools";
                    Msg.Description = "\"Your Company Revit Tools\"";
                    Msg.ProductXmlTag = "Altavan_LogoTools_r";
                    Msg.AboutImage = Properties.Resources.logo_about;
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "http://www.yourcompany.example";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "support@vendor.example";
                    break;
                #endregion

                #region BelveVik
                case PartnersE.BELVEVIK:
                    Msg.ProductName = "BelveVik Power Tools";
                    Msg.Description = "\"BelveVik Power Tools\"";
                    Msg.ProductXmlTag = "Altavan_BelveVik_r";
                    Msg.AboutImage = Properties.Resources.about_belvevik;
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "http://www.partner-h.example/";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "support@partner-h.example";
                    Msg.SupportPhone = "+1 555 0108";
                    Msg.YouTubeLink = "http://www.youtube.com/partnerh";
                    Msg.BlogLink = "http://partnerh.blogspot.com/";
                    Msg.TwitterLink = "http://twitter.com/partnerh";
                    Msg.WebinarLink = "http://www.partner-h.example/webinars";
                    Msg.FacebookLink = "https://www.facebook.com/partnerh";
                    break;
                #endregion

                #region Bralemex
                case PartnersE.BRALEMEX:
                    Msg.ProductName = "Bralemex BIM Pack";
                    Msg.Description = "\"Bralemex BIM Pack\"";
                    Msg.ProductXmlTag = "Altavan_Bralemex_r";
                    Msg.AboutImage = Properties.Resources.about_bralemex;
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "http://www.partner-i.example/";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "marketingsupport@partner-i.example";
                    Msg.SupportPhone = "+1 555 0109";
                    Msg.YouTubeLink = "http://www.youtube.com/partneri";
                    Msg.BlogLink = "http://blog.partner-i.example/";
                    Msg.TwitterLink = "http://twitter.com/partneri";
                    Msg.LinkedInLink = "http://www.linkedin.com/company/partneri";
                    Msg.FacebookLink = "http://www.facebook.com/partneri";
                    break;
                #endregion

                #region SOLVEMEX
                case PartnersE.SOLVEMEX:
                    Msg.ProductName = "SOLVEMEX Revit Tools";
                    Msg.Description = "\"SOLVEMEX Revit Tools\"";
                    Msg.ProductXmlTag = "Altavan_SOLVEMEX_r";
                    Msg.AboutImage = Properties.Resources.about_solvemex;
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "http://www.partner-j.example/";
                    Msg.TalnenixLink = "http://www.vendor.example"; 
                    Msg.SupportEmail = "marketing@partner-j.example";
                    Msg.SupportPhone = "+1 555 0110";
                    Msg.YouTubeLink = "http://www.youtube.com/user/partnerj";
                    Msg.TwitterLink = "https://twitter.com/partnerj";
                    Msg.LinkedInLink = "http://www.linkedin.com/company/partnerj";
                    Msg.FacebookLink = "http://www.facebook.com/partnerj";
                    break;
                #endregion

                #region EEI
                case PartnersE.EEI:
                    Msg.ProductName = "Tailspin RevWare";
                    Msg.Description = "\"Tailspin RevWare\"";
                    Msg.ProductXmlTag = "Altavan_EEI_r";
                    Msg.AboutImage = Properties.Resources.about_eei; 
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "http://www.partner-k.example";
                    Msg.TalnenixLink = "http://www.vendor.example"; 
                    Msg.SupportEmail = "info@partner-k.example";
                    Msg.YouTubeLink = "http://www.youtube.com/user/partnerk";
                    Msg.TwitterLink = "https://twitter.com/partnerk";
                    Msg.LinkedInLink = "http://www.linkedin.com/company/partnerk";
                    Msg.GooglePlusLink = "https://plus.google.com/partnerk";
                    break;
                #endregion

                #region INITIAL
                case PartnersE.INITIAL:
                    Msg.ProductName = "Litware Pro-Revit Tools";
                    Msg.Description = "\"Litware Pro-Revit Tools\"";
                    Msg.ProductXmlTag = "Altavan_Initial_r";
                    Msg.AboutImage = Properties.Resources.about_initial; 
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "http://www.partner-l.example/";
                    Msg.TalnenixLink = "http://www.vendor.example"; 
                    Msg.SupportEmail = "sales@partner-l.example";
                    Msg.SupportPhone = "+1 555 0112";
                    Msg.YouTubeLink = "http://www.youtube.com/user/partnerl";
                    Msg.TwitterLink = "http://twitter.com/partnerl";
                    Msg.LinkedInLink = "http://www.linkedin.com/company/partnerl";
                    Msg.FacebookLink = "https://www.facebook.com/partnerl";
                    break;
                #endregion

                #region Managed
                case PartnersE.MANGED:
                    Msg.ProductName = "Revit Pro Tool Kit";
                    Msg.Description = "\"Revit Pro Tool Kit\"";
                    Msg.ProductXmlTag = "Altavan_Managed_r";
                    Msg.AboutImage = Properties.Resources.about_managed; 
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "http://www.partner-m.example";
                    Msg.TalnenixLink = "http://www.vendor.example"; 
                    Msg.SupportEmail = "info@partner-m.example";
                    // This case and the Altavan LLC case are the only ones that override
                    // ToolsHelpLink; all other cases keep the shared value.
                    Msg.ToolsHelpLink = "https://www.youtube.com/user/partnerm"; //different help link
                    Msg.YouTubeLink = "https://www.youtube.com/user/partnerm";
                    Msg.TwitterLink = "https://twitter.com/partnerm";
                    Msg.LinkedInLink = "http://www.linkedin.com/company/partnerm";
                    Msg.FacebookLink = "https://www.facebook.com/partnerm";
                    break;
                #endregion

                #region Albenix
                case PartnersE.ALBENIX:
                    Msg.ProductName = "Albenix Tools";
                    Msg.Description = "\"Albenix Tools\"";
                    Msg.ProductXmlTag = "Altavan_Albenix_r";
                    Msg.AboutImage = Properties.Resources.about_albenix; 
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    // This case sets its links and contacts to empty strings instead of leaving
                    // them out. That clears any values an earlier call left, and those properties
                    // then hold "" rather than null.
                    Msg.PartnerLink = ""; //not available
                    Msg.TalnenixLink = "http://www.vendor.example"; 
                    Msg.SupportEmail = "";
                    Msg.SupportPhone = "";
                    Msg.YouTubeLink = "";
                    Msg.TwitterLink = "";
                    Msg.LinkedInLink = "";
                    Msg.FacebookLink = "";
                    break;
                #endregion

                #region WELLETRA
                case PartnersE.WELLETRA:
                    Msg.ProductName = "Woodgrove Revit Tools";
                    Msg.Description = "\"Woodgrove Revit Tools\"";
                    Msg.ProductXmlTag = "Altavan_welletra_r";
                    Msg.AboutImage = Properties.Resources.about_welletra; 
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "http://www.partner-o.example/";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "info@partner-o.example";
                    Msg.SupportPhone = "+1 555 0114";
                    Msg.YouTubeLink = "http://www.youtube.com/user/partnero";
                    Msg.LinkedInLink = "http://www.linkedin.com/company/partnero";
                    Msg.FacebookLink = "https://www.facebook.com/partnero";
                    break;
                #endregion

                #region Velnerix
                case PartnersE.VELNERIX:
                    Msg.ProductName = "Velnerix Revit .XT";
                    Msg.Description = "\"Velnerix Revit .XT\"";
                    Msg.ProductXmlTag = "Altavan_velnerix_r";
                    Msg.AboutImage = Properties.Resources.about_velnerix; 
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "http://www.partner-p.example/";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "info@partner-p.example";
                    Msg.SupportPhone = "+1 555 0115";
                    Msg.YouTubeLink = "https://www.youtube.com/user/partnerp";
                    Msg.TwitterLink = "https://twitter.com/partnerp";
                    Msg.LinkedInLink = "https://www.linkedin.com/company/partnerp";
                    break;
                #endregion

                #region Tornelor
                case PartnersE.TORNELOR:
                    Msg.ProductName = "Wingtip Revit Tools";
                    Msg.Description = "\"Wingtip Revit Tools\"";
                    Msg.ProductXmlTag = "Altavan_tornelor_r";
                    Msg.AboutImage = Properties.Resources.about_tornelor;
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "https://www.partner-q.example/";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "support@partner-q.example";
                    break;
                #endregion

                #region Kobi Toolkit
                case PartnersE.KOBI:
                    Msg.ProductName = "Kobi Toolkit";
                    Msg.Description = "\"Kobi Toolkit for Revit\"";
                    Msg.ProductXmlTag = "Altavan_kobi_r";
                    Msg.AboutImage = Properties.Resources.about_kobi;
                    Msg.ImageSizeMode = PictureBoxSizeMode.StretchImage;
                    Msg.PartnerLink = "http://www.vendor.example/";
                    Msg.TalnenixLink = "http://www.vendor.example";
                    Msg.SupportEmail = "info@vendor.example";
                    Msg.SupportPhone = "+1 555 0100";
                    Msg.YouTubeLink = "https://www.youtube.com/channel/vendorchannel";
                    Msg.TwitterLink = "https://twitter.com/";
                    Msg.LinkedInLink = "https://www.linkedin.com/";
                    break;
                #endregion
                // Reached only for an enum value without its own case. GetPartnerEnum never
                // produces such a value, because each value it returns has a case above.
                default:
                    Msg.BuyLink = "http://www.vendor.example";
                    Msg.SupportPhone = "+1 555 0101";
                    break;
            }
            #region Other data
            // Formats the localized text with the final SupportPhone. If SupportPhone is null,
            // string.Format inserts nothing, so the message keeps its wording with an empty gap
            // where the number would be.
            Msg.SupportPhoneMessage = string.Format(Locale._T("Dial {0} for product support."), Msg.SupportPhone);
            #endregion
        }
        #endregion

        /// <summary>
        /// Prefixes a transaction name with ProductName. For example, ProductName "X" and "Copy"
        /// give "X: Copy". Before any GetPartnerEnum call ProductName is null, and the result
        /// starts with ": ".
        /// </summary>
        internal static string GetTranssactionName(string transactionName)
        {
            return string.Format("{0}: {1}", Msg.ProductName, transactionName);
        }

        #region Conversion constants

        internal const double WIDTH_FACTOR = 1.000;
        internal const double HEIGHT_FACTOR = 1.500;
        internal const double SPREADSHEET_FACTOR = 1000.0;

        #endregion
    }
}
