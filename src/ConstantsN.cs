/// <summary>
/// Holds fixed numbers for the game: rarity weights, level and speed caps, stamina limits, shop
/// prices and amounts, and values for many named effects, most in sets numbered 1 to 3. Everything
/// is const except ShopCardsItemCost, which is a static readonly array.
/// </summary>
public static class ConstantsN
{
    /// <summary>
    /// Summoner weights fall as rarity rises and sum to 21, so, read as relative weights, common
    /// stands to premium as 10 to 1.
    /// </summary>
    public const int SUMMONER_COMMON_WEIGHT = 10;
    public const int SUMMONER_RARE_WEIGHT = 7;
    public const int SUMMONER_EPIC_WEIGHT = 3;
    public const int SUMMONER_PREMIUM_WEIGHT = 1;

    /// <summary>
    /// Minion weights are a separate, wider set (40, 20, 6, 2, summing to 68), so changing one set
    /// leaves the other as it is.
    /// </summary>
    public const int MINION_COMMON_WEIGHT = 40;
    public const int MINION_RARE_WEIGHT = 20;
    public const int MINION_EPIC_WEIGHT = 6;
    public const int MINION_PREMIUM_WEIGHT = 2;

    public const int MAX_LEVEL = 10;

    public const float MAX_MINION_ATK_SPEED = 0.25f;

    //Burst projectiles
    public const float BURST_PROJECTILE_DMG_MULT = 1.5f;

    //Energy
    public const int WORLD_MAX_STAMINA = 10;
    public const int WORLD_STAMINA_RECOVERY_INTERVAL = 300;

    public const int EVENT_MAX_STAMINA = 5;
    public const int EVENT_STAMINA_RECOVERY_INTERVAL = 17292;

    public const int MAX_QUEST_POINTS = 140;

    //Time URL
    public const string TIME_URL = "http://timeservice.example/GetTime.php";

    //Gem Costs
    public const int CHEST1_COST = 8;
    /// <summary>
    /// The chest costs 8, 20 and 40 reappear as the first three entries of ShopCardsItemCost.
    /// </summary>
    public const int CHEST2_COST = 20;
    public const int CHEST3_COST = 40;

    /// <summary>
    /// WORLDCHEST_COST equals entry 3 of ShopCardsItemCost, and entries 4 to 7 repeat the same 30.
    /// </summary>
    public const int WORLDCHEST_COST = 30;
    /// <summary>
    /// Eight entries, indexes 0 to 7. The numbers are written out rather than taken from the
    /// constants above, so a price change must be made in both places. readonly fixes only the
    /// array reference, and its entries can still be reassigned at run time.
    /// </summary>
    public static readonly int[] ShopCardsItemCost = { 8, 20, 40, 30, 30, 30, 30, 30 };

    /// <summary>
    /// Matched by number with the GOLD amounts: 6 buys 1000, 50 buys 10000 and 450 buys 150000.
    /// That is about 167, 200 and 333 gold per unit of cost.
    /// </summary>
    public const int GOLD1_COST = 6;
    public const int GOLD2_COST = 50;
    public const int GOLD3_COST = 450;

    //Gold seferinde verilecek altýn miktarý
    public const int GOLD1_AMOUNT = 1000;
    public const int GOLD2_AMOUNT = 10000;
    public const int GOLD3_AMOUNT = 150000;

    public const int DIAMOND1_AMOUNT = 10;
    public const int DIAMOND2_AMOUNT = 80;
    public const int DIAMOND3_AMOUNT = 500;

    //Soul Costs
    public const int SOUL1_COST = 1000;
    /// <summary>
    /// Matched by number with the SOUL amounts: 1000 for 10 is 100 per soul, 5000 for 100 is 50,
    /// and 10000 for 300 is about 33.
    /// </summary>
    public const int SOUL2_COST = 5000;
    public const int SOUL3_COST = 10000;

    public const int SOUL1_AMOUNT = 10;
    public const int SOUL2_AMOUNT = 100;
    public const int SOUL3_AMOUNT = 300;

    //Chain Lightning
    public const float CHAIN_LIGHTNING_1_DMG_MULT = 0.9f;
    /// <summary>
    /// The values with the same suffix form one set and must be changed together. For example,
    /// chain lightning set 2 pairs 0.925 damage with an 80 chance and a 7.5 drop.
    /// </summary>
    public const float CHAIN_LIGHTNING_2_DMG_MULT = 0.925f;
    public const float CHAIN_LIGHTNING_3_DMG_MULT = 0.95f;

    /// <summary>
    /// Chances here and in the other groups are whole numbers such as 70, not fractions such as
    /// 0.7.
    /// </summary>
    public const float CHAIN_LIGHTNING_1_TRIG_CHANCE = 70;
    public const float CHAIN_LIGHTNING_2_TRIG_CHANCE = 80;
    public const float CHAIN_LIGHTNING_3_TRIG_CHANCE = 90;

    public const float CHAIN_LIGHTNING_1_CHANCE_DROP_PER_BOUNCE = 10;
    public const float CHAIN_LIGHTNING_2_CHANCE_DROP_PER_BOUNCE = 7.5f;
    public const float CHAIN_LIGHTNING_3_CHANCE_DROP_PER_BOUNCE = 5;

    //Evasion
    public const int EVASION_1_CHANCE = 10;
    public const int EVASION_2_CHANCE = 20;
    public const int EVASION_3_CHANCE = 30;

    //Multishot
    public const int MULTISHOT_1_MAX_TARGET = 1;
    public const int MULTISHOT_2_MAX_TARGET = 2;
    public const int MULTISHOT_3_MAX_TARGET = 3;

    public const float MULTISHOT_1_DMG_MULT = 0.3f;
    public const float MULTISHOT_2_DMG_MULT = 0.35f;
    public const float MULTISHOT_3_DMG_MULT = 0.4f;

    //Minibombs
    public const float MINIBOMBS_1_DMG_MULT = 0.15f;
    public const float MINIBOMBS_2_DMG_MULT = 0.2f;
    public const float MINIBOMBS_3_DMG_MULT = 0.25f;

    //REGEN
    public const float HEAL_1_MULT = 0.03f;
    public const float HEAL_2_MULT = 0.05f;
    public const float HEAL_3_MULT = 0.07f;
    /// <summary>
    /// One heal interval serves all three HEAL sets; only the multiplier changes.
    /// </summary>
    public const float HEAL_INTERVAL = 5;

    //Shockwaves
    public const float SHOCKWAVES_1_DMG_MULT = 0.3f;
    public const float SHOCKWAVES_2_DMG_MULT = 0.4f;
    public const float SHOCKWAVES_3_DMG_MULT = 0.5f;

    //Block
    public const int BLOCK_1_INSTANCE = 3;
    /// <summary>
    /// Block and Battlecry both step by 3 per set: 3, 6, 9.
    /// </summary>
    public const int BLOCK_2_INSTANCE = 6;
    public const int BLOCK_3_INSTANCE = 9;

    //Troop
    public const float TROOP_SPAWN_CHANCE = 7;

    public const int TROOP_1_EXTRA_SPAWN = 1;
    public const int TROOP_2_EXTRA_SPAWN = 2;
    public const int TROOP_3_EXTRA_SPAWN = 3;

    //ROULETTE
    public const float ROULETTE_SUCCESS_MULT = 2;
    public const float ROULETTE_FAIL_MULT = 0.5f;

    public const int ROULETTE_1_CHANCE = 45;
    public const int ROULETTE_2_CHANCE = 55;
    public const int ROULETTE_3_CHANCE = 65;

    //Unstable
    public const float UNSTABLE_MIN_MULT = 0.7f;
    /// <summary>
    /// The three upper bounds share one lower bound of 0.7, giving spreads of 0.6, 0.8 and 1.0.
    /// </summary>
    public const float UNSTABLE_1_MAX_MULT = 1.3f;
    public const float UNSTABLE_2_MAX_MULT = 1.5f;
    public const float UNSTABLE_3_MAX_MULT = 1.7f;

    //Last Will
    public const float LASTWILL_1_DMG_MULT = 0.8f;
    public const float LASTWILL_2_DMG_MULT = 1f;
    public const float LASTWILL_3_DMG_MULT = 1.2f;

    //Suicide
    public const float SUICIDE_1_DMG_MULT = 1.5f;
    public const float SUICIDE_2_DMG_MULT = 1.75f;
    public const float SUICIDE_3_DMG_MULT = 2f;

    //Fortified
    public const float FORTIFIED_HEALTH_MULT = 2f;
    /// <summary>
    /// Fortified and Enraged each keep one shared multiplier for all sets and vary only their other
    /// stat.
    /// </summary>
    public const float FORTIFIED_1_ATTACK_MULT = 0.5f;
    public const float FORTIFIED_2_ATTACK_MULT = 0.6f;
    public const float FORTIFIED_3_ATTACK_MULT = 0.7f;

    //Enraged
    public const float ENRAGED_DAMAGE_MULT = 1.5f;

    public const float ENRAGED_1_HEALTH_MULT = 0.5f;
    public const float ENRAGED_2_HEALTH_MULT = 0.6f;
    public const float ENRAGED_3_HEALTH_MULT = 0.7f;

    //Vitality
    public const float VITALITY_1_HEALTH_MULT = 0.3f;
    public const float VITALITY_2_HEALTH_MULT = 0.4f;
    public const float VITALITY_3_HEALTH_MULT = 0.5f;

    //Penetrate
    public const float PENETRATE_1_DMG_MULT = 0.3f;
    public const float PENETRATE_2_DMG_MULT = 0.4f;
    public const float PENETRATE_3_DMG_MULT = 0.5f;

    //Eagle
    public const int EAGLE_1_CRITCHANCE = 20;
    /// <summary>
    /// Eagle pairs a whole-number crit chance with a crit multiplier in each set. Set 3's chance of
    /// 33 breaks the step of 5 between sets 1 and 2.
    /// </summary>
    public const int EAGLE_2_CRITCHANCE = 25;
    public const int EAGLE_3_CRITCHANCE = 33;
    public const float EAGLE_1_CRITMULT = 1.2f;
    public const float EAGLE_2_CRITMULT = 1.4f;
    public const float EAGLE_3_CRITMULT = 1.6f;

    //Shielding
    public const float SHIELDING_1_HP_PERCENTAGE = 0.2f;
    public const float SHIELDING_2_HP_PERCENTAGE = 0.3f;
    public const float SHIELDING_3_HP_PERCENTAGE = 0.4f;

    //Sieging
    public const float SIEGING_1_DMG_MULT = 0.5f;
    public const float SIEGING_2_DMG_MULT = 0.75f;
    public const float SIEGING_3_DMG_MULT = 1f;

    //HeroKiller
    public const float HEROKILLER_1_DMG_MULT = 0.5f;
    public const float HEROKILLER_2_DMG_MULT = 0.75f;
    public const float HEROKILLER_3_DMG_MULT = 1f;

    //HealAura
    public const float HEALAURA_INTERVAL = 7;
    public const float HEALAURA_1_HEAL_MULT = 0.12f;
    public const float HEALAURA_2_HEAL_MULT = 0.16f;
    public const float HEALAURA_3_HEAL_MULT = 0.2f;

    //Frenzy
    public const float FRENZY_1_ATKSPEED = 0.025f;
    public const float FRENZY_2_ATKSPEED = 0.05f;
    public const float FRENZY_3_ATKSPEED = 0.075f;

    //SADISM
    public const float SADISM_1_MULT = 0.02f;
    public const float SADISM_2_MULT = 0.04f;
    public const float SADISM_3_MULT = 0.06f;

    //REGEN
    public const float REGEN_1_MULT = 0.005f;
    public const float REGEN_2_MULT = 0.01f;
    public const float REGEN_3_MULT = 0.015f;

    //BATTLECRY
    public const int BATTLECRY_1_ATKCOUNT = 3;
    public const int BATTLECRY_2_ATKCOUNT = 6;
    public const int BATTLECRY_3_ATKCOUNT = 9;

    //LASTHOPE
    public const float LASTHOPE_1_MULT = 0.05f;
    public const float LASTHOPE_2_MULT = 0.1f;
    public const float LASTHOPE_3_MULT = 0.15f;

    //FRENZYAURA
    public const float FRENZYAURA_1_MULT = 0.1f;
    public const float FRENZYAURA_2_MULT = 0.2f;
    public const float FRENZYAURA_3_MULT = 0.3f;

    //CHILLAURA
    public const float CHILLAURA_1_MULT = 0.1f;
    public const float CHILLAURA_2_MULT = 0.2f;
    public const float CHILLAURA_3_MULT = 0.3f;

    //PENETRATEAURA
    public const float PENETRATEAURA_1_MULT = 0.1f;
    public const float PENETRATEAURA_2_MULT = 0.2f;
    public const float PENETRATEAURA_3_MULT = 0.3f;

    //Vitality Aura
    public const float VITALITYAURA_1_MULT = 0.1f;
    public const float VITALITYAURA_2_MULT = 0.2f;
    public const float VITALITYAURA_3_MULT = 0.3f;

    //MALICE AURA
    public const float MALICEAURA_1_MULT = 0.1f;
    public const float MALICEAURA_2_MULT = 0.2f;
    public const float MALICEAURA_3_MULT = 0.3f;

    //INVULNERABLE AURA
    public const float INVULNERABLE_DURATION = 1f;
    /// <summary>
    /// Invulnerable attack counts fall from set 1 to set 3 (6, 5, 4), unlike most groups here,
    /// where values rise.
    /// </summary>
    public const int INVULNERABLE_1_ATKCOUNT = 6;
    public const int INVULNERABLE_2_ATKCOUNT = 5;
    public const int INVULNERABLE_3_ATKCOUNT = 4;

    //MANARETURN AURA
    public const float MANARETURN_1_MULT = 0.01f;
    public const float MANARETURN_2_MULT = 0.02f;
    public const float MANARETURN_3_MULT = 0.03f;

    //HEALTHRETURN AURA
    public const float HEALTHRETURN_1_MULT = 0.02f;
    public const float HEALTHRETURN_2_MULT = 0.04f;
    public const float HEALTHRETURN_3_MULT = 0.06f;

    //SOULRETURN AURA
    public const float SOULRETURN_1_MANAMULT = 0.01f;
    /// <summary>
    /// The soul return values equal the MANARETURN and HEALTHRETURN values with the same number,
    /// but they are defined separately, so changing one group does not change the other.
    /// </summary>
    public const float SOULRETURN_2_MANAMULT = 0.02f;
    public const float SOULRETURN_3_MANAMULT = 0.03f;
    public const float SOULRETURN_1_HEALTHMULT = 0.02f;
    public const float SOULRETURN_2_HEALTHMULT = 0.04f;
    public const float SOULRETURN_3_HEALTHMULT = 0.06f;
}
