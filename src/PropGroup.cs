/// <summary>
/// Categories that group props. none is the default, and SwitcherooAdoptGroup treats it as no group
/// when matching homes.
/// </summary>
public enum PropGroup
{
    none,
    pumpkins,
    dirtBags,
    carrots,
    cabbages,
    leeks,
    apples,
    pots,
    glasses,
    hats,
    tinCans,
    cleaners,
    fruitNVeg,
    socks,
    slippers,
    quoits,
    pintGlasses,
    plates,
    pubTomatoes,
    knives,
    forks,
    brokenBits
}
