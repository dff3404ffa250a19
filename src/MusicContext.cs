/*
 * Music situations; values from zero index the manager's drone sources, while negative ones are
 * handled separately as environment songs, dying and dead clips, or one-shots.
 */
namespace Ralmevan.CustomizableOST;

internal enum MusicContext
{
    Pain = 0,
    LastStand = 1,
    OutOfBreath = 2,
    Exhausted = 3,
    Radiation = 4,
    CrawlerCombat = 5,
    Despair = 6,
    HostileEncounter = 7,
    Drowning = 8,
    TickCombat = 9,
    ThornbackPhaseOne = 10,
    SnowCombat = 11,
    HostileSurvivor = 12,
    Earthquake = 13,
    RadLine = 14,
    ThornbackPhaseTwo = 15,
    TraderMenu = 16,
    TutorialCombat = 17,
    ParanormalCombat = 18,
    LaserDroneCombat = 19,
    Environment = -1,
    Dying = -3,
    Dead = -4,
    ThornbackDefeat = -5,
    LevelUp = -6,
}
