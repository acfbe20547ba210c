/*
 * Supplies user-interface text for NordeRo in English, Dutch or French. Creating a Translate reads
 * the Language key from NordeRo.ini beside the assembly, registers the assembly's resources with
 * melrorio.xx_Resource, and sets the calling thread's UI culture. The static properties then fetch
 * strings by key name from that same assembly. The properties never call SetLanguage themselves,
 * so xx_Resource.Init runs only after a Translate has been constructed, either directly or through
 * AttributeTranslate. AttributeTranslate repeats a subset of the key names as ATT_ constants with
 * the same values.
 */
namespace NordeRo.Resource
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// AutoDual makes COM interop generate a dual class interface from the public instance members,
    /// so COM clients can reach SetLanguage; static properties and constants are not part of that
    /// interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
	public class Translate 
    {
		/// <summary>
		/// COM and .NET callers both use this parameterless constructor, and it applies the ini
		/// language at once, so a new instance has already set the current thread's UI culture.
		/// </summary>
		public Translate()
		{
			SetLanguage();
		}

		/// <summary>
		/// Sets the current UI language based on the settings in the NordeRo.ini file.
		/// </summary>
        public void SetLanguage()
        {
            // m_cultureInfoUi is an instance field, so the ini read and resource registration
            // happen once per Translate object; later calls on the same object skip straight to
            // setting the thread culture.
            if (m_cultureInfoUi == null)
			{
				// Registers the resource base name for this assembly; every property below passes
				// this same assembly to its lookup.
				melrorio.xx_Resource.Init(typeof(Translate).Assembly, "NordeRo.Resource.Properties.Resources");

				// Stays "E" when the ini file cannot be opened, which leads to the English default
				// below.
				string language = "E";
				melrorio.Settings.Legacy.xx_IniEdit ini = new melrorio.Settings.Legacy.xx_IniEdit(
					NordeRo.Constants.GetFileName("NordeRo.ini"));
				if (ini.Open())
				{
					// The ref overload is handed the current default value; whatever comes back,
					// any value other than N or F ends up as English.
					ini.GetString("Language", ref language);
					ini.Close();
				}

				// Codes map to neutral cultures: N gives nl, F gives fr, and everything else,
				// including E, an empty string or a lower-case n, gives en, because the switch
				// compares strings case-sensitively.
				switch (language)
				{
					case "N":
						m_cultureInfoUi = new System.Globalization.CultureInfo("nl");
						break;
					case "F":
						m_cultureInfoUi = new System.Globalization.CultureInfo("fr");
						break;
					default:
						m_cultureInfoUi = new System.Globalization.CultureInfo("en");
						break;
				}
			}
			// Placed outside the if so that every call, cached or not, reapplies the culture; it
			// affects only the calling thread, so work on other threads keeps its own UI culture.
			System.Threading.Thread.CurrentThread.CurrentUICulture = m_cultureInfoUi;
		}
		/// <summary>
		/// Null until the first SetLanguage on this instance, and it doubles as the flag that the
		/// ini and resources were already handled.
		/// </summary>
		private System.Globalization.CultureInfo m_cultureInfoUi;

		/// <summary>
		/// Resource key names; the string value, not the constant name, is the key each property
		/// below sends to xx_Resource.GetString.
		/// </summary>
		public const string ABSOLUTEOFFSET = "AbsoluteOffset";
		public const string ACADNOTFOUND = "AcadNotFound";
        public const string APPLYALL = "ApplyAll";
        public const string CANNOTCREATEOBJECT = "CannotCreateObject";
        public const string CENTIMETER = "Centimeter";
		public const string CHOOSEPROJECT = "ChooseProject";
		public const string CREATEGROUPS = "CreateGroups";
		public const string DEFAULT = "Default";
		public const string DESCABSOLUTEOFFSET = "DescAbsoluteOffset";
		public const string DESCFLIPPED = "DescFlipped";
		public const string DESCNAME = "DescName";
		public const string DESCRELATIVEOFFSET = "DescRelativeOffset";
		public const string DESCTYPE = "DescType";
		public const string DWGUNITIS = "DWGUnitIs";
		public const string EXAMINING = "Examining";
        public const string EXPORTING = "Exporting";
        public const string EXPORTTOACAD = "ExportToAcad";
		public const string FLIPPED = "Flipped";
		public const string GENERATEALL = "GenerateAll";
        public const string LOADDEFAULTSETTINGS = "LoadDefaultSettings";
        public const string METER = "Meter";
        public const string MILLIMETER = "Millimeter";
        public const string MISC = "Misc";
        public const string NAME = "Name";
        public const string NEWPROJECT = "NewProject";
		public const string NEWSECTION = "NewSection";
		public const string NEWVIEW = "NewView";
		public const string NOLICENSE = "NoLicense";
		public const string OFFSET = "Offset";
		public const string OLDVIEWS = "OldViews";
        public const string POINTTOPLACE = "PointToPlace";
        public const string PROMPTPLACEMENT = "PromptPlacement";
        public const string RELATIVEOFFSET = "RelativeOffset";
        public const string SAVEDEFAULTSETTINGS = "SaveDefaultSettings";
        public const string SECTION = "Section";
		public const string SECTIONVIEWDEPTH = "SectionViewDepth";
		public const string SELECT = "Select";
		public const string SELECT3D = "Select3D";
        public const string SPECIFYPOINT = "SpecifyPoint";
        public const string STARTINGACAD = "StartingAcad";
        public const string TEMPLATE = "Template";
        public const string TEMPLATENOTFOUND = "TemplateNotFound";
        public const string UPDATE = "Update";
		public const string VIEW = "View";
		public const string VIEWDEPTH = "ViewDepth";
		public const string VIEWGENERATOR = "ViewGenerator";
		public const string VIEWSSECTIONS = "ViewsSections";

        /// <summary>
        /// Each getter does a fresh lookup with its key and this assembly on every read; nothing is
        /// cached here.
        /// </summary>
        public static string AbsoluteOffset
        {
            get { return melrorio.xx_Resource.GetString(ABSOLUTEOFFSET, typeof(Translate).Assembly); }
        }
        public static string AcadNotFound
        {
            get { return melrorio.xx_Resource.GetString(ACADNOTFOUND, typeof(Translate).Assembly); }
        }
        public static string ApplyAll
        {
            get { return melrorio.xx_Resource.GetString(APPLYALL, typeof(Translate).Assembly); }
        }
        public static string CannotCreateObject
        {
            get { return melrorio.xx_Resource.GetString(CANNOTCREATEOBJECT, typeof(Translate).Assembly); }
        }
        public static string Centimeter
        {
            get { return melrorio.xx_Resource.GetString(CENTIMETER, typeof(Translate).Assembly); }
        }
        public static string ChooseProject
        {
            get { return melrorio.xx_Resource.GetString(CHOOSEPROJECT, typeof(Translate).Assembly); }
        }
        public static string CreateGroups
        {
            get { return melrorio.xx_Resource.GetString(CREATEGROUPS, typeof(Translate).Assembly); }
        }
        public static string Default
        {
            get { return melrorio.xx_Resource.GetString(DEFAULT, typeof(Translate).Assembly); }
        }
        public static string DescAbsoluteOffset
        {
            get { return melrorio.xx_Resource.GetString(DESCABSOLUTEOFFSET, typeof(Translate).Assembly); }
        }
        public static string DescFlipped
        {
            get { return melrorio.xx_Resource.GetString(DESCFLIPPED, typeof(Translate).Assembly); }
        }
        public static string DescName
        {
            get { return melrorio.xx_Resource.GetString(DESCNAME, typeof(Translate).Assembly); }
        }
        public static string DescRelativeOffset
        {
            get { return melrorio.xx_Resource.GetString(DESCRELATIVEOFFSET, typeof(Translate).Assembly); }
        }
        public static string DescType
        {
            get { return melrorio.xx_Resource.GetString(DESCTYPE, typeof(Translate).Assembly); }
        }
        public static string DWGUnitIs
        {
            get { return melrorio.xx_Resource.GetString(DWGUNITIS, typeof(Translate).Assembly); }
        }
        public static string Examining
        {
            get { return melrorio.xx_Resource.GetString(EXAMINING, typeof(Translate).Assembly); }
        }
        public static string Exporting
        {
            get { return melrorio.xx_Resource.GetString(EXPORTING, typeof(Translate).Assembly); }
        }
        public static string ExportToAcad
        {
            get { return melrorio.xx_Resource.GetString(EXPORTTOACAD, typeof(Translate).Assembly); }
        }
        public static string Flipped
        {
            get { return melrorio.xx_Resource.GetString(FLIPPED, typeof(Translate).Assembly); }
        }
        public static string GenerateAll
        {
            get { return melrorio.xx_Resource.GetString(GENERATEALL, typeof(Translate).Assembly); }
        }
        public static string LoadDefaultSettings
        {
            get { return melrorio.xx_Resource.GetString(LOADDEFAULTSETTINGS, typeof(Translate).Assembly); }
        }
        public static string Meter
        {
            get { return melrorio.xx_Resource.GetString(METER, typeof(Translate).Assembly); }
        }
        public static string Millimeter
        {
            get { return melrorio.xx_Resource.GetString(MILLIMETER, typeof(Translate).Assembly); }
        }
        public static string Misc
        {
            get { return melrorio.xx_Resource.GetString(MISC, typeof(Translate).Assembly); }
        }
        /// <summary>
        /// The key "Name" is also the value of AttributeTranslate.ATT_NAME.
        /// </summary>
        public static string Name
        {
            get { return melrorio.xx_Resource.GetString(NAME, typeof(Translate).Assembly); }
        }
        public static string NewProject
        {
            get { return melrorio.xx_Resource.GetString(NEWPROJECT, typeof(Translate).Assembly); }
        }
        public static string NewSection
        {
            get { return melrorio.xx_Resource.GetString(NEWSECTION, typeof(Translate).Assembly); }
        }
        public static string NewView
        {
            get { return melrorio.xx_Resource.GetString(NEWVIEW, typeof(Translate).Assembly); }
        }
        /// <summary>
        /// A plain key lookup like the rest; the license checks in Constants show fixed English
        /// message strings instead of this text.
        /// </summary>
        public static string NoLicense
        {
            get { return melrorio.xx_Resource.GetString(NOLICENSE, typeof(Translate).Assembly); }
        }
        public static string Offset
        {
            get { return melrorio.xx_Resource.GetString(OFFSET, typeof(Translate).Assembly); }
        }
        public static string OldViews
        {
            get { return melrorio.xx_Resource.GetString(OLDVIEWS, typeof(Translate).Assembly); }
        }
        public static string PointToPlace
        {
            get { return melrorio.xx_Resource.GetString(POINTTOPLACE, typeof(Translate).Assembly); }
        }
        public static string PromptPlacement
        {
            get { return melrorio.xx_Resource.GetString(PROMPTPLACEMENT, typeof(Translate).Assembly); }
        }
        public static string RelativeOffset
        {
            get { return melrorio.xx_Resource.GetString(RELATIVEOFFSET, typeof(Translate).Assembly); }
        }
        public static string SaveDefaultSettings
        {
            get { return melrorio.xx_Resource.GetString(SAVEDEFAULTSETTINGS, typeof(Translate).Assembly); }
        }
        public static string Section
        {
            get { return melrorio.xx_Resource.GetString(SECTION, typeof(Translate).Assembly); }
        }
        public static string SectionViewDepth
        {
            get { return melrorio.xx_Resource.GetString(SECTIONVIEWDEPTH, typeof(Translate).Assembly); }
        }
        public static string Select
        {
            get { return melrorio.xx_Resource.GetString(SELECT, typeof(Translate).Assembly); }
        }
        public static string Select3D
        {
            get { return melrorio.xx_Resource.GetString(SELECT3D, typeof(Translate).Assembly); }
        }
        public static string SpecifyPoint
        {
            get { return melrorio.xx_Resource.GetString(SPECIFYPOINT, typeof(Translate).Assembly); }
        }
        public static string StartingAcad
        {
            get { return melrorio.xx_Resource.GetString(STARTINGACAD, typeof(Translate).Assembly); }
        }
        public static string Template
        {
            get { return melrorio.xx_Resource.GetString(TEMPLATE, typeof(Translate).Assembly); }
        }
        public static string TemplateNotFound
        {
            get { return melrorio.xx_Resource.GetString(TEMPLATENOTFOUND, typeof(Translate).Assembly); }
        }
        public static string Update
        {
            get { return melrorio.xx_Resource.GetString(UPDATE, typeof(Translate).Assembly); }
        }
        public static string View
        {
            get { return melrorio.xx_Resource.GetString(VIEW, typeof(Translate).Assembly); }
        }
        public static string ViewDepth
        {
            get { return melrorio.xx_Resource.GetString(VIEWDEPTH, typeof(Translate).Assembly); }
        }
        public static string ViewGenerator
        {
            get { return melrorio.xx_Resource.GetString(VIEWGENERATOR, typeof(Translate).Assembly); }
        }
        /// <summary>
        /// A new text needs a key constant and a matching getter like this one, since each getter
        /// passes only its own constant.
        /// </summary>
        public static string ViewsSections
        {
            get { return melrorio.xx_Resource.GetString(VIEWSSECTIONS, typeof(Translate).Assembly); }
        }
    }

	/// <summary>
	/// Holds attribute key names and, through its static constructor, applies the ini language
	/// before its static method runs.
	/// </summary>
	public class AttributeTranslate
	{
		/// <summary>
		/// Runs once per application domain, before the first call to a static method; reading an
		/// ATT_ constant does not trigger it, because const values are compiled into the caller.
		/// </summary>
		static AttributeTranslate()
		{
			SetLanguage();
		}

		public static void SetLanguage()
		{
			// On the first external call this runs twice, once from the static constructor and
			// once for the call itself. Each time, the new object's constructor reads the ini and
			// registers resources, and the extra SetLanguage on the same object only reapplies the
			// cached culture.
			Translate tmp = new Translate();
			tmp.SetLanguage();
		}

		/// <summary>
		/// Values match the Translate key constants with the same suffix, for example ATT_FLIPPED
		/// and FLIPPED are both "Flipped"; only thirteen of the Translate keys are repeated here.
		/// </summary>
		public const string ATT_NAME = "Name";
		public const string ATT_DESCNAME = "DescName";
		public const string ATT_DESCTYPE = "DescType";
		public const string ATT_RELATIVEOFFSET = "RelativeOffset";
		public const string ATT_DESCRELATIVEOFFSET = "DescRelativeOffset";
		public const string ATT_ABSOLUTEOFFSET = "AbsoluteOffset";
		public const string ATT_DESCABSOLUTEOFFSET = "DescAbsoluteOffset";
		public const string ATT_SECTIONVIEWDEPTH = "SectionViewDepth";
		public const string ATT_VIEWDEPTH = "ViewDepth";
		public const string ATT_FLIPPED = "Flipped";
		public const string ATT_DESCFLIPPED = "DescFlipped";
		public const string ATT_OFFSET = "Offset";
		public const string ATT_MISC = "Misc";
	}

}
