/// <summary>
/// Names thirty-two sounds, grouped under the existing comments. No member sets a value, so each
/// one's number is its position from zero (EXPLOSION is 0, SPARK is 2). Inserting a member mid-list
/// shifts every later value.
/// </summary>
public enum Sounds {
    //General
    EXPLOSION,
    GAME_OVER,
    SPARK,
    LASER,
    WOOSH,
    VISTA,

    // Wilson
    ATMOSPHERIC_HIT_4,
    ATMOSPHERIC_HIT_5,
    ATMOSPHERIC_HIT_6,
    HIT_GENERDYN_12,
    HIT_GENERDYN_01,
    JUMP,
    JUMP_BREATHE,
    LAND,
    LAND_2,
    // Kronos
    VOX_05,
    VOX_1,
    VOX_20,

    // Dataswamp
    METAL_HIT,
    HIT_GENERDYN_03,
    HIT_SCI_FI,
    TECH_29,
    TECH_46,

    // UI
    COLLECT,
    COLLECT_2,
    ACTIVATE,
    ACTIVATE_2,
    TELEPORT,
    RISER_06,
    INTERSPACE_ONESHOT_13,
    INTERSPACE_ONESHOT_13_LOW,

    // Hariana
    CYBORG_DEATH
}
