/*
 * Supported layers, whose values from zero match the world's biome depth; Tutorial is set
 * separately.
 */
namespace Ralmevan.CustomizableOST;

internal enum Layer
{
    Tutorial = -1,
    GravelLands,
    DeeperGravelLands,
    DriedDesert,
    Wasteland,
    OvergrownDepths,
    FrozenChasm,
    FungalPools,
    CrystallineHollow,
    GeothermalVents,
    WhereWeMustReach,
    CrimsonAscent
}
