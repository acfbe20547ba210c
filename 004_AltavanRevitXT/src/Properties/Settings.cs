using System.Configuration;

namespace Altavan.RevitXT.Properties
{
    /// <summary>
    /// User settings of the add-in, with their defaults.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        static readonly Settings _default = (Settings)Synchronized(new Settings());

        public static Settings Default => _default;

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool CheckForNewVersionOnStartup { get { return (bool)this[nameof(CheckForNewVersionOnStartup)]; } set { this[nameof(CheckForNewVersionOnStartup)] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool DismissAttachFloorDialog { get { return (bool)this[nameof(DismissAttachFloorDialog)]; } set { this[nameof(DismissAttachFloorDialog)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UpdateValuesOnSave { get { return (bool)this[nameof(UpdateValuesOnSave)]; } set { this[nameof(UpdateValuesOnSave)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UpdateValuesOnSync { get { return (bool)this[nameof(UpdateValuesOnSync)]; } set { this[nameof(UpdateValuesOnSync)] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double OffsetTextLeft { get { return (double)this[nameof(OffsetTextLeft)]; } set { this[nameof(OffsetTextLeft)] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double OffsetTextRight { get { return (double)this[nameof(OffsetTextRight)]; } set { this[nameof(OffsetTextRight)] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double OffsetTextTop { get { return (double)this[nameof(OffsetTextTop)]; } set { this[nameof(OffsetTextTop)] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double OffsetTextBottom { get { return (double)this[nameof(OffsetTextBottom)]; } set { this[nameof(OffsetTextBottom)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string HeaderTextStyle { get { return (string)this[nameof(HeaderTextStyle)]; } set { this[nameof(HeaderTextStyle)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LabelTextStyle { get { return (string)this[nameof(LabelTextStyle)]; } set { this[nameof(LabelTextStyle)] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double DistanceBetweenRow { get { return (double)this[nameof(DistanceBetweenRow)]; } set { this[nameof(DistanceBetweenRow)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool MaterialLegendIncludeSurfacePattern { get { return (bool)this[nameof(MaterialLegendIncludeSurfacePattern)]; } set { this[nameof(MaterialLegendIncludeSurfacePattern)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IncludeUnplacedMaterials { get { return (bool)this[nameof(IncludeUnplacedMaterials)]; } set { this[nameof(IncludeUnplacedMaterials)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UiModelessModel { get { return (string)this[nameof(UiModelessModel)]; } set { this[nameof(UiModelessModel)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UiBIMQLModel { get { return (string)this[nameof(UiBIMQLModel)]; } set { this[nameof(UiBIMQLModel)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string FormLayoutSettings { get { return (string)this[nameof(FormLayoutSettings)]; } set { this[nameof(FormLayoutSettings)] = value; } }

        [UserScopedSetting, DefaultSettingValue("ABCDEFGHIJKLMNOPQRSTUVWXYZ")]
        public string AlphabeticSequence { get { return (string)this[nameof(AlphabeticSequence)]; } set { this[nameof(AlphabeticSequence)] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool BQReportPhase { get { return (bool)this[nameof(BQReportPhase)]; } set { this[nameof(BQReportPhase)] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool BQReportSpace { get { return (bool)this[nameof(BQReportSpace)]; } set { this[nameof(BQReportSpace)] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool BQReportRoom { get { return (bool)this[nameof(BQReportRoom)]; } set { this[nameof(BQReportRoom)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool BQExportNumbersAsText { get { return (bool)this[nameof(BQExportNumbersAsText)]; } set { this[nameof(BQExportNumbersAsText)] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool BQReportYesNo { get { return (bool)this[nameof(BQReportYesNo)]; } set { this[nameof(BQReportYesNo)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool BQViewProperties { get { return (bool)this[nameof(BQViewProperties)]; } set { this[nameof(BQViewProperties)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UiDimensionCleanupModel { get { return (string)this[nameof(UiDimensionCleanupModel)]; } set { this[nameof(UiDimensionCleanupModel)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string FloorFamily { get { return (string)this[nameof(FloorFamily)]; } set { this[nameof(FloorFamily)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool JoinSelectedFloors { get { return (bool)this[nameof(JoinSelectedFloors)]; } set { this[nameof(JoinSelectedFloors)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TakeDoorIntoAccount { get { return (bool)this[nameof(TakeDoorIntoAccount)]; } set { this[nameof(TakeDoorIntoAccount)] = value; } }

        [UserScopedSetting, DefaultSettingValue("Finish Boundary Location")]
        public string BoundaryLocation { get { return (string)this[nameof(BoundaryLocation)]; } set { this[nameof(BoundaryLocation)] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double OffsetFromFloor { get { return (double)this[nameof(OffsetFromFloor)]; } set { this[nameof(OffsetFromFloor)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SelectionString { get { return (string)this[nameof(SelectionString)]; } set { this[nameof(SelectionString)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SelectAnnotationCategories { get { return (bool)this[nameof(SelectAnnotationCategories)]; } set { this[nameof(SelectAnnotationCategories)] = value; } }

        public string UiRebarVisibilityModel { get { return (string)this[nameof(UiRebarVisibilityModel)]; } set { this[nameof(UiRebarVisibilityModel)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UiMarkByPickModel { get { return (string)this[nameof(UiMarkByPickModel)]; } set { this[nameof(UiMarkByPickModel)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UiMarkByRoomSetting { get { return (string)this[nameof(UiMarkByRoomSetting)]; } set { this[nameof(UiMarkByRoomSetting)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ToUpperCaseExceptions { get { return (string)this[nameof(ToUpperCaseExceptions)]; } set { this[nameof(ToUpperCaseExceptions)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UiAssemblyViewCreateModel { get { return (string)this[nameof(UiAssemblyViewCreateModel)]; } set { this[nameof(UiAssemblyViewCreateModel)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UiRoomViewsSettingsModel { get { return (string)this[nameof(UiRoomViewsSettingsModel)]; } set { this[nameof(UiRoomViewsSettingsModel)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ViewDepthOverrideSettings { get { return (string)this[nameof(ViewDepthOverrideSettings)]; } set { this[nameof(ViewDepthOverrideSettings)] = value; } }
        // Family import (Family/ImportForm) and the settings form (Loader/SettingsForm).
        [UserScopedSetting, DefaultSettingValue("128")]
        public int ThumbnailSize { get { return (int)this[nameof(ThumbnailSize)]; } set { this[nameof(ThumbnailSize)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OverwriteParameters { get { return (bool)this[nameof(OverwriteParameters)]; } set { this[nameof(OverwriteParameters)] = value; } }

        /// <summary>The family folders browsed before, separated by ';'.</summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string PathList { get { return (string)this[nameof(PathList)]; } set { this[nameof(PathList)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastSelectedPath { get { return (string)this[nameof(LastSelectedPath)]; } set { this[nameof(LastSelectedPath)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ShowBackupFiles { get { return (bool)this[nameof(ShowBackupFiles)]; } set { this[nameof(ShowBackupFiles)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool CollapseImportFamilyTree { get { return (bool)this[nameof(CollapseImportFamilyTree)]; } set { this[nameof(CollapseImportFamilyTree)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool CalculateWindowSwing { get { return (bool)this[nameof(CalculateWindowSwing)]; } set { this[nameof(CalculateWindowSwing)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ReportPlacement { get { return (bool)this[nameof(ReportPlacement)]; } set { this[nameof(ReportPlacement)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ReveresedInstanceFlipHand { get { return (bool)this[nameof(ReveresedInstanceFlipHand)]; } set { this[nameof(ReveresedInstanceFlipHand)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UiDimensionByLineModel { get { return (string)this[nameof(UiDimensionByLineModel)]; } set { this[nameof(UiDimensionByLineModel)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UiToggleTranspatencyModel { get { return (string)this[nameof(UiToggleTranspatencyModel)]; } set { this[nameof(UiToggleTranspatencyModel)] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double OffsetTop { get { return (double)this[nameof(OffsetTop)]; } set { this[nameof(OffsetTop)] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double OffsetLeft { get { return (double)this[nameof(OffsetLeft)]; } set { this[nameof(OffsetLeft)] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double OffsetRight { get { return (double)this[nameof(OffsetRight)]; } set { this[nameof(OffsetRight)] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double OffsetBottom { get { return (double)this[nameof(OffsetBottom)]; } set { this[nameof(OffsetBottom)] = value; } }

        [UserScopedSetting, DefaultSettingValue("1:1")]
        public string AspectRatio { get { return (string)this[nameof(AspectRatio)]; } set { this[nameof(AspectRatio)] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool Horizontal { get { return (bool)this[nameof(Horizontal)]; } set { this[nameof(Horizontal)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UiSectionBoxEditorModel { get { return (string)this[nameof(UiSectionBoxEditorModel)]; } set { this[nameof(UiSectionBoxEditorModel)] = value; } }
    }
}
