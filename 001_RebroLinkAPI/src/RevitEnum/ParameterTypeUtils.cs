/*
 * Builds and serves two in-memory lookup tables that translate between parameter type names and
 * spec type identifier strings. Initialize must run first because it fills both static
 * dictionaries, and GetSpecTypeId reads the forward one. Until then the field is null and a lookup
 * throws a NullReferenceException. The forward table turns the ToString() text of a ParameterType
 * into an identifier. The reverse table turns an identifier into a name, "Custom" or a digit
 * string. Neither builder reads the other's table, and each call to a builder replaces its table
 * with a new one.
 */
namespace RebroLinkBimRvCore.RevitEnum
{
    /// <summary>
    /// Holds only static state, so every caller in the process shares the same two tables. Each
    /// table is a plain Dictionary, keyed with the default ordinal, case-sensitive string comparer.
    /// Keys must therefore match the stored spelling exactly; "url" would not find the "URL" entry.
    /// </summary>
    public class ParameterTypeUtils
    {
        #region 初始化

        /// <summary>
        /// 初始化
        /// （为了提高Revit端的运行效率，所以必须提前初始化）
        /// </summary>
        public static void Initialize()
        {            
            // The forward table is filled before the reverse one, but their order does not matter
            // because neither builder reads the other's dictionary. Calling Initialize again
            // builds fresh dictionaries and drops the old ones. Any reference taken to the old
            // objects keeps the old contents.
            Initialize_SpecTypeIdOfParameterType();
            Initialize_ParameterTypeOfSpecTypeId();
        }

        /// <summary>
        /// 参数类型的SpecTypeId（表中没有时为空）
        /// </summary>
        public static string GetSpecTypeId(ParameterType parameterType)
        {
            // Receives the identifier through TryGetValue's out argument. It stays null when the
            // key is missing, which is why the method returns its own fallback below instead of
            // this variable.
            string specTypeId;
            // The key is whatever parameterType.ToString() yields, so it must spell a key stored
            // in Initialize_SpecTypeIdOfParameterType exactly. For example, a value whose text is
            // "Length" finds "autodesk.spec.aec:length-2.0.0". If Initialize has not run,
            // specTypeIdOfParameterType is still null and this call throws.
            if (specTypeIdOfParameterType.TryGetValue(parameterType.ToString(), out specTypeId))
            {
                // May itself be an empty string. The "Invalid" key is stored with "" as its value,
                // so it succeeds here and still returns "".
                return specTypeId;
            }
            // Any key missing from the table ends here with "". A caller therefore gets the same
            // result for "Invalid" and for a name the table does not list, and cannot tell the two
            // cases apart from the return value.
            return "";
        }

        // 特殊转换0
        private static System.Collections.Generic.Dictionary<string, string> specTypeIdOfParameterType;
        #region 生成特殊映射关系
        /// <summary>
        /// Fills the forward table with one indexer assignment per name. An assignment to an
        /// existing key overwrites the earlier value instead of throwing, as Add would. A repeated
        /// key would therefore keep only its last identifier, and no error would be raised.
        /// </summary>
        private static void Initialize_SpecTypeIdOfParameterType()
        {
            // A new instance replaces whatever the field held before, so repeated initialization
            // never merges old and new entries.
            specTypeIdOfParameterType = new System.Collections.Generic.Dictionary<string, string>();

            // Stored with an empty value, so GetSpecTypeId returns "" for this key just as it does
            // for names missing from the table.
            specTypeIdOfParameterType["Invalid"] = "";
            
            // Text, Integer and YesNo live under the bare "autodesk.spec:spec." prefix rather than
            // the "aec" groups. Code that groups identifiers by their prefix must treat them
            // separately.
            specTypeIdOfParameterType["Text"] = "autodesk.spec:spec.string-2.0.0";
            
            specTypeIdOfParameterType["Integer"] = "autodesk.spec:spec.int64-2.0.0";
            
            specTypeIdOfParameterType["Number"] = "autodesk.spec.aec:number-2.0.0";
            
            specTypeIdOfParameterType["Length"] = "autodesk.spec.aec:length-2.0.0";
            
            specTypeIdOfParameterType["Area"] = "autodesk.spec.aec:area-2.0.0";
            
            specTypeIdOfParameterType["Volume"] = "autodesk.spec.aec:volume-2.0.0";
            
            specTypeIdOfParameterType["Angle"] = "autodesk.spec.aec:angle-2.0.0";
            
            specTypeIdOfParameterType["URL"] = "autodesk.spec.string:url-2.0.0";
            
            specTypeIdOfParameterType["Material"] = "autodesk.spec.aec:material-1.0.0";
            
            // This identifier ends in version 1.0.0, unlike most entries, which end in 2.0.0. The
            // reverse table stores the same 1.0.0 string, so the two tables agree only while both
            // carry the same exact text.
            specTypeIdOfParameterType["YesNo"] = "autodesk.spec:spec.bool-1.0.0";
            
            specTypeIdOfParameterType["Force"] = "autodesk.spec.aec.structural:force-2.0.0";
            
            specTypeIdOfParameterType["LinearForce"] = "autodesk.spec.aec.structural:linearForce-2.0.0";
            
            specTypeIdOfParameterType["AreaForce"] = "autodesk.spec.aec.structural:areaForce-2.0.0";
            
            specTypeIdOfParameterType["Moment"] = "autodesk.spec.aec.structural:moment-2.0.0";
            
            specTypeIdOfParameterType["NumberOfPoles"] = "autodesk.spec.aec:numberOfPoles-2.0.0";
            
            // FixtureUnit shares Number's identifier. The reverse table maps
            // "autodesk.spec.aec:number-2.0.0" to "Number", so a round trip turns FixtureUnit into
            // Number. Trace: FixtureUnit gives the number identifier, and that identifier gives
            // "Number".
            specTypeIdOfParameterType["FixtureUnit"] = "autodesk.spec.aec:number-2.0.0";
            
            specTypeIdOfParameterType["LoadClassification"] = "autodesk.spec.aec.electrical:loadClassification-1.0.0";
            
            specTypeIdOfParameterType["Image"] = "autodesk.spec.reference:image-1.0.0";
            
            specTypeIdOfParameterType["MultilineText"] = "autodesk.spec.aec:multilineText-2.0.0";
            
            specTypeIdOfParameterType["HVACDensity"] = "autodesk.spec.aec.hvac:density-2.0.0";
            
            // The HVAC energy name points into the "energy" group, not the "hvac" one. The reverse
            // table maps this identifier back to "HVACEnergy". It is distinct from the structural
            // energy identifier used for "Energy".
            specTypeIdOfParameterType["HVACEnergy"] = "autodesk.spec.aec.energy:energy-2.0.0";
            
            specTypeIdOfParameterType["HVACFriction"] = "autodesk.spec.aec.hvac:friction-2.0.0";
            
            specTypeIdOfParameterType["HVACPower"] = "autodesk.spec.aec.hvac:power-2.0.0";
            
            specTypeIdOfParameterType["HVACPowerDensity"] = "autodesk.spec.aec.hvac:powerDensity-2.0.0";
            
            specTypeIdOfParameterType["HVACPressure"] = "autodesk.spec.aec.hvac:pressure-2.0.0";
            
            specTypeIdOfParameterType["HVACTemperature"] = "autodesk.spec.aec.hvac:temperature-2.0.0";
            
            specTypeIdOfParameterType["HVACVelocity"] = "autodesk.spec.aec.hvac:velocity-2.0.0";
            
            specTypeIdOfParameterType["HVACAirflow"] = "autodesk.spec.aec.hvac:airFlow-2.0.0";
            
            specTypeIdOfParameterType["HVACDuctSize"] = "autodesk.spec.aec.hvac:ductSize-2.0.0";
            
            specTypeIdOfParameterType["HVACCrossSection"] = "autodesk.spec.aec.hvac:crossSection-2.0.0";
            
            specTypeIdOfParameterType["HVACHeatGain"] = "autodesk.spec.aec.hvac:heatGain-2.0.0";
            
            specTypeIdOfParameterType["ElectricalCurrent"] = "autodesk.spec.aec.electrical:current-2.0.0";
            
            specTypeIdOfParameterType["ElectricalPotential"] = "autodesk.spec.aec.electrical:potential-2.0.0";
            
            specTypeIdOfParameterType["ElectricalFrequency"] = "autodesk.spec.aec.electrical:frequency-2.0.0";
            
            specTypeIdOfParameterType["ElectricalIlluminance"] = "autodesk.spec.aec.electrical:illuminance-2.0.0";
            
            specTypeIdOfParameterType["ElectricalLuminousFlux"] = "autodesk.spec.aec.electrical:luminousFlux-2.0.0";
            
            specTypeIdOfParameterType["ElectricalPower"] = "autodesk.spec.aec.electrical:power-2.0.0";
            
            specTypeIdOfParameterType["HVACRoughness"] = "autodesk.spec.aec.hvac:roughness-2.0.0";
            
            specTypeIdOfParameterType["ElectricalApparentPower"] = "autodesk.spec.aec.electrical:apparentPower-2.0.0";
            
            specTypeIdOfParameterType["ElectricalPowerDensity"] = "autodesk.spec.aec.electrical:powerDensity-2.0.0";
            
            specTypeIdOfParameterType["PipingDensity"] = "autodesk.spec.aec.piping:density-2.0.0";
            
            specTypeIdOfParameterType["PipingFlow"] = "autodesk.spec.aec.piping:flow-2.0.0";
            
            specTypeIdOfParameterType["PipingFriction"] = "autodesk.spec.aec.piping:friction-2.0.0";
            
            specTypeIdOfParameterType["PipingPressure"] = "autodesk.spec.aec.piping:pressure-2.0.0";
            
            specTypeIdOfParameterType["PipingTemperature"] = "autodesk.spec.aec.piping:temperature-2.0.0";
            
            specTypeIdOfParameterType["PipingVelocity"] = "autodesk.spec.aec.piping:velocity-2.0.0";
            
            specTypeIdOfParameterType["PipingViscosity"] = "autodesk.spec.aec.piping:viscosity-2.0.0";
            
            specTypeIdOfParameterType["PipeSize"] = "autodesk.spec.aec.piping:pipeSize-2.0.0";
            
            specTypeIdOfParameterType["PipingRoughness"] = "autodesk.spec.aec.piping:roughness-2.0.0";
            
            specTypeIdOfParameterType["Stress"] = "autodesk.spec.aec.structural:stress-2.0.0";
            
            specTypeIdOfParameterType["UnitWeight"] = "autodesk.spec.aec.structural:unitWeight-2.0.0";
            
            // The identifier tail, thermalExpansionCoefficient, is not derived from the key's
            // spelling. Entries like this one show that names cannot be turned into identifiers by
            // a string rule, which is why every pair is listed explicitly.
            specTypeIdOfParameterType["ThermalExpansion"] = "autodesk.spec.aec.structural:thermalExpansionCoefficient-2.0.0";
            
            specTypeIdOfParameterType["LinearMoment"] = "autodesk.spec.aec.structural:linearMoment-2.0.0";
            
            // The four force-per-length style names map to spring coefficient identifiers. The
            // reverse table maps pointSpringCoefficient back to ForcePerLength, so this pair
            // survives a round trip.
            specTypeIdOfParameterType["ForcePerLength"] = "autodesk.spec.aec.structural:pointSpringCoefficient-2.0.0";

            specTypeIdOfParameterType["ForceLengthPerAngle"] = "autodesk.spec.aec.structural:rotationalPointSpringCoefficient-2.0.0";

            specTypeIdOfParameterType["LinearForcePerLength"] = "autodesk.spec.aec.structural:lineSpringCoefficient-2.0.0";

            specTypeIdOfParameterType["LinearForceLengthPerAngle"] = "autodesk.spec.aec.structural:rotationalLineSpringCoefficient-2.0.0";

            specTypeIdOfParameterType["AreaForcePerLength"] = "autodesk.spec.aec.structural:areaSpringCoefficient-2.0.0";

            specTypeIdOfParameterType["PipingVolume"] = "autodesk.spec.aec.piping:volume-2.0.0";

            specTypeIdOfParameterType["HVACViscosity"] = "autodesk.spec.aec.hvac:viscosity-2.0.0";

            // Like the other thermal entries with an HVAC prefix, this name maps into the "energy"
            // group rather than the "hvac" group.
            specTypeIdOfParameterType["HVACCoefficientOfHeatTransfer"] = "autodesk.spec.aec.energy:heatTransferCoefficient-2.0.0";

            specTypeIdOfParameterType["HVACAirflowDensity"] = "autodesk.spec.aec.hvac:airFlowDensity-2.0.0";

            specTypeIdOfParameterType["Slope"] = "autodesk.spec.aec:slope-2.0.0";

            specTypeIdOfParameterType["HVACCoolingLoad"] = "autodesk.spec.aec.hvac:coolingLoad-2.0.0";

            specTypeIdOfParameterType["HVACCoolingLoadDividedByArea"] = "autodesk.spec.aec.hvac:coolingLoadDividedByArea-2.0.0";

            specTypeIdOfParameterType["HVACCoolingLoadDividedByVolume"] = "autodesk.spec.aec.hvac:coolingLoadDividedByVolume-2.0.0";

            specTypeIdOfParameterType["HVACHeatingLoad"] = "autodesk.spec.aec.hvac:heatingLoad-2.0.0";

            specTypeIdOfParameterType["HVACHeatingLoadDividedByArea"] = "autodesk.spec.aec.hvac:heatingLoadDividedByArea-2.0.0";

            specTypeIdOfParameterType["HVACHeatingLoadDividedByVolume"] = "autodesk.spec.aec.hvac:heatingLoadDividedByVolume-2.0.0";

            specTypeIdOfParameterType["HVACAirflowDividedByVolume"] = "autodesk.spec.aec.hvac:airFlowDividedByVolume-2.0.0";

            specTypeIdOfParameterType["HVACAirflowDividedByCoolingLoad"] = "autodesk.spec.aec.hvac:airFlowDividedByCoolingLoad-2.0.0";

            specTypeIdOfParameterType["HVACAreaDividedByCoolingLoad"] = "autodesk.spec.aec.hvac:areaDividedByCoolingLoad-2.0.0";

            // The name WireSize maps to a wireDiameter identifier. The reverse table returns
            // "WireSize" for that identifier, so the differing spelling round-trips.
            specTypeIdOfParameterType["WireSize"] = "autodesk.spec.aec.electrical:wireDiameter-2.0.0";

            specTypeIdOfParameterType["HVACSlope"] = "autodesk.spec.aec.hvac:slope-2.0.0";

            specTypeIdOfParameterType["PipingSlope"] = "autodesk.spec.aec.piping:slope-2.0.0";

            specTypeIdOfParameterType["Currency"] = "autodesk.spec.measurable:currency-2.0.0";

            specTypeIdOfParameterType["ElectricalEfficacy"] = "autodesk.spec.aec.electrical:efficacy-2.0.0";

            specTypeIdOfParameterType["ElectricalWattage"] = "autodesk.spec.aec.electrical:wattage-2.0.0";

            specTypeIdOfParameterType["ColorTemperature"] = "autodesk.spec.aec.electrical:colorTemperature-2.0.0";

            specTypeIdOfParameterType["ElectricalLuminousIntensity"] = "autodesk.spec.aec.electrical:luminousIntensity-2.0.0";

            specTypeIdOfParameterType["ElectricalLuminance"] = "autodesk.spec.aec.electrical:luminance-2.0.0";

            specTypeIdOfParameterType["HVACAreaDividedByHeatingLoad"] = "autodesk.spec.aec.hvac:areaDividedByHeatingLoad-2.0.0";

            specTypeIdOfParameterType["HVACFactor"] = "autodesk.spec.aec.hvac:factor-2.0.0";

            specTypeIdOfParameterType["ElectricalTemperature"] = "autodesk.spec.aec.electrical:temperature-2.0.0";

            specTypeIdOfParameterType["ElectricalCableTraySize"] = "autodesk.spec.aec.electrical:cableTraySize-2.0.0";

            specTypeIdOfParameterType["ElectricalConduitSize"] = "autodesk.spec.aec.electrical:conduitSize-2.0.0";

            specTypeIdOfParameterType["ReinforcementVolume"] = "autodesk.spec.aec.structural:reinforcementVolume-2.0.0";

            specTypeIdOfParameterType["ReinforcementLength"] = "autodesk.spec.aec.structural:reinforcementLength-2.0.0";

            specTypeIdOfParameterType["ElectricalDemandFactor"] = "autodesk.spec.aec.electrical:demandFactor-2.0.0";

            specTypeIdOfParameterType["HVACDuctInsulationThickness"] = "autodesk.spec.aec.hvac:ductInsulationThickness-2.0.0";

            specTypeIdOfParameterType["HVACDuctLiningThickness"] = "autodesk.spec.aec.hvac:ductLiningThickness-2.0.0";

            specTypeIdOfParameterType["PipeInsulationThickness"] = "autodesk.spec.aec.piping:pipeInsulationThickness-2.0.0";

            specTypeIdOfParameterType["HVACThermalResistance"] = "autodesk.spec.aec.energy:thermalResistance-2.0.0";

            specTypeIdOfParameterType["HVACThermalMass"] = "autodesk.spec.aec.energy:thermalMass-2.0.0";

            specTypeIdOfParameterType["Acceleration"] = "autodesk.spec.aec.structural:acceleration-2.0.0";

            specTypeIdOfParameterType["BarDiameter"] = "autodesk.spec.aec.structural:barDiameter-2.0.0";

            specTypeIdOfParameterType["CrackWidth"] = "autodesk.spec.aec.structural:crackWidth-2.0.0";

            specTypeIdOfParameterType["DisplacementDeflection"] = "autodesk.spec.aec.structural:displacement-2.0.0";

            specTypeIdOfParameterType["Energy"] = "autodesk.spec.aec.structural:energy-2.0.0";

            specTypeIdOfParameterType["StructuralFrequency"] = "autodesk.spec.aec.structural:frequency-2.0.0";

            specTypeIdOfParameterType["Mass"] = "autodesk.spec.aec.structural:mass-2.0.0";

            specTypeIdOfParameterType["MassPerUnitLength"] = "autodesk.spec.aec.structural:massPerUnitLength-2.0.0";

            specTypeIdOfParameterType["MomentOfInertia"] = "autodesk.spec.aec.structural:momentOfInertia-2.0.0";

            // The key SurfaceArea maps to a per-unit-length identifier, not to a plain area. The
            // reverse entry returns "SurfaceArea", so a lookup keyed on the identifier's wording
            // would not find this name.
            specTypeIdOfParameterType["SurfaceArea"] = "autodesk.spec.aec.structural:surfaceAreaPerUnitLength-2.0.0";

            specTypeIdOfParameterType["Period"] = "autodesk.spec.aec.structural:period-2.0.0";

            specTypeIdOfParameterType["Pulsation"] = "autodesk.spec.aec.structural:pulsation-2.0.0";

            specTypeIdOfParameterType["ReinforcementArea"] = "autodesk.spec.aec.structural:reinforcementArea-2.0.0";

            specTypeIdOfParameterType["ReinforcementAreaPerUnitLength"] = "autodesk.spec.aec.structural:reinforcementAreaPerUnitLength-2.0.0";

            specTypeIdOfParameterType["ReinforcementCover"] = "autodesk.spec.aec.structural:reinforcementCover-2.0.0";

            specTypeIdOfParameterType["ReinforcementSpacing"] = "autodesk.spec.aec.structural:reinforcementSpacing-2.0.0";

            specTypeIdOfParameterType["Rotation"] = "autodesk.spec.aec.structural:rotation-2.0.0";

            specTypeIdOfParameterType["SectionArea"] = "autodesk.spec.aec.structural:sectionArea-2.0.0";

            specTypeIdOfParameterType["SectionDimension"] = "autodesk.spec.aec.structural:sectionDimension-2.0.0";

            specTypeIdOfParameterType["SectionModulus"] = "autodesk.spec.aec.structural:sectionModulus-2.0.0";

            specTypeIdOfParameterType["SectionProperty"] = "autodesk.spec.aec.structural:sectionProperty-2.0.0";

            specTypeIdOfParameterType["StructuralVelocity"] = "autodesk.spec.aec.structural:velocity-2.0.0";

            specTypeIdOfParameterType["WarpingConstant"] = "autodesk.spec.aec.structural:warpingConstant-2.0.0";

            specTypeIdOfParameterType["Weight"] = "autodesk.spec.aec.structural:weight-2.0.0";

            specTypeIdOfParameterType["WeightPerUnitLength"] = "autodesk.spec.aec.structural:weightPerUnitLength-2.0.0";

            specTypeIdOfParameterType["HVACThermalConductivity"] = "autodesk.spec.aec.energy:thermalConductivity-2.0.0";

            specTypeIdOfParameterType["HVACSpecificHeat"] = "autodesk.spec.aec.energy:specificHeat-2.0.0";

            specTypeIdOfParameterType["HVACSpecificHeatOfVaporization"] = "autodesk.spec.aec.energy:specificHeatOfVaporization-2.0.0";

            specTypeIdOfParameterType["HVACPermeability"] = "autodesk.spec.aec.energy:permeability-2.0.0";

            specTypeIdOfParameterType["ElectricalResistivity"] = "autodesk.spec.aec.electrical:resistivity-2.0.0";

            // MassDensity sits in the general "aec" group even though most mass entries are
            // structural. The reverse table maps "autodesk.spec.aec:massDensity-2.0.0" back to
            // "MassDensity".
            specTypeIdOfParameterType["MassDensity"] = "autodesk.spec.aec:massDensity-2.0.0";

            specTypeIdOfParameterType["MassPerUnitArea"] = "autodesk.spec.aec.structural:massPerUnitArea-2.0.0";

            specTypeIdOfParameterType["PipeDimension"] = "autodesk.spec.aec.piping:pipeDimension-2.0.0";

            specTypeIdOfParameterType["PipeMass"] = "autodesk.spec.aec.piping:mass-2.0.0";

            specTypeIdOfParameterType["PipeMassPerUnitLength"] = "autodesk.spec.aec.piping:pipeMassPerUnitLength-2.0.0";

            specTypeIdOfParameterType["HVACTemperatureDifference"] = "autodesk.spec.aec.hvac:temperatureDifference-2.0.0";

            specTypeIdOfParameterType["PipingTemperatureDifference"] = "autodesk.spec.aec.piping:temperatureDifference-2.0.0";

            specTypeIdOfParameterType["ElectricalTemperatureDifference"] = "autodesk.spec.aec.electrical:temperatureDifference-2.0.0";

            // TimeInterval maps to the plain "time" identifier. The reverse table maps
            // "autodesk.spec.aec:time-2.0.0" back to "TimeInterval".
            specTypeIdOfParameterType["TimeInterval"] = "autodesk.spec.aec:time-2.0.0";

            specTypeIdOfParameterType["Speed"] = "autodesk.spec.aec:speed-2.0.0";

            // The last forward entry, and the only one in the "infrastructure" group. The reverse
            // table also lists a stationingInterval identifier in that group, which maps to
            // "Custom" rather than to a name from this table.
            specTypeIdOfParameterType["Stationing"] = "autodesk.spec.aec.infrastructure:stationing-2.0.0";

        }
        #endregion

        // 特殊转换1
        private static System.Collections.Generic.Dictionary<string, string> parameterTypeOfSpecTypeId;
        #region 生成反向映射关系
        /// <summary>
        /// Fills the reverse table with indexer assignments. As in the forward builder, a repeated
        /// key would silently keep only its last value.
        /// </summary>
        private static void Initialize_ParameterTypeOfSpecTypeId()
        {
            // Replaced on every call, so re-initialization cannot leave stale identifiers from an
            // earlier run.
            parameterTypeOfSpecTypeId = new System.Collections.Generic.Dictionary<string, string>();

            // The entries are ordered by group and then by name (electrical, energy, hvac,
            // infrastructure, piping, structural, general aec), followed by a short block of
            // version 1.0.0 and bare-prefix identifiers. Keeping this grouping makes a missing
            // pair easier to spot against the forward table.
            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:apparentPower-2.0.0"] = "ElectricalApparentPower";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:cableTraySize-2.0.0"] = "ElectricalCableTraySize";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:colorTemperature-2.0.0"] = "ColorTemperature";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:conduitSize-2.0.0"] = "ElectricalConduitSize";

            // "Custom" is the value for identifiers that have no named counterpart here. Many
            // identifiers share it, so it cannot be turned back into a single identifier, and the
            // forward table has no "Custom" key.
            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:costRateEnergy-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:costRatePower-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:current-2.0.0"] = "ElectricalCurrent";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:demandFactor-2.0.0"] = "ElectricalDemandFactor";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:efficacy-2.0.0"] = "ElectricalEfficacy";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:frequency-2.0.0"] = "ElectricalFrequency";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:illuminance-2.0.0"] = "ElectricalIlluminance";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:luminance-2.0.0"] = "ElectricalLuminance";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:luminousFlux-2.0.0"] = "ElectricalLuminousFlux";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:luminousIntensity-2.0.0"] = "ElectricalLuminousIntensity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:potential-2.0.0"] = "ElectricalPotential";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:power-2.0.0"] = "ElectricalPower";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:powerDensity-2.0.0"] = "ElectricalPowerDensity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:powerPerLength-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:resistivity-2.0.0"] = "ElectricalResistivity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:temperature-2.0.0"] = "ElectricalTemperature";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:temperatureDifference-2.0.0"] = "ElectricalTemperatureDifference";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:wattage-2.0.0"] = "ElectricalWattage";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:wireDiameter-2.0.0"] = "WireSize";

            // Maps into "HVACEnergy". The structural energy identifier below maps to "Energy"
            // instead, so the group prefix decides which name a caller gets.
            parameterTypeOfSpecTypeId["autodesk.spec.aec.energy:energy-2.0.0"] = "HVACEnergy";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.energy:heatCapacityPerArea-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.energy:heatTransferCoefficient-2.0.0"] = "HVACCoefficientOfHeatTransfer";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.energy:isothermalMoistureCapacity-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.energy:permeability-2.0.0"] = "HVACPermeability";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.energy:specificHeat-2.0.0"] = "HVACSpecificHeat";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.energy:specificHeatOfVaporization-2.0.0"] = "HVACSpecificHeatOfVaporization";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.energy:thermalConductivity-2.0.0"] = "HVACThermalConductivity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.energy:thermalGradientCoefficientForMoistureCapacity-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.energy:thermalMass-2.0.0"] = "HVACThermalMass";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.energy:thermalResistance-2.0.0"] = "HVACThermalResistance";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:airFlow-2.0.0"] = "HVACAirflow";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:airFlowDensity-2.0.0"] = "HVACAirflowDensity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:airFlowDividedByCoolingLoad-2.0.0"] = "HVACAirflowDividedByCoolingLoad";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:airFlowDividedByVolume-2.0.0"] = "HVACAirflowDividedByVolume";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:angularSpeed-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:areaDividedByCoolingLoad-2.0.0"] = "HVACAreaDividedByCoolingLoad";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:areaDividedByHeatingLoad-2.0.0"] = "HVACAreaDividedByHeatingLoad";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:coolingLoad-2.0.0"] = "HVACCoolingLoad";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:coolingLoadDividedByArea-2.0.0"] = "HVACCoolingLoadDividedByArea";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:coolingLoadDividedByVolume-2.0.0"] = "HVACCoolingLoadDividedByVolume";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:crossSection-2.0.0"] = "HVACCrossSection";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:density-2.0.0"] = "HVACDensity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:diffusivity-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:ductInsulationThickness-2.0.0"] = "HVACDuctInsulationThickness";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:ductLiningThickness-2.0.0"] = "HVACDuctLiningThickness";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:ductSize-2.0.0"] = "HVACDuctSize";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:factor-2.0.0"] = "HVACFactor";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:flowPerPower-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:friction-2.0.0"] = "HVACFriction";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:heatGain-2.0.0"] = "HVACHeatGain";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:heatingLoad-2.0.0"] = "HVACHeatingLoad";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:heatingLoadDividedByArea-2.0.0"] = "HVACHeatingLoadDividedByArea";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:heatingLoadDividedByVolume-2.0.0"] = "HVACHeatingLoadDividedByVolume";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:massPerTime-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:power-2.0.0"] = "HVACPower";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:powerDensity-2.0.0"] = "HVACPowerDensity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:powerPerFlow-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:pressure-2.0.0"] = "HVACPressure";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:roughness-2.0.0"] = "HVACRoughness";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:slope-2.0.0"] = "HVACSlope";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:temperature-2.0.0"] = "HVACTemperature";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:temperatureDifference-2.0.0"] = "HVACTemperatureDifference";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:velocity-2.0.0"] = "HVACVelocity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.hvac:viscosity-2.0.0"] = "HVACViscosity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.infrastructure:stationing-2.0.0"] = "Stationing";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.infrastructure:stationingInterval-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:density-2.0.0"] = "PipingDensity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:flow-2.0.0"] = "PipingFlow";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:friction-2.0.0"] = "PipingFriction";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:mass-2.0.0"] = "PipeMass";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:massPerTime-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:pipeDimension-2.0.0"] = "PipeDimension";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:pipeInsulationThickness-2.0.0"] = "PipeInsulationThickness";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:pipeMassPerUnitLength-2.0.0"] = "PipeMassPerUnitLength";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:pipeSize-2.0.0"] = "PipeSize";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:pressure-2.0.0"] = "PipingPressure";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:roughness-2.0.0"] = "PipingRoughness";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:slope-2.0.0"] = "PipingSlope";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:temperature-2.0.0"] = "PipingTemperature";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:temperatureDifference-2.0.0"] = "PipingTemperatureDifference";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:velocity-2.0.0"] = "PipingVelocity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:viscosity-2.0.0"] = "PipingViscosity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.piping:volume-2.0.0"] = "PipingVolume";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:acceleration-2.0.0"] = "Acceleration";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:areaForce-2.0.0"] = "AreaForce";

            // The value is a digit string, not a name. It is stored as given, and nothing in this
            // code converts it. Code that treats every value as a type name must allow for text
            // like this.
            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:areaForceScale-2.0.0"] = "132";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:areaSpringCoefficient-2.0.0"] = "AreaForcePerLength";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:barDiameter-2.0.0"] = "BarDiameter";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:crackWidth-2.0.0"] = "CrackWidth";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:displacement-2.0.0"] = "DisplacementDeflection";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:energy-2.0.0"] = "Energy";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:force-2.0.0"] = "Force";

            // Another digit-string value in the structural scale family. Like its neighbours, it
            // has no key in the forward table, so it does not round-trip.
            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:forceScale-2.0.0"] = "130";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:frequency-2.0.0"] = "StructuralFrequency";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:lineSpringCoefficient-2.0.0"] = "LinearForcePerLength";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:linearForce-2.0.0"] = "LinearForce";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:linearForceScale-2.0.0"] = "131";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:linearMoment-2.0.0"] = "LinearMoment";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:linearMomentScale-2.0.0"] = "149";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:mass-2.0.0"] = "Mass";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:massPerUnitArea-2.0.0"] = "MassPerUnitArea";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:massPerUnitLength-2.0.0"] = "MassPerUnitLength";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:moment-2.0.0"] = "Moment";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:momentOfInertia-2.0.0"] = "MomentOfInertia";

            // Digit-string value. Of the scale identifiers in the structural group, all four shown
            // besides linearMomentScale use digit strings, and linearMomentScale does as well.
            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:momentScale-2.0.0"] = "133";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:period-2.0.0"] = "Period";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:pointSpringCoefficient-2.0.0"] = "ForcePerLength";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:pulsation-2.0.0"] = "Pulsation";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:reinforcementArea-2.0.0"] = "ReinforcementArea";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:reinforcementAreaPerUnitLength-2.0.0"] = "ReinforcementAreaPerUnitLength";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:reinforcementCover-2.0.0"] = "ReinforcementCover";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:reinforcementLength-2.0.0"] = "ReinforcementLength";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:reinforcementSpacing-2.0.0"] = "ReinforcementSpacing";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:reinforcementVolume-2.0.0"] = "ReinforcementVolume";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:rotation-2.0.0"] = "Rotation";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:rotationalLineSpringCoefficient-2.0.0"] = "LinearForceLengthPerAngle";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:rotationalPointSpringCoefficient-2.0.0"] = "ForceLengthPerAngle";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:sectionArea-2.0.0"] = "SectionArea";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:sectionDimension-2.0.0"] = "SectionDimension";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:sectionModulus-2.0.0"] = "SectionModulus";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:sectionProperty-2.0.0"] = "SectionProperty";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:stress-2.0.0"] = "Stress";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:surfaceAreaPerUnitLength-2.0.0"] = "SurfaceArea";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:thermalExpansionCoefficient-2.0.0"] = "ThermalExpansion";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:unitWeight-2.0.0"] = "UnitWeight";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:velocity-2.0.0"] = "StructuralVelocity";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:warpingConstant-2.0.0"] = "WarpingConstant";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:weight-2.0.0"] = "Weight";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.structural:weightPerUnitLength-2.0.0"] = "WeightPerUnitLength";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:angle-2.0.0"] = "Angle";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:area-2.0.0"] = "Area";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:costPerArea-2.0.0"] = "Custom";

            // decimalSheetLength gets a digit string, while plain sheetLength a few entries below
            // maps to "Length". Two closely named identifiers therefore yield different kinds of
            // value.
            parameterTypeOfSpecTypeId["autodesk.spec.aec:decimalSheetLength-2.0.0"] = "176";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:distance-2.0.0"] = "Custom";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:length-2.0.0"] = "Length";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:massDensity-2.0.0"] = "MassDensity";

            // The target for both Number and FixtureUnit in the forward table. Only "Number" comes
            // back here.
            parameterTypeOfSpecTypeId["autodesk.spec.aec:number-2.0.0"] = "Number";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:rotationAngle-2.0.0"] = "Custom";

            // sheetLength maps to "Length", but "Length" maps forward to the plain length
            // identifier. Trace: sheetLength gives Length, and Length gives
            // "autodesk.spec.aec:length-2.0.0". The sheet variant is not recovered.
            parameterTypeOfSpecTypeId["autodesk.spec.aec:sheetLength-2.0.0"] = "Length";

            // siteAngle also collapses to "Angle", so it round-trips to
            // "autodesk.spec.aec:angle-2.0.0", not back to siteAngle.
            parameterTypeOfSpecTypeId["autodesk.spec.aec:siteAngle-2.0.0"] = "Angle";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:slope-2.0.0"] = "Slope";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:speed-2.0.0"] = "Speed";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:time-2.0.0"] = "TimeInterval";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:volume-2.0.0"] = "Volume";

            parameterTypeOfSpecTypeId["autodesk.spec.measurable:currency-2.0.0"] = "Currency";

            // From here the order leaves the grouped layout. These bare-prefix and version 1.0.0
            // identifiers must match the forward strings exactly, version suffix included, or
            // reverse lookups for them miss.
            parameterTypeOfSpecTypeId["autodesk.spec:spec.int64-2.0.0"] = "Integer";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:material-1.0.0"] = "Material";

            parameterTypeOfSpecTypeId["autodesk.spec.string:url-2.0.0"] = "URL";

            parameterTypeOfSpecTypeId["autodesk.spec.aec:numberOfPoles-2.0.0"] = "NumberOfPoles";

            parameterTypeOfSpecTypeId["autodesk.spec:spec.string-2.0.0"] = "Text";

            // Uses version 1.0.0, the same text as the forward YesNo entry. Trace: YesNo gives
            // "autodesk.spec:spec.bool-1.0.0", which gives "YesNo".
            parameterTypeOfSpecTypeId["autodesk.spec:spec.bool-1.0.0"] = "YesNo";

            parameterTypeOfSpecTypeId["autodesk.spec.aec.electrical:loadClassification-1.0.0"] = "LoadClassification";

            parameterTypeOfSpecTypeId["autodesk.spec.reference:image-1.0.0"] = "Image";

            // The last reverse entry. MultilineText, like Text, round-trips through the two tables
            // because both store the same identifier string.
            parameterTypeOfSpecTypeId["autodesk.spec.aec:multilineText-2.0.0"] = "MultilineText";

        }
        #endregion

        #endregion
    }
}
