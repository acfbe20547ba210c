/*
 * Supplies fixed lists of Revit category ids as plain integers, grouped by discipline
 * (architecture, structure, analytical structure, mechanical, piping, electrical) and by kind
 * (model, annotation, documentation, special). Each leaf method builds a new array from
 * BuiltInCategory values and turns each one into an int through GetHashCode. The arrays mix named
 * members with raw negative integers cast to the enum. GetModelCategories, GetAnnotationCategories
 * and GetSpecialCategories join leaf arrays in a fixed order into a fresh List<int> and keep every
 * repeat. The class holds no fields, so methods can be called in any order, and a caller may
 * change any returned collection without affecting later calls.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library.Data
{
    /// <summary>
    /// Static-only holder with no fields. Everything it returns is rebuilt on each call, so there
    /// is nothing to initialise, cache or reset. Because the class is internal, its public methods
    /// are no more visible than the class itself.
    /// </summary>
    internal class CategoryModel
    {
        /// <summary>
        /// Returns the 44 architecture model categories as integers, in the order written. On an
        /// enum whose underlying type is int, GetHashCode yields that integer, so each entry is the
        /// enum's numeric value. Nothing here sorts or deduplicates the entries. GetModelCategories
        /// appends this array first, so its entries fill indices 0 to 43 of the combined list.
        /// </summary>
        public static int[] GetModelCategoriesArchitecture()
        {
            // The negative literals are cast straight to BuiltInCategory. A C# enum cast accepts
            // any int without checking that a named member exists, so GetHashCode returns the
            // literal itself: (BuiltInCategory)(-2001392) yields -2001392. Named and cast entries
            // therefore end up as the same kind of value and can be compared directly.
            return new[]
                {
                    BuiltInCategory.OST_Areas.GetHashCode(), BuiltInCategory.OST_Casework.GetHashCode(),
                    BuiltInCategory.OST_Ceilings.GetHashCode(), BuiltInCategory.OST_Columns.GetHashCode(),
                    BuiltInCategory.OST_CurtainWallPanels.GetHashCode(), BuiltInCategory.OST_CurtaSystem.GetHashCode(),
                    BuiltInCategory.OST_CurtainWallMullions.GetHashCode(), BuiltInCategory.OST_DetailComponents.GetHashCode(),
                    BuiltInCategory.OST_Doors.GetHashCode(), BuiltInCategory.OST_ElectricalEquipment.GetHashCode(),
                    BuiltInCategory.OST_ElectricalFixtures.GetHashCode(), BuiltInCategory.OST_Entourage.GetHashCode(),
                    BuiltInCategory.OST_Floors.GetHashCode(), ((BuiltInCategory)(-2001392)).GetHashCode(),
                    BuiltInCategory.OST_Furniture.GetHashCode(), BuiltInCategory.OST_FurnitureSystems.GetHashCode(),
                    BuiltInCategory.OST_GenericModel.GetHashCode(), BuiltInCategory.OST_LightingFixtures.GetHashCode(),
                    BuiltInCategory.OST_Lines.GetHashCode(), BuiltInCategory.OST_Mass.GetHashCode(),
                    BuiltInCategory.OST_MechanicalEquipment.GetHashCode(), BuiltInCategory.OST_Parking.GetHashCode(),
                    BuiltInCategory.OST_Parts.GetHashCode(), BuiltInCategory.OST_Planting.GetHashCode(),
                    BuiltInCategory.OST_PlumbingFixtures.GetHashCode(), ((BuiltInCategory)(-2000175)).GetHashCode(),
                    BuiltInCategory.OST_Ramps.GetHashCode(), BuiltInCategory.OST_RasterImages.GetHashCode(),
                    BuiltInCategory.OST_Roads.GetHashCode(), BuiltInCategory.OST_Roofs.GetHashCode(),
                    ((BuiltInCategory)(-2001390)).GetHashCode(), ((BuiltInCategory)(-2001391)).GetHashCode(),
                    ((BuiltInCategory)(-2001393)).GetHashCode(), BuiltInCategory.OST_Rooms.GetHashCode(),
                    BuiltInCategory.OST_ShaftOpening.GetHashCode(), BuiltInCategory.OST_Site.GetHashCode(),
                    ((BuiltInCategory)(-2001263)).GetHashCode(), BuiltInCategory.OST_SpecialityEquipment.GetHashCode(),
                    BuiltInCategory.OST_Stairs.GetHashCode(), BuiltInCategory.OST_StairsRailing.GetHashCode(),
                    BuiltInCategory.OST_Topography.GetHashCode(), BuiltInCategory.OST_Walls.GetHashCode(),
                    ((BuiltInCategory)(-2000181)).GetHashCode(), BuiltInCategory.OST_Windows.GetHashCode()
                };
        }

        /// <summary>
        /// Returns the architecture annotation categories. Some ids repeat within this one array:
        /// OST_Dimensions and OST_TitleBlocks each appear twice. The array also holds ids found in
        /// the model arrays, such as OST_GenericModel and OST_LightingFixtures, so one id can
        /// belong to both groups. A Contains lookup is unaffected by repeats, but a count or an
        /// index-based pairing sees every copy.
        /// </summary>
        public static int[] GetAnnotationCategoriesArchitecture()
        {
            // GetAnnotationCategories places this array first, so its entries, repeats included,
            // lead the combined annotation list.
            return new[]
                {
                    BuiltInCategory.OST_AdaptivePoints.GetHashCode(), BuiltInCategory.OST_AreaTags.GetHashCode(),
                    ((BuiltInCategory)(-2000268)).GetHashCode(), ((BuiltInCategory)(-2006110)).GetHashCode(),
                    ((BuiltInCategory)(-2000537)).GetHashCode(), ((BuiltInCategory)(-2005001)).GetHashCode(),
                    ((BuiltInCategory)(-2005002)).GetHashCode(), ((BuiltInCategory)(-2000550)).GetHashCode(),
                    ((BuiltInCategory)(-2006100)).GetHashCode(), ((BuiltInCategory)(-2000350)).GetHashCode(),
                    ((BuiltInCategory)(-2005012)).GetHashCode(), ((BuiltInCategory)(-2005028)).GetHashCode(),
                    BuiltInCategory.OST_Dimensions.GetHashCode(), BuiltInCategory.OST_DoorTags.GetHashCode(),
                    BuiltInCategory.OST_Dimensions.GetHashCode(), ((BuiltInCategory)(-2005003)).GetHashCode(),
                    ((BuiltInCategory)(-2005004)).GetHashCode(), ((BuiltInCategory)(-2000535)).GetHashCode(),
                    ((BuiltInCategory)(-2005026)).GetHashCode(), ((BuiltInCategory)(-2005007)).GetHashCode(),
                    ((BuiltInCategory)(-2005006)).GetHashCode(), BuiltInCategory.OST_GenericAnnotation.GetHashCode(),
                    BuiltInCategory.OST_GenericModel.GetHashCode(), BuiltInCategory.OST_Grids.GetHashCode(),
                    ((BuiltInCategory)(-2000107)).GetHashCode(), ((BuiltInCategory)(-2005029)).GetHashCode(),
                    BuiltInCategory.OST_Levels.GetHashCode(), BuiltInCategory.OST_LightingFixtures.GetHashCode(),
                    ((BuiltInCategory)(-2003403)).GetHashCode(), BuiltInCategory.OST_Matchline.GetHashCode(),
                    BuiltInCategory.OST_MaterialTags.GetHashCode(), BuiltInCategory.OST_MechanicalEquipmentTags.GetHashCode(),
                    BuiltInCategory.OST_MultiCategoryTags.GetHashCode(), ((BuiltInCategory)(-2008151)).GetHashCode(),
                    ((BuiltInCategory)(-2005017)).GetHashCode(), ((BuiltInCategory)(-2000270)).GetHashCode(),
                    ((BuiltInCategory)(-2000191)).GetHashCode(), ((BuiltInCategory)(-2005021)).GetHashCode(),
                    ((BuiltInCategory)(-2005010)).GetHashCode(), ((BuiltInCategory)(-2001269)).GetHashCode(),
                    ((BuiltInCategory)(-2001267)).GetHashCode(), ((BuiltInCategory)(-2000133)).GetHashCode(),
                    ((BuiltInCategory)(-2000083)).GetHashCode(), BuiltInCategory.OST_CLines.GetHashCode(),
                    ((BuiltInCategory)(-2000710)).GetHashCode(), BuiltInCategory.OST_RevisionCloudTags.GetHashCode(),
                    BuiltInCategory.OST_RevisionClouds.GetHashCode(), ((BuiltInCategory)(-2000266)).GetHashCode(),
                    BuiltInCategory.OST_RoomTags.GetHashCode(), BuiltInCategory.OST_ScheduleGraphics.GetHashCode(),
                    BuiltInCategory.OST_VolumeOfInterest.GetHashCode(), BuiltInCategory.OST_SectionBox.GetHashCode(),
                    BuiltInCategory.OST_Sections.GetHashCode(), ((BuiltInCategory)(-2005016)).GetHashCode(),
                    ((BuiltInCategory)(-2005014)).GetHashCode(), BuiltInCategory.OST_SpotCoordinates.GetHashCode(),
                    BuiltInCategory.OST_SpotElevations.GetHashCode(), BuiltInCategory.OST_SpotSlopes.GetHashCode(),
                    ((BuiltInCategory)(-2000941)).GetHashCode(), ((BuiltInCategory)(-2000938)).GetHashCode(),
                    ((BuiltInCategory)(-2000940)).GetHashCode(), ((BuiltInCategory)(-2000942)).GetHashCode(),
                    ((BuiltInCategory)(-2005023)).GetHashCode(), ((BuiltInCategory)(-2000944)).GetHashCode(),
                    BuiltInCategory.OST_TextNotes.GetHashCode(), BuiltInCategory.OST_TitleBlocks.GetHashCode(),
                    ((BuiltInCategory)(-2000198)).GetHashCode(), BuiltInCategory.OST_TitleBlocks.GetHashCode(),
                    ((BuiltInCategory)(-2005011)).GetHashCode(), ((BuiltInCategory)(-2000450)).GetHashCode(),
                    ((BuiltInCategory)(-2000262)).GetHashCode()
                };
        }

        /// <summary>
        /// Returns the 12 structural model categories, written one per line and all named members
        /// with no raw casts. GetModelCategories appends them straight after the 44 architecture
        /// entries, at indices 44 to 55.
        /// </summary>
        public static int[] GetModelCategoriesStructure()
        {
            // Every entry here is a named BuiltInCategory. If a name is missing from the
            // referenced Revit API, this array fails to compile instead of quietly changing a
            // value.
            return new[]
                {
                    BuiltInCategory.OST_AreaRein.GetHashCode(),
                    BuiltInCategory.OST_StructuralFramingSystem.GetHashCode(),
                    BuiltInCategory.OST_StructuralColumns.GetHashCode(),
                    BuiltInCategory.OST_StructConnections.GetHashCode(),
                    BuiltInCategory.OST_FabricAreas.GetHashCode(),
                    BuiltInCategory.OST_FabricReinforcement.GetHashCode(),
                    BuiltInCategory.OST_StructuralFoundation.GetHashCode(),
                    BuiltInCategory.OST_StructuralFraming.GetHashCode(),
                    BuiltInCategory.OST_PathRein.GetHashCode(),
                    BuiltInCategory.OST_Rebar.GetHashCode(),
                    BuiltInCategory.OST_StructuralStiffener.GetHashCode(),
                    BuiltInCategory.OST_StructuralTruss.GetHashCode()
                 };
        }

        /// <summary>
        /// Returns the structural annotation categories, mostly raw ids cast to the enum.
        /// OST_SpotElevations is listed twice. The id -2009643 also appears in
        /// GetAnalyticalModelCategoriesStructure, so it can be reported both as annotation and as
        /// analytical. Cast ids such as -2000268 and -2000537 also occur in the architecture,
        /// mechanical, piping and electrical annotation arrays, which adds more copies of them to
        /// GetAnnotationCategories.
        /// </summary>
        public static int[] GetAnnotationCategoriesStructure()
        {
            // Appended second in GetAnnotationCategories, directly after the architecture
            // annotation entries.
            return new[]
                {
                    ((BuiltInCategory)(-2009649)).GetHashCode(), ((BuiltInCategory)(-2009650)).GetHashCode(),
                    ((BuiltInCategory)(-2009651)).GetHashCode(), ((BuiltInCategory)(-2009652)).GetHashCode(),
                    ((BuiltInCategory)(-2009654)).GetHashCode(), ((BuiltInCategory)(-2009643)).GetHashCode(),
                    ((BuiltInCategory)(-2009655)).GetHashCode(), ((BuiltInCategory)(-2009653)).GetHashCode(),
                    ((BuiltInCategory)(-2005252)).GetHashCode(), ((BuiltInCategory)(-2000268)).GetHashCode(),
                    ((BuiltInCategory)(-2000955)).GetHashCode(), ((BuiltInCategory)(-2000956)).GetHashCode(),
                    ((BuiltInCategory)(-2000223)).GetHashCode(), ((BuiltInCategory)(-2000537)).GetHashCode(),
                    ((BuiltInCategory)(-2006100)).GetHashCode(), ((BuiltInCategory)(-2005028)).GetHashCode(),
                    BuiltInCategory.OST_Dimensions.GetHashCode(), BuiltInCategory.OST_SpotElevations.GetHashCode(),
                    ((BuiltInCategory)(-2005026)).GetHashCode(), ((BuiltInCategory)(-2005111)).GetHashCode(),
                    BuiltInCategory.OST_GenericAnnotation.GetHashCode(), ((BuiltInCategory)(-2005013)).GetHashCode(),
                    BuiltInCategory.OST_Grids.GetHashCode(), ((BuiltInCategory)(-2000107)).GetHashCode(),
                    ((BuiltInCategory)(-2005255)).GetHashCode(), ((BuiltInCategory)(-2005254)).GetHashCode(),
                    ((BuiltInCategory)(-2005253)).GetHashCode(), ((BuiltInCategory)(-2005029)).GetHashCode(),
                    BuiltInCategory.OST_Levels.GetHashCode(), ((BuiltInCategory)(-2005251)).GetHashCode(),
                    ((BuiltInCategory)(-2003410)).GetHashCode(), ((BuiltInCategory)(-2003405)).GetHashCode(),
                    BuiltInCategory.OST_Matchline.GetHashCode(), BuiltInCategory.OST_MaterialTags.GetHashCode(),
                    BuiltInCategory.OST_MultiCategoryTags.GetHashCode(), ((BuiltInCategory)(-2008151)).GetHashCode(),
                    ((BuiltInCategory)(-2000270)).GetHashCode(), ((BuiltInCategory)(-2000191)).GetHashCode(),
                    ((BuiltInCategory)(-2005250)).GetHashCode(), ((BuiltInCategory)(-2000083)).GetHashCode(),
                    ((BuiltInCategory)(-2000710)).GetHashCode(), BuiltInCategory.OST_RevisionCloudTags.GetHashCode(),
                    BuiltInCategory.OST_RevisionClouds.GetHashCode(), ((BuiltInCategory)(-2000266)).GetHashCode(),
                    BuiltInCategory.OST_ScheduleGraphics.GetHashCode(), BuiltInCategory.OST_SectionBox.GetHashCode(),
                    BuiltInCategory.OST_Sections.GetHashCode(), ((BuiltInCategory)(-2005110)).GetHashCode(),
                    BuiltInCategory.OST_SpotCoordinates.GetHashCode(), BuiltInCategory.OST_SpotElevations.GetHashCode(),
                    BuiltInCategory.OST_SpotSlopes.GetHashCode(), ((BuiltInCategory)(-2000941)).GetHashCode(),
                    ((BuiltInCategory)(-2000938)).GetHashCode(), ((BuiltInCategory)(-2000940)).GetHashCode(),
                    ((BuiltInCategory)(-2000942)).GetHashCode(), ((BuiltInCategory)(-2005023)).GetHashCode(),
                    ((BuiltInCategory)(-2000944)).GetHashCode(), ((BuiltInCategory)(-2006090)).GetHashCode(),
                    ((BuiltInCategory)(-2009005)).GetHashCode(), ((BuiltInCategory)(-2009021)).GetHashCode(),
                    ((BuiltInCategory)(-2005130)).GetHashCode(), ((BuiltInCategory)(-2005018)).GetHashCode(),
                    ((BuiltInCategory)(-2009040)).GetHashCode(), ((BuiltInCategory)(-2009028)).GetHashCode(),
                    ((BuiltInCategory)(-2009022)).GetHashCode(), ((BuiltInCategory)(-2005019)).GetHashCode(),
                    ((BuiltInCategory)(-2005015)).GetHashCode(), ((BuiltInCategory)(-2009010)).GetHashCode(),
                    ((BuiltInCategory)(-2009011)).GetHashCode(), ((BuiltInCategory)(-2009020)).GetHashCode(),
                    ((BuiltInCategory)(-2001355)).GetHashCode(), ((BuiltInCategory)(-2005030)).GetHashCode(),
                    BuiltInCategory.OST_TextNotes.GetHashCode(), BuiltInCategory.OST_TitleBlocks.GetHashCode(),
                    ((BuiltInCategory)(-2000198)).GetHashCode(), ((BuiltInCategory)(-2000278)).GetHashCode(),
                    ((BuiltInCategory)(-2005011)).GetHashCode()
                 };
        }

        /// <summary>
        /// Returns 14 structural analytical categories, each given as a raw negative id cast to the
        /// enum, so each value is exactly the written literal. Neither GetModelCategories nor
        /// GetAnnotationCategories includes this array, so callers get these ids only by calling
        /// this method directly.
        /// </summary>
        public static int[] GetAnalyticalModelCategoriesStructure()
        {
            // The order is kept as written. The -2009643 here is the same value listed in the
            // structural annotation array, so a caller that merges both must expect it twice.
            return new[]
                {
                    ((BuiltInCategory)(-2009630)).GetHashCode(),
                    ((BuiltInCategory)(-2009633)).GetHashCode(),
                    ((BuiltInCategory)(-2009636)).GetHashCode(),
                    ((BuiltInCategory)(-2009639)).GetHashCode(),
                    ((BuiltInCategory)(-2009643)).GetHashCode(),
                    ((BuiltInCategory)(-2009641)).GetHashCode(),
                    ((BuiltInCategory)(-2009657)).GetHashCode(),
                    ((BuiltInCategory)(-2009645)).GetHashCode(),
                    ((BuiltInCategory)(-2009642)).GetHashCode(),
                    ((BuiltInCategory)(-2009640)).GetHashCode(),
                    ((BuiltInCategory)(-2005301)).GetHashCode(),
                    ((BuiltInCategory)(-2005204)).GetHashCode(),
                    ((BuiltInCategory)(-2005210)).GetHashCode(),
                    ((BuiltInCategory)(-2005200)).GetHashCode()
                 };
        }

        /// <summary>
        /// Returns the 19 mechanical model categories. Several of them, such as OST_Areas,
        /// OST_GenericModel, OST_Mass, OST_Parts and OST_RasterImages, also occur in the
        /// architecture, electrical and piping model arrays, so they repeat in GetModelCategories.
        /// That method appends this array third, at indices 56 to 74.
        /// </summary>
        public static int[] GetModelCategoriesMechanical()
        {
            // Written one per line with OST_DuctTerminal first. The order does not change lookups,
            // but it fixes where each id lands in the combined model list.
            return new[]
                {
                    BuiltInCategory.OST_DuctTerminal.GetHashCode(), 
                    BuiltInCategory.OST_Areas.GetHashCode(), 
                    BuiltInCategory.OST_DetailComponents.GetHashCode(), 
                    BuiltInCategory.OST_DuctAccessory.GetHashCode(), 
                    BuiltInCategory.OST_DuctFitting.GetHashCode(), 
                    BuiltInCategory.OST_DuctInsulations.GetHashCode(), 
                    BuiltInCategory.OST_DuctLinings.GetHashCode(), 
                    BuiltInCategory.OST_PlaceHolderDucts.GetHashCode(), 
                    BuiltInCategory.OST_DuctCurves.GetHashCode(), 
                    BuiltInCategory.OST_FlexDuctCurves.GetHashCode(), 
                    BuiltInCategory.OST_GenericModel.GetHashCode(), 
                    BuiltInCategory.OST_HVAC_Zones.GetHashCode(),  
                    BuiltInCategory.OST_Lines.GetHashCode(),  
                    BuiltInCategory.OST_Mass.GetHashCode(),
                    BuiltInCategory.OST_MechanicalEquipment.GetHashCode(), 
                    BuiltInCategory.OST_Parts.GetHashCode(), 
                    BuiltInCategory.OST_RasterImages.GetHashCode(), 
                    BuiltInCategory.OST_Rooms.GetHashCode(),
                    BuiltInCategory.OST_MEPSpaces.GetHashCode()
                 };
        }

        /// <summary>
        /// Returns the mechanical annotation categories, a mix of named tag categories and cast raw
        /// ids. Ids such as -2005013 and -2000485 are shared with the piping and electrical
        /// annotation arrays, and -2005013 also with the structural one. Both therefore appear
        /// several times once GetAnnotationCategories has joined the arrays.
        /// </summary>
        public static int[] GetAnnotationCategoriesMechanical()
        {
            // Appended third in GetAnnotationCategories, after the architecture and structural
            // annotation entries.
            return new[]
                {
                    BuiltInCategory.OST_AdaptivePoints.GetHashCode(), ((BuiltInCategory)(-2008014)).GetHashCode(),
                    BuiltInCategory.OST_AreaTags.GetHashCode(),
                    ((BuiltInCategory)(-2000268)).GetHashCode(), ((BuiltInCategory)(-2000537)).GetHashCode(),
                    ((BuiltInCategory)(-2000550)).GetHashCode(),
                    ((BuiltInCategory)(-2005028)).GetHashCode(), BuiltInCategory.OST_Dimensions.GetHashCode(),
                    ((BuiltInCategory)(-2008017)).GetHashCode(), ((BuiltInCategory)(-2008005)).GetHashCode(),
                    ((BuiltInCategory)(-2007004)).GetHashCode(), ((BuiltInCategory)(-2008061)).GetHashCode(),
                    ((BuiltInCategory)(-2008153)).GetHashCode(), ((BuiltInCategory)(-2008154)).GetHashCode(),
                    ((BuiltInCategory)(-2008003)).GetHashCode(), ((BuiltInCategory)(-2008004)).GetHashCode(),
                    BuiltInCategory.OST_GenericAnnotation.GetHashCode(), ((BuiltInCategory)(-2005013)).GetHashCode(),
                    BuiltInCategory.OST_Grids.GetHashCode(), ((BuiltInCategory)(-2000107)).GetHashCode(),
                    ((BuiltInCategory)(-2005029)).GetHashCode(), BuiltInCategory.OST_Levels.GetHashCode(),
                    BuiltInCategory.OST_Matchline.GetHashCode(), BuiltInCategory.OST_MaterialTags.GetHashCode(),
                    BuiltInCategory.OST_MechanicalEquipmentTags.GetHashCode(), BuiltInCategory.OST_MultiCategoryTags.GetHashCode(),
                    ((BuiltInCategory)(-2008151)).GetHashCode(), ((BuiltInCategory)(-2000270)).GetHashCode(),
                    ((BuiltInCategory)(-2000191)).GetHashCode(), ((BuiltInCategory)(-2000083)).GetHashCode(),
                    ((BuiltInCategory)(-2000710)).GetHashCode(), BuiltInCategory.OST_RevisionCloudTags.GetHashCode(),
                    BuiltInCategory.OST_RevisionClouds.GetHashCode(), ((BuiltInCategory)(-2000266)).GetHashCode(),
                    BuiltInCategory.OST_RoomTags.GetHashCode(), BuiltInCategory.OST_ScheduleGraphics.GetHashCode(),
                    BuiltInCategory.OST_SectionBox.GetHashCode(), BuiltInCategory.OST_Sections.GetHashCode(),
                    ((BuiltInCategory)(-2000485)).GetHashCode(), BuiltInCategory.OST_TextNotes.GetHashCode(),
                    BuiltInCategory.OST_TitleBlocks.GetHashCode(), ((BuiltInCategory)(-2000198)).GetHashCode(),
                    ((BuiltInCategory)(-2000278)).GetHashCode(),
                    ((BuiltInCategory)(-2008115)).GetHashCode()
                 };
        }

        /// <summary>
        /// Returns the 15 piping model categories. GetModelCategories appends this array last,
        /// after electrical, so its entries take indices 100 to 114 of the 115-entry combined list.
        /// The OST_PlumbingFixtures entry here repeats the one in the architecture array.
        /// </summary>
        public static int[] GetModelCategoriesPiping()
        {
            // Every entry is a named member, so each value is whatever the referenced Revit API
            // assigns to that name.
            return new[]
                {
                    BuiltInCategory.OST_Areas.GetHashCode(), BuiltInCategory.OST_DetailComponents.GetHashCode(),
                    BuiltInCategory.OST_FlexPipeCurves.GetHashCode(), BuiltInCategory.OST_GenericModel.GetHashCode(),
                    BuiltInCategory.OST_Mass.GetHashCode(), BuiltInCategory.OST_MechanicalEquipment.GetHashCode(),
                    BuiltInCategory.OST_Parts.GetHashCode(), BuiltInCategory.OST_PipeAccessory.GetHashCode(),
                    BuiltInCategory.OST_PipeFitting.GetHashCode(),
                    BuiltInCategory.OST_PipeInsulations.GetHashCode(),
                    BuiltInCategory.OST_PlaceHolderPipes.GetHashCode(),
                    BuiltInCategory.OST_PipeCurves.GetHashCode(), BuiltInCategory.OST_PlumbingFixtures.GetHashCode(),
                    BuiltInCategory.OST_RasterImages.GetHashCode(),
                    BuiltInCategory.OST_Sprinklers.GetHashCode()
                 };
        }

        /// <summary>
        /// Returns the piping annotation categories. Among the annotation arrays, OST_SprinklerTags
        /// appears only here. Shared entries such as OST_Dimensions, OST_Grids and OST_Levels
        /// repeat ones already supplied by the other discipline arrays; OST_Levels, for example,
        /// comes from all five.
        /// </summary>
        public static int[] GetAnnotationCategoriesPiping()
        {
            // GetAnnotationCategories appends this array last, after electrical, even though this
            // method is declared before the electrical ones.
            return new[]
                {
                    BuiltInCategory.OST_AdaptivePoints.GetHashCode(), 
                    BuiltInCategory.OST_AreaTags.GetHashCode(), 
                    ((BuiltInCategory)(-2000268)).GetHashCode(),
                    ((BuiltInCategory)(-2000537)).GetHashCode(), 
                    ((BuiltInCategory)(-2000550)).GetHashCode(), 
                    ((BuiltInCategory)(-2005028)).GetHashCode(),
                    BuiltInCategory.OST_Dimensions.GetHashCode(), ((BuiltInCategory)(-2008048)).GetHashCode(),
                    BuiltInCategory.OST_GenericAnnotation.GetHashCode(), ((BuiltInCategory)(-2005013)).GetHashCode(),
                    BuiltInCategory.OST_Grids.GetHashCode(), ((BuiltInCategory)(-2000107)).GetHashCode(),
                    ((BuiltInCategory)(-2005029)).GetHashCode(), BuiltInCategory.OST_Levels.GetHashCode(),
                    BuiltInCategory.OST_Matchline.GetHashCode(), BuiltInCategory.OST_MaterialTags.GetHashCode(),
                    BuiltInCategory.OST_MechanicalEquipmentTags.GetHashCode(), BuiltInCategory.OST_MultiCategoryTags.GetHashCode(),
                    ((BuiltInCategory)(-2008151)).GetHashCode(), ((BuiltInCategory)(-2000270)).GetHashCode(),
                    ((BuiltInCategory)(-2008056)).GetHashCode(), ((BuiltInCategory)(-2008059)).GetHashCode(),
                    ((BuiltInCategory)(-2008058)).GetHashCode(), ((BuiltInCategory)(-2008060)).GetHashCode(),
                    ((BuiltInCategory)(-2008155)).GetHashCode(), ((BuiltInCategory)(-2008047)).GetHashCode(),
                    ((BuiltInCategory)(-2000191)).GetHashCode(), ((BuiltInCategory)(-2005010)).GetHashCode(),
                    ((BuiltInCategory)(-2000083)).GetHashCode(), ((BuiltInCategory)(-2000710)).GetHashCode(),
                    BuiltInCategory.OST_RevisionCloudTags.GetHashCode(), BuiltInCategory.OST_RevisionClouds.GetHashCode(),
                    ((BuiltInCategory)(-2000266)).GetHashCode(), BuiltInCategory.OST_RoomTags.GetHashCode(),
                    BuiltInCategory.OST_ScheduleGraphics.GetHashCode(), BuiltInCategory.OST_SectionBox.GetHashCode(),
                    BuiltInCategory.OST_Sections.GetHashCode(), ((BuiltInCategory)(-2000485)).GetHashCode(),
                    BuiltInCategory.OST_SprinklerTags.GetHashCode(), BuiltInCategory.OST_TextNotes.GetHashCode(),
                    BuiltInCategory.OST_TitleBlocks.GetHashCode(),
                    ((BuiltInCategory)(-2000198)).GetHashCode()
                 };
        }

        /// <summary>
        /// Returns the 25 electrical model categories. GetModelCategories appends them fourth, at
        /// indices 75 to 99, between the mechanical and piping blocks.
        /// </summary>
        public static int[] GetModelCategoriesElectrical()
        {
            // Run and segment categories for cable trays and conduits are separate entries with
            // their own values; OST_CableTrayRun, for example, sits next to OST_CableTray.
            return new[]
                {
                    BuiltInCategory.OST_Areas.GetHashCode(), 
                    BuiltInCategory.OST_CableTrayFitting.GetHashCode(),
                    BuiltInCategory.OST_CableTrayRun.GetHashCode(), BuiltInCategory.OST_CableTray.GetHashCode(),
                    BuiltInCategory.OST_CommunicationDevices.GetHashCode(), BuiltInCategory.OST_ConduitFitting.GetHashCode(),
                    BuiltInCategory.OST_ConduitRun.GetHashCode(), BuiltInCategory.OST_Conduit.GetHashCode(),
                    BuiltInCategory.OST_DataDevices.GetHashCode(), BuiltInCategory.OST_DetailComponents.GetHashCode(),
                    BuiltInCategory.OST_ElectricalEquipment.GetHashCode(), BuiltInCategory.OST_ElectricalFixtures.GetHashCode(),
                    BuiltInCategory.OST_FireAlarmDevices.GetHashCode(), BuiltInCategory.OST_GenericModel.GetHashCode(),
                    BuiltInCategory.OST_LightingDevices.GetHashCode(), BuiltInCategory.OST_LightingFixtures.GetHashCode(),
                    BuiltInCategory.OST_Mass.GetHashCode(), BuiltInCategory.OST_NurseCallDevices.GetHashCode(),
                    BuiltInCategory.OST_Parts.GetHashCode(),  BuiltInCategory.OST_RasterImages.GetHashCode(),
                    BuiltInCategory.OST_Rooms.GetHashCode(), BuiltInCategory.OST_SecurityDevices.GetHashCode(),
                    BuiltInCategory.OST_MEPSpaces.GetHashCode(), BuiltInCategory.OST_TelephoneDevices.GetHashCode(),
                    BuiltInCategory.OST_Wire.GetHashCode()
                 };
        }

        /// <summary>
        /// Returns the electrical annotation categories. Several ids repeat within this one array:
        /// OST_CableTrayTags, OST_CommunicationDeviceTags, OST_ConduitFittingTags, -2000537 and
        /// -2000550 each appear twice. Removing one copy leaves membership results unchanged. It
        /// does shorten the array, which shifts the positions of the piping entries that follow it
        /// in GetAnnotationCategories.
        /// </summary>
        public static int[] GetAnnotationCategoriesElectrical()
        {
            // Appended fourth in GetAnnotationCategories, just before the piping annotation array.
            return new[]
                {
                    BuiltInCategory.OST_AdaptivePoints.GetHashCode(), 
                    BuiltInCategory.OST_AreaTags.GetHashCode(),
                    ((BuiltInCategory)(-2000268)).GetHashCode(),
                    BuiltInCategory.OST_CableTrayFittingTags.GetHashCode(), BuiltInCategory.OST_CableTrayTags.GetHashCode(),
                    ((BuiltInCategory)(-2000537)).GetHashCode(), ((BuiltInCategory)(-2000550)).GetHashCode(),
                    BuiltInCategory.OST_CommunicationDeviceTags.GetHashCode(), BuiltInCategory.OST_ConduitFittingTags.GetHashCode(),                    
                    BuiltInCategory.OST_CableTrayTags.GetHashCode(), ((BuiltInCategory)(-2000537)).GetHashCode(),
                    ((BuiltInCategory)(-2000550)).GetHashCode(), BuiltInCategory.OST_CommunicationDeviceTags.GetHashCode(), BuiltInCategory.OST_ConduitFittingTags.GetHashCode(),
                    BuiltInCategory.OST_ConduitTags.GetHashCode(), BuiltInCategory.OST_DataDeviceTags.GetHashCode(), ((BuiltInCategory)(-2005028)).GetHashCode(),
                    BuiltInCategory.OST_Dimensions.GetHashCode(), ((BuiltInCategory)(-2005003)).GetHashCode(), ((BuiltInCategory)(-2005004)).GetHashCode(),
                    ((BuiltInCategory)(-2000535)).GetHashCode(), BuiltInCategory.OST_FireAlarmDeviceTags.GetHashCode(), BuiltInCategory.OST_GenericAnnotation.GetHashCode(),
                    ((BuiltInCategory)(-2005013)).GetHashCode(), BuiltInCategory.OST_Grids.GetHashCode(), ((BuiltInCategory)(-2000107)).GetHashCode(),
                    ((BuiltInCategory)(-2005029)).GetHashCode(), BuiltInCategory.OST_Levels.GetHashCode(), BuiltInCategory.OST_LightingDeviceTags.GetHashCode(),
                    ((BuiltInCategory)(-2005008)).GetHashCode(), BuiltInCategory.OST_Matchline.GetHashCode(),
                    BuiltInCategory.OST_MaterialTags.GetHashCode(), BuiltInCategory.OST_MultiCategoryTags.GetHashCode(),
                    BuiltInCategory.OST_NurseCallDeviceTags.GetHashCode(), ((BuiltInCategory)(-2008151)).GetHashCode(), ((BuiltInCategory)(-2000270)).GetHashCode(),
                    ((BuiltInCategory)(-2000191)).GetHashCode(), ((BuiltInCategory)(-2000083)).GetHashCode(), ((BuiltInCategory)(-2000710)).GetHashCode(),
                    BuiltInCategory.OST_RevisionCloudTags.GetHashCode(), BuiltInCategory.OST_RevisionClouds.GetHashCode(), ((BuiltInCategory)(-2000266)).GetHashCode(),
                    BuiltInCategory.OST_RoomTags.GetHashCode(), BuiltInCategory.OST_ScheduleGraphics.GetHashCode(),
                    BuiltInCategory.OST_SectionBox.GetHashCode(), BuiltInCategory.OST_Sections.GetHashCode(),
                    BuiltInCategory.OST_SecurityDeviceTags.GetHashCode(), ((BuiltInCategory)(-2000485)).GetHashCode(),
                    BuiltInCategory.OST_TelephoneDeviceTags.GetHashCode(), BuiltInCategory.OST_TextNotes.GetHashCode(),
                    BuiltInCategory.OST_TitleBlocks.GetHashCode(), ((BuiltInCategory)(-2000198)).GetHashCode(),
                    ((BuiltInCategory)(-2000278)).GetHashCode()
                 };
        }

        /// <summary>
        /// Returns the two documentation categories, sheets and views. Neither id appears in any
        /// discipline array, so sheets and views never show up in GetModelCategories or
        /// GetAnnotationCategories.
        /// </summary>
        internal static int[] GetDocumentationCategories()
        {
            // The order is sheets, then views. A caller that indexes the result instead of
            // searching it depends on that order.
            return new[]
                {
                    BuiltInCategory.OST_Sheets.GetHashCode(),
                    BuiltInCategory.OST_Views.GetHashCode()
                };
        }

        /// <summary>
        /// Returns only OST_Views, a one-entry subset of GetDocumentationCategories. A caller that
        /// holds both arrays sees the views id in each.
        /// </summary>
        internal static int[] GetDocumentationTemplateCategories()
        {
            return new[]
                       {
                           BuiltInCategory.OST_Views.GetHashCode()
                       };
        }

        /// <summary>
        /// Returns three special model categories: assemblies, parts and Revit links. OST_Parts
        /// also appears in the architecture, mechanical, electrical and piping model arrays, so it
        /// sits both here and four times in GetModelCategories.
        /// </summary>
        public static int[] GetModelCategoriesSpecial()
        {
            return new[]
                {
                    BuiltInCategory.OST_Assemblies.GetHashCode(), BuiltInCategory.OST_Parts.GetHashCode(),
                    BuiltInCategory.OST_RvtLinks.GetHashCode()
                 };
        }

        /// <summary>
        /// Wraps GetModelCategoriesSpecial in a List&lt;int&gt;, giving the same three ids in the
        /// same order as a growable list.
        /// </summary>
        internal static List<int> GetSpecialCategories()
        {
            // A new list on each call, filled from a freshly built array, so adding to or removing
            // from it has no effect on later calls.
            var returnList = new List<int>();
            returnList.AddRange(GetModelCategoriesSpecial());

            return returnList;
        }

        /// <summary>
        /// Joins the five discipline annotation arrays into one list without removing repeats.
        /// OST_Dimensions, for example, ends up six times: twice from architecture and once each
        /// from structure, mechanical, electrical and piping. Contains works on the result as it
        /// is; code that needs distinct ids must reduce the list itself.
        /// </summary>
        internal static List<int> GetAnnotationCategories()
        {
            // Created fresh on every call, so callers may mutate the result freely.
            var returnList = new List<int>();
            // The order of these AddRange calls fixes the order of the combined list:
            // architecture, structure, mechanical, electrical, then piping. This is not the order
            // in which the methods are declared.
            returnList.AddRange(GetAnnotationCategoriesArchitecture());
            returnList.AddRange(GetAnnotationCategoriesStructure());
            returnList.AddRange(GetAnnotationCategoriesMechanical());
            returnList.AddRange(GetAnnotationCategoriesElectrical());
            // Piping comes after electrical here, the same as in GetModelCategories, so both
            // combined lists end with the piping block.
            returnList.AddRange(GetAnnotationCategoriesPiping());

            return returnList;
        }

        /// <summary>
        /// Private one-entry list holding only OST_AdaptivePoints. That id is already in the
        /// architecture, mechanical, piping and electrical annotation arrays, so it also appears
        /// four times in GetAnnotationCategories.
        /// </summary>
        private static List<int> GetAdaptiveCategories()
        {
            // Unlike the other leaf methods, this one returns a List<int> directly, so no AddRange
            // copy is needed to get a growable result.
            return new List<int>()
                        {
                            BuiltInCategory.OST_AdaptivePoints.GetHashCode()
                        };
        }

        /// <summary>
        /// Joins the five discipline model arrays into a 115-entry list: 44 architecture, 12
        /// structure, 19 mechanical, 25 electrical and 15 piping. Shared ids are kept; OST_Areas,
        /// for example, appears four times, coming from every discipline except structure. The
        /// analytical, documentation and special arrays are not included, although OST_Parts still
        /// arrives through the discipline arrays.
        /// </summary>
        internal static List<int> GetModelCategories()
        {
            // A new list per call, so a caller that appends or removes ids changes only its own
            // copy.
            var returnList = new List<int>();
            // Architecture goes first, then structure, mechanical, electrical and piping. The
            // index ranges given on each model method follow from this order and from the array
            // lengths, so inserting an entry in one array shifts every later block.
            returnList.AddRange(GetModelCategoriesArchitecture());
            returnList.AddRange(GetModelCategoriesStructure());
            returnList.AddRange(GetModelCategoriesMechanical());
            returnList.AddRange(GetModelCategoriesElectrical());
            returnList.AddRange(GetModelCategoriesPiping());

            return returnList;
        }
    }
}
