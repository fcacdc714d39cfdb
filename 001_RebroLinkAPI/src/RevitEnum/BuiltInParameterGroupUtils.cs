/*
 * Translates parameter-group names between two string forms: the PG_ text that ToString() gives
 * for a BuiltInParameterGroup value, and dotted GroupTypeId strings ending in a version suffix.
 * Two static dictionaries hold the mapping, one for each direction, and both start out null.
 * Initialize must run before GetGroupTypeId, because the lookup reads the forward dictionary
 * directly. Initialize rebuilds both tables from hard-coded literals. A lookup converts the group
 * to its name text, finds that text in the forward table, and returns an empty string when the
 * name has no entry.
 */
using System;
using System.Collections.Generic;
using RebroLinkForRevit.Documents;
using RebroLinkForRevit.Elements;
using RebroLinkForRevit.Geometries;
using DotCAD.Math;

namespace RebroLinkBimRvCore.RevitEnum
{
    /// <summary>
    /// Every member is static, so the two tables are process-wide shared state and an instance of
    /// the class carries nothing of its own.
    /// </summary>
    public class BuiltInParameterGroupUtils
    {

        #region [Revit(BuiltInParameterGroup) to Rebro(GroupTypeId)]

        /// <summary>
        /// Forward table, keyed by PG_ name text such as "PG_GEOMETRY" and yielding GroupTypeId
        /// text such as "autodesk.parameter.group:geometry-1.0.0". It stays null until
        /// Initialize_GroupTypeIdOfBuiltInParameterGroup assigns it, and GetGroupTypeId reads it
        /// directly, so a lookup made before Initialize throws a NullReferenceException instead of
        /// returning "".
        /// </summary>
        private static Dictionary<String, String> groupTypeIdOfBuiltInParameterGroup = null;

        /// <summary>
        /// Reverse table, keyed by GroupTypeId text and yielding the PG_ name.
        /// Initialize_BuiltInParameterGroupOfGroupTypeId fills it, and like the forward table it is
        /// null until Initialize runs. Keys use the default string comparer, which is ordinal and
        /// case-sensitive, so "autodesk.revit.group:Area-1.0.0" would not find the "area" entry.
        /// </summary>
        private static Dictionary<String, String> builtInParameterGroupOfGroupTypeId = null;


        /// <summary>
        /// Builds both lookup tables and must be called before any lookup. Each call assigns new
        /// dictionary objects to both fields, so calling it again produces the same contents and
        /// discards the previous tables rather than adding to them.
        /// </summary>
        public static void Initialize()
        {
            // Neither builder reads the other's table, so the order of these two calls does not
            // change the result. What matters is that both finish before lookups begin.
            Initialize_GroupTypeIdOfBuiltInParameterGroup();
            // Both fields are non-null only once this line has returned.
            Initialize_BuiltInParameterGroupOfGroupTypeId();
        }

        // パラメータグループの GroupTypeId（表にないときは空）
        public static string GetGroupTypeId(BuiltInParameterGroup parameterGroup)
        {
            // Receives the table value on a hit. On a miss TryGetValue sets it to null, the
            // default for string, which is why the miss path returns a literal instead of this
            // variable.
            string groupTypeId;
            // The key is the group's ToString() text, so a hit needs that text to equal a PG_ key
            // exactly under ordinal, case-sensitive comparison. For example, text "PG_AREA" finds
            // the entry that maps to "autodesk.revit.group:area-1.0.0". Text that names no entry
            // falls through to the empty-string return. If the forward table has not been built
            // yet, this call throws.
            if (groupTypeIdOfBuiltInParameterGroup.TryGetValue(parameterGroup.ToString(), out groupTypeId))
            {
                // The stored string is returned as it is, including its prefix and the "-1.0.0"
                // suffix. Nothing is trimmed or rebuilt from parts.
                return groupTypeId;
            }
            // An unmapped group gives "" rather than null. Callers can compare or concatenate the
            // result without a null check, but they must treat an empty string as "no mapping".
            return "";
        }

/// <summary>
/// Fills the forward table from literals. Entries use indexer assignment, not Add, so a repeated
/// key silently overwrites the earlier value instead of throwing, and the last assignment for that
/// key wins. The values sit under two prefixes, "autodesk.parameter.group:" and
/// "autodesk.revit.group:". The prefix is part of each value and must be copied exactly when adding
/// entries.
/// </summary>
private static void Initialize_GroupTypeIdOfBuiltInParameterGroup()
{

// A new dictionary is created instead of clearing an old one, so a second Initialize starts from
// empty and keeps no stale entries.
groupTypeIdOfBuiltInParameterGroup = new Dictionary<String, String>();

// An entry using the "autodesk.parameter.group:" form. The key is exactly the ToString() text that
// GetGroupTypeId will look up.
groupTypeIdOfBuiltInParameterGroup["PG_ELECTRICAL_ANALYSIS"] = "autodesk.parameter.group:electricalAnalysis-1.0.0";
// An entry using the "autodesk.revit.group:" form. Which prefix a group gets is fixed per entry
// here and cannot be computed from the PG_ key.
groupTypeIdOfBuiltInParameterGroup["PG_ALTERNATE_UNITS"] = "autodesk.revit.group:alternateUnits-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_PRIMARY_UNITS"] = "autodesk.revit.group:primaryUnits-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_WALL_CROSS_SECTION_DEFINITION"] = "autodesk.revit.group:wallCrossSectionDefinition-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ROUTE_ANALYSIS"] = "autodesk.revit.group:routeAnalysis-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_GEO_LOCATION"] = "autodesk.revit.group:geoLocation-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_STRUCTURAL_SECTION_GEOMETRY"] = "autodesk.revit.group:structuralSectionGeometry-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ENERGY_ANALYSIS_BLDG_CONS_MTL_THERMAL_PROPS"] = "autodesk.revit.group:energyAnalysisBldgConsMtlThermalProps-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ENERGY_ANALYSIS_ROOM_SPACE_DATA"] = "autodesk.revit.group:energyAnalysisRoomSpaceData-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ENERGY_ANALYSIS_BUILDING_DATA"] = "autodesk.revit.group:energyAnalysisBuildingData-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_COUPLER_ARRAY"] = "autodesk.parameter.group:couplerArray-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ENERGY_ANALYSIS_ADVANCED"] = "autodesk.revit.group:energyAnalysisAdvanced-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_RELEASES_MEMBER_FORCES"] = "autodesk.parameter.group:releasesMemberForces-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_SECONDARY_END"] = "autodesk.parameter.group:secondaryEnd-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_PRIMARY_END"] = "autodesk.parameter.group:primaryEnd-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_MOMENTS"] = "autodesk.parameter.group:moments-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_FORCES"] = "autodesk.parameter.group:forces-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_FABRICATION_PRODUCT_DATA"] = "autodesk.revit.group:fabricationProductData-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_REFERENCE"] = "autodesk.revit.group:reference-1.0.0";
// This value uses the revit.group prefix, while PG_GEOMETRY further down uses parameter.group.
// Names that look related do not share a prefix, so each value has to be taken as listed.
groupTypeIdOfBuiltInParameterGroup["PG_GEOMETRY_POSITIONING"] = "autodesk.revit.group:geometryPositioning-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_DIVISION_GEOMETRY"] = "autodesk.parameter.group:divisionGeometry-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_SEGMENTS_FITTINGS"] = "autodesk.parameter.group:segmentsFittings-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CONTINUOUSRAIL_END_TOP_EXTENSION"] = "autodesk.revit.group:continuousrailEndTopExtension-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CONTINUOUSRAIL_BEGIN_BOTTOM_EXTENSION"] = "autodesk.revit.group:continuousrailBeginBottomExtension-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_STAIRS_WINDERS"] = "autodesk.revit.group:stairsWinders-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_STAIRS_SUPPORTS"] = "autodesk.revit.group:stairsSupports-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_STAIRS_OPEN_END_CONNECTION"] = "autodesk.revit.group:stairsOpenEndConnection-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_RAILING_SYSTEM_SECONDARY_FAMILY_HANDRAILS"] = "autodesk.revit.group:railingSystemSecondaryFamilyHandrails-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_TERMINATION"] = "autodesk.revit.group:termination-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_STAIRS_TREADS_RISERS"] = "autodesk.revit.group:stairsTreadsRisers-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_STAIRS_CALCULATOR_RULES"] = "autodesk.revit.group:stairsCalculatorRules-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_SPLIT_PROFILE_DIMENSIONS"] = "autodesk.revit.group:splitProfileDimensions-1.0.0";
// Round trip example: GetGroupTypeId on "PG_LENGTH" returns "autodesk.revit.group:length-1.0.0",
// and the reverse table maps that string back to "PG_LENGTH".
groupTypeIdOfBuiltInParameterGroup["PG_LENGTH"] = "autodesk.revit.group:length-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_NODES"] = "autodesk.revit.group:nodes-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ANALYTICAL_PROPERTIES"] = "autodesk.revit.group:analyticalProperties-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ANALYTICAL_ALIGNMENT"] = "autodesk.parameter.group:analyticalAlignment-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_SYSTEMTYPE_RISEDROP"] = "autodesk.revit.group:systemtypeRisedrop-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_LINING"] = "autodesk.revit.group:lining-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_INSULATION"] = "autodesk.revit.group:insulation-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_OVERALL_LEGEND"] = "autodesk.parameter.group:overallLegend-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_VISIBILITY"] = "autodesk.parameter.group:visibility-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_SUPPORT"] = "autodesk.revit.group:support-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_RAILING_SYSTEM_SEGMENT_V_GRID"] = "autodesk.revit.group:railingSystemSegmentVGrid-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_RAILING_SYSTEM_SEGMENT_U_GRID"] = "autodesk.revit.group:railingSystemSegmentUGrid-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_RAILING_SYSTEM_SEGMENT_POSTS"] = "autodesk.revit.group:railingSystemSegmentPosts-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_RAILING_SYSTEM_SEGMENT_PATTERN_REMAINDER"] = "autodesk.revit.group:railingSystemSegmentPatternRemainder-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_RAILING_SYSTEM_SEGMENT_PATTERN_REPEAT"] = "autodesk.revit.group:railingSystemSegmentPatternRepeat-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_RAILING_SYSTEM_FAMILY_SEGMENT_PATTERN"] = "autodesk.revit.group:railingSystemFamilySegmentPattern-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_RAILING_SYSTEM_FAMILY_HANDRAILS"] = "autodesk.revit.group:railingSystemFamilyHandrails-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_RAILING_SYSTEM_FAMILY_TOP_RAIL"] = "autodesk.revit.group:railingSystemFamilyTopRail-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CONCEPTUAL_ENERGY_DATA_BUILDING_SERVICES"] = "autodesk.revit.group:conceptualEnergyDataBuildingServices-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_DATA"] = "autodesk.parameter.group:data-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ELECTRICAL_CIRCUITING"] = "autodesk.parameter.group:electricalCircuiting-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_GENERAL"] = "autodesk.parameter.group:general-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_FLEXIBLE"] = "autodesk.revit.group:flexible-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ENERGY_ANALYSIS_CONCEPTUAL_MODEL"] = "autodesk.revit.group:energyAnalysisConceptualModel-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ENERGY_ANALYSIS_DETAILED_MODEL"] = "autodesk.revit.group:energyAnalysisDetailedModel-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ENERGY_ANALYSIS_DETAILED_AND_CONCEPTUAL_MODELS"] = "autodesk.revit.group:energyAnalysisDetailedAndConceptualModels-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_FITTING"] = "autodesk.revit.group:fitting-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CONCEPTUAL_ENERGY_DATA"] = "autodesk.revit.group:conceptualEnergyData-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_AREA"] = "autodesk.revit.group:area-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ADSK_MODEL_PROPERTIES"] = "autodesk.parameter.group:adskModelProperties-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CURTAIN_GRID_V"] = "autodesk.revit.group:curtainGridV-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CURTAIN_GRID_U"] = "autodesk.revit.group:curtainGridU-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_DISPLAY"] = "autodesk.revit.group:display-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ANALYSIS_RESULTS"] = "autodesk.parameter.group:analysisResults-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_SLAB_SHAPE_EDIT"] = "autodesk.parameter.group:slabShapeEdit-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_LIGHT_PHOTOMETRICS"] = "autodesk.parameter.group:lightPhotometrics-1.0.0";
// PG_PATTERN_APPLICATION and PG_PATTERN are separate keys. Lookup is an exact whole-string match,
// so a name that starts with another key's text never picks up that key's value.
groupTypeIdOfBuiltInParameterGroup["PG_PATTERN_APPLICATION"] = "autodesk.revit.group:patternApplication-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_GREEN_BUILDING"] = "autodesk.parameter.group:greenBuilding-1.0.0";
// The value spelling here does not follow from camel-casing the PG_ name, so IDs cannot be
// generated from names. Each value must be stored verbatim and kept character-for-character equal
// to its key in the reverse table.
groupTypeIdOfBuiltInParameterGroup["PG_PROFILE_2"] = "autodesk.revit.group:profilen2-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_PROFILE_1"] = "autodesk.revit.group:profilen1-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_PROFILE"] = "autodesk.revit.group:profile-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_TRUSS_FAMILY_BOTTOM_CHORD"] = "autodesk.revit.group:trussFamilyBottomChord-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_TRUSS_FAMILY_TOP_CHORD"] = "autodesk.revit.group:trussFamilyTopChord-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_TRUSS_FAMILY_DIAG_WEB"] = "autodesk.revit.group:trussFamilyDiagWeb-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_TRUSS_FAMILY_VERT_WEB"] = "autodesk.revit.group:trussFamilyVertWeb-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_TITLE"] = "autodesk.parameter.group:title-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_FIRE_PROTECTION"] = "autodesk.parameter.group:fireProtection-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ROTATION_ABOUT"] = "autodesk.revit.group:rotationAbout-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_TRANSLATION_IN"] = "autodesk.revit.group:translationIn-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ANALYTICAL_MODEL"] = "autodesk.parameter.group:analyticalModel-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_REBAR_ARRAY"] = "autodesk.parameter.group:rebarArray-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_REBAR_SYSTEM_LAYERS"] = "autodesk.parameter.group:rebarSystemLayers-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CURTAIN_GRID"] = "autodesk.revit.group:curtainGrid-1.0.0";
// This entry uses the same numbered spelling pattern as the profile entries. The reverse table's
// key "autodesk.revit.group:curtainMullionn2-1.0.0" must stay identical to this value, or a round
// trip through both tables misses.
groupTypeIdOfBuiltInParameterGroup["PG_CURTAIN_MULLION_2"] = "autodesk.revit.group:curtainMullionn2-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CURTAIN_MULLION_HORIZ"] = "autodesk.revit.group:curtainMullionHoriz-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CURTAIN_MULLION_1"] = "autodesk.revit.group:curtainMullionn1-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CURTAIN_MULLION_VERT"] = "autodesk.revit.group:curtainMullionVert-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CURTAIN_GRID_2"] = "autodesk.revit.group:curtainGridn2-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CURTAIN_GRID_HORIZ"] = "autodesk.revit.group:curtainGridHoriz-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CURTAIN_GRID_1"] = "autodesk.revit.group:curtainGridn1-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CURTAIN_GRID_VERT"] = "autodesk.revit.group:curtainGridVert-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_IFC"] = "autodesk.parameter.group:ifc-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ELECTRICAL"] = "autodesk.parameter.group:electrical-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ENERGY_ANALYSIS"] = "autodesk.parameter.group:energyAnalysis-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_STRUCTURAL_ANALYSIS"] = "autodesk.parameter.group:structuralAnalysis-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_MECHANICAL_AIRFLOW"] = "autodesk.parameter.group:mechanicalAirflow-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_MECHANICAL_LOADS"] = "autodesk.parameter.group:mechanicalLoads-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ELECTRICAL_LOADS"] = "autodesk.parameter.group:electricalLoads-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ELECTRICAL_LIGHTING"] = "autodesk.parameter.group:electricalLighting-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_TEXT"] = "autodesk.parameter.group:text-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_VIEW_CAMERA"] = "autodesk.revit.group:viewCamera-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_VIEW_EXTENTS"] = "autodesk.revit.group:viewExtents-1.0.0";
// PG_PATTERN keeps its own value, distinct from PG_PATTERN_APPLICATION's, even though one name
// contains the other.
groupTypeIdOfBuiltInParameterGroup["PG_PATTERN"] = "autodesk.revit.group:pattern-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CONSTRAINTS"] = "autodesk.parameter.group:constraints-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_PHASING"] = "autodesk.parameter.group:phasing-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_MECHANICAL"] = "autodesk.parameter.group:mechanical-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_STRUCTURAL"] = "autodesk.parameter.group:structural-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_PLUMBING"] = "autodesk.parameter.group:plumbing-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_ELECTRICAL_ENGINEERING"] = "autodesk.parameter.group:electricalEngineering-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_STAIR_STRINGERS"] = "autodesk.revit.group:stairStringers-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_STAIR_RISERS"] = "autodesk.revit.group:stairRisers-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_STAIR_TREADS"] = "autodesk.revit.group:stairTreads-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_UNDERLAY"] = "autodesk.revit.group:underlay-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_MATERIALS"] = "autodesk.parameter.group:materials-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_GRAPHICS"] = "autodesk.parameter.group:graphics-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_CONSTRUCTION"] = "autodesk.parameter.group:construction-1.0.0";
// Uses the parameter.group prefix, unlike PG_GEOMETRY_POSITIONING's revit.group value. A caller
// comparing GroupTypeIds must compare the whole string, prefix included.
groupTypeIdOfBuiltInParameterGroup["PG_GEOMETRY"] = "autodesk.parameter.group:geometry-1.0.0";
groupTypeIdOfBuiltInParameterGroup["PG_IDENTITY_DATA"] = "autodesk.parameter.group:identityData-1.0.0";
}

/// <summary>
/// Fills the reverse table, keyed by GroupTypeId and yielding the PG_ name. The entries are listed
/// in a different order from the forward builder, but order has no effect on dictionary lookup.
/// When an entry is added to either builder, its mirror belongs in the other so the two directions
/// stay consistent. Indexer assignment again means a repeated key overwrites rather than throws.
/// </summary>
private static void Initialize_BuiltInParameterGroupOfGroupTypeId()
{

// The reverse table is recreated in the same Initialize call as the forward table, so after
// Initialize both hold entries from the same build.
builtInParameterGroupOfGroupTypeId = new Dictionary<String, String>();

// Round trip example: GetGroupTypeId for "PG_WALL_CROSS_SECTION_DEFINITION" yields this key, and
// looking the key up here returns that same name.
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:wallCrossSectionDefinition-1.0.0"] = "PG_WALL_CROSS_SECTION_DEFINITION";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:trussFamilyTopChord-1.0.0"] = "PG_TRUSS_FAMILY_TOP_CHORD";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:greenBuilding-1.0.0"] = "PG_GREEN_BUILDING";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:railingSystemFamilyTopRail-1.0.0"] = "PG_RAILING_SYSTEM_FAMILY_TOP_RAIL";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:trussFamilyVertWeb-1.0.0"] = "PG_TRUSS_FAMILY_VERT_WEB";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:construction-1.0.0"] = "PG_CONSTRUCTION";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:curtainMullionHoriz-1.0.0"] = "PG_CURTAIN_MULLION_HORIZ";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:trussFamilyBottomChord-1.0.0"] = "PG_TRUSS_FAMILY_BOTTOM_CHORD";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:trussFamilyDiagWeb-1.0.0"] = "PG_TRUSS_FAMILY_DIAG_WEB";
// Mirror of the forward PG_GEOMETRY entry. The key keeps the parameter.group prefix, so a lookup
// that uses "autodesk.revit.group:geometry-1.0.0" misses.
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:geometry-1.0.0"] = "PG_GEOMETRY";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:railingSystemSegmentPatternRemainder-1.0.0"] = "PG_RAILING_SYSTEM_SEGMENT_PATTERN_REMAINDER";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:stairsCalculatorRules-1.0.0"] = "PG_STAIRS_CALCULATOR_RULES";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:geometryPositioning-1.0.0"] = "PG_GEOMETRY_POSITIONING";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:mechanicalLoads-1.0.0"] = "PG_MECHANICAL_LOADS";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:plumbing-1.0.0"] = "PG_PLUMBING";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:curtainMullionVert-1.0.0"] = "PG_CURTAIN_MULLION_VERT";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:forces-1.0.0"] = "PG_FORCES";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:constraints-1.0.0"] = "PG_CONSTRAINTS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:stairsOpenEndConnection-1.0.0"] = "PG_STAIRS_OPEN_END_CONNECTION";
// Mirror of the forward PG_CURTAIN_GRID_2 entry. The key must match the forward value character
// for character, including its numbered spelling, for the mapping to be reversible.
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:curtainGridn2-1.0.0"] = "PG_CURTAIN_GRID_2";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:stairsSupports-1.0.0"] = "PG_STAIRS_SUPPORTS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:curtainMullionn2-1.0.0"] = "PG_CURTAIN_MULLION_2";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:slabShapeEdit-1.0.0"] = "PG_SLAB_SHAPE_EDIT";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:patternApplication-1.0.0"] = "PG_PATTERN_APPLICATION";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:rebarArray-1.0.0"] = "PG_REBAR_ARRAY";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:curtainGrid-1.0.0"] = "PG_CURTAIN_GRID";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:couplerArray-1.0.0"] = "PG_COUPLER_ARRAY";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:fabricationProductData-1.0.0"] = "PG_FABRICATION_PRODUCT_DATA";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:curtainGridU-1.0.0"] = "PG_CURTAIN_GRID_U";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:reference-1.0.0"] = "PG_REFERENCE";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:structural-1.0.0"] = "PG_STRUCTURAL";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:pattern-1.0.0"] = "PG_PATTERN";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:electricalCircuiting-1.0.0"] = "PG_ELECTRICAL_CIRCUITING";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:text-1.0.0"] = "PG_TEXT";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:graphics-1.0.0"] = "PG_GRAPHICS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:underlay-1.0.0"] = "PG_UNDERLAY";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:termination-1.0.0"] = "PG_TERMINATION";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:electricalLighting-1.0.0"] = "PG_ELECTRICAL_LIGHTING";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:materials-1.0.0"] = "PG_MATERIALS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:curtainGridV-1.0.0"] = "PG_CURTAIN_GRID_V";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:stairTreads-1.0.0"] = "PG_STAIR_TREADS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:railingSystemSecondaryFamilyHandrails-1.0.0"] = "PG_RAILING_SYSTEM_SECONDARY_FAMILY_HANDRAILS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:stairRisers-1.0.0"] = "PG_STAIR_RISERS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:stairStringers-1.0.0"] = "PG_STAIR_STRINGERS";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:adskModelProperties-1.0.0"] = "PG_ADSK_MODEL_PROPERTIES";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:rebarSystemLayers-1.0.0"] = "PG_REBAR_SYSTEM_LAYERS";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:divisionGeometry-1.0.0"] = "PG_DIVISION_GEOMETRY";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:curtainGridVert-1.0.0"] = "PG_CURTAIN_GRID_VERT";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:curtainGridn1-1.0.0"] = "PG_CURTAIN_GRID_1";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:secondaryEnd-1.0.0"] = "PG_SECONDARY_END";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:curtainGridHoriz-1.0.0"] = "PG_CURTAIN_GRID_HORIZ";
// Display sits under the revit.group prefix while graphics, a few lines up, sits under
// parameter.group. Keys here are matched only as whole strings, so each entry's prefix has to be
// copied from its forward value.
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:display-1.0.0"] = "PG_DISPLAY";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:curtainMullionn1-1.0.0"] = "PG_CURTAIN_MULLION_1";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:nodes-1.0.0"] = "PG_NODES";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:railingSystemFamilyHandrails-1.0.0"] = "PG_RAILING_SYSTEM_FAMILY_HANDRAILS";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:electrical-1.0.0"] = "PG_ELECTRICAL";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:continuousrailBeginBottomExtension-1.0.0"] = "PG_CONTINUOUSRAIL_BEGIN_BOTTOM_EXTENSION";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:splitProfileDimensions-1.0.0"] = "PG_SPLIT_PROFILE_DIMENSIONS";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:electricalEngineering-1.0.0"] = "PG_ELECTRICAL_ENGINEERING";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:primaryEnd-1.0.0"] = "PG_PRIMARY_END";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:electricalLoads-1.0.0"] = "PG_ELECTRICAL_LOADS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:rotationAbout-1.0.0"] = "PG_ROTATION_ABOUT";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:segmentsFittings-1.0.0"] = "PG_SEGMENTS_FITTINGS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:stairsTreadsRisers-1.0.0"] = "PG_STAIRS_TREADS_RISERS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:energyAnalysisDetailedAndConceptualModels-1.0.0"] = "PG_ENERGY_ANALYSIS_DETAILED_AND_CONCEPTUAL_MODELS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:fitting-1.0.0"] = "PG_FITTING";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:mechanicalAirflow-1.0.0"] = "PG_MECHANICAL_AIRFLOW";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:energyAnalysisBuildingData-1.0.0"] = "PG_ENERGY_ANALYSIS_BUILDING_DATA";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:stairsWinders-1.0.0"] = "PG_STAIRS_WINDERS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:continuousrailEndTopExtension-1.0.0"] = "PG_CONTINUOUSRAIL_END_TOP_EXTENSION";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:mechanical-1.0.0"] = "PG_MECHANICAL";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:support-1.0.0"] = "PG_SUPPORT";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:viewExtents-1.0.0"] = "PG_VIEW_EXTENTS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:viewCamera-1.0.0"] = "PG_VIEW_CAMERA";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:energyAnalysisDetailedModel-1.0.0"] = "PG_ENERGY_ANALYSIS_DETAILED_MODEL";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:energyAnalysisConceptualModel-1.0.0"] = "PG_ENERGY_ANALYSIS_CONCEPTUAL_MODEL";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:energyAnalysisAdvanced-1.0.0"] = "PG_ENERGY_ANALYSIS_ADVANCED";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:energyAnalysisRoomSpaceData-1.0.0"] = "PG_ENERGY_ANALYSIS_ROOM_SPACE_DATA";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:energyAnalysisBldgConsMtlThermalProps-1.0.0"] = "PG_ENERGY_ANALYSIS_BLDG_CONS_MTL_THERMAL_PROPS";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:analyticalModel-1.0.0"] = "PG_ANALYTICAL_MODEL";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:analyticalProperties-1.0.0"] = "PG_ANALYTICAL_PROPERTIES";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:analyticalAlignment-1.0.0"] = "PG_ANALYTICAL_ALIGNMENT";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:ifc-1.0.0"] = "PG_IFC";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:releasesMemberForces-1.0.0"] = "PG_RELEASES_MEMBER_FORCES";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:structuralAnalysis-1.0.0"] = "PG_STRUCTURAL_ANALYSIS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:structuralSectionGeometry-1.0.0"] = "PG_STRUCTURAL_SECTION_GEOMETRY";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:moments-1.0.0"] = "PG_MOMENTS";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:identityData-1.0.0"] = "PG_IDENTITY_DATA";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:phasing-1.0.0"] = "PG_PHASING";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:energyAnalysis-1.0.0"] = "PG_ENERGY_ANALYSIS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:translationIn-1.0.0"] = "PG_TRANSLATION_IN";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:fireProtection-1.0.0"] = "PG_FIRE_PROTECTION";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:title-1.0.0"] = "PG_TITLE";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:profile-1.0.0"] = "PG_PROFILE";
// Mirror of the forward PG_PROFILE_1 entry, using the same stored spelling. PG_PROFILE,
// PG_PROFILE_1 and PG_PROFILE_2 each have their own exact key.
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:profilen1-1.0.0"] = "PG_PROFILE_1";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:profilen2-1.0.0"] = "PG_PROFILE_2";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:lightPhotometrics-1.0.0"] = "PG_LIGHT_PHOTOMETRICS";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:analysisResults-1.0.0"] = "PG_ANALYSIS_RESULTS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:area-1.0.0"] = "PG_AREA";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:length-1.0.0"] = "PG_LENGTH";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:conceptualEnergyData-1.0.0"] = "PG_CONCEPTUAL_ENERGY_DATA";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:flexible-1.0.0"] = "PG_FLEXIBLE";
// The parameter.group prefix appears on the broad groups such as general, data and identity data.
// Each key here pairs with one forward value, so changing a prefix means editing both builders.
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:general-1.0.0"] = "PG_GENERAL";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:data-1.0.0"] = "PG_DATA";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:visibility-1.0.0"] = "PG_VISIBILITY";
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:overallLegend-1.0.0"] = "PG_OVERALL_LEGEND";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:conceptualEnergyDataBuildingServices-1.0.0"] = "PG_CONCEPTUAL_ENERGY_DATA_BUILDING_SERVICES";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:railingSystemFamilySegmentPattern-1.0.0"] = "PG_RAILING_SYSTEM_FAMILY_SEGMENT_PATTERN";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:railingSystemSegmentPatternRepeat-1.0.0"] = "PG_RAILING_SYSTEM_SEGMENT_PATTERN_REPEAT";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:lining-1.0.0"] = "PG_LINING";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:railingSystemSegmentPosts-1.0.0"] = "PG_RAILING_SYSTEM_SEGMENT_POSTS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:railingSystemSegmentUGrid-1.0.0"] = "PG_RAILING_SYSTEM_SEGMENT_U_GRID";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:railingSystemSegmentVGrid-1.0.0"] = "PG_RAILING_SYSTEM_SEGMENT_V_GRID";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:insulation-1.0.0"] = "PG_INSULATION";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:systemtypeRisedrop-1.0.0"] = "PG_SYSTEMTYPE_RISEDROP";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:geoLocation-1.0.0"] = "PG_GEO_LOCATION";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:routeAnalysis-1.0.0"] = "PG_ROUTE_ANALYSIS";
// The two units entries use the revit.group prefix, while the electrical analysis entry after them
// uses parameter.group. A wrong prefix in a lookup key gives a miss rather than a near match.
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:primaryUnits-1.0.0"] = "PG_PRIMARY_UNITS";
builtInParameterGroupOfGroupTypeId["autodesk.revit.group:alternateUnits-1.0.0"] = "PG_ALTERNATE_UNITS";
// The last reverse entry, whose forward counterpart is the first one the forward builder writes.
// Because dictionaries ignore insertion order, the two builders' orders may differ freely, but
// their pairs must match.
builtInParameterGroupOfGroupTypeId["autodesk.parameter.group:electricalAnalysis-1.0.0"] = "PG_ELECTRICAL_ANALYSIS";
}

    #endregion


    }
}
