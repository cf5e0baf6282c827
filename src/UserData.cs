/*
 * Serializable record of a player's name, summoner id and level, three minion levels, four skill
 * levels and two enhancement id-level pairs.
 */
using System;

[Serializable]
class UserData
{
    public string name;

    public int summonerid;
    public int summonerlevel;

    public int minion1level;
    public int minion2level;
    public int minion3level;

    public int skill1level;
    public int skill2level;
    public int skill3level;
    public int skill4level;

    public int enchanment1id;
    public int enhancement1level;

    public int enhancement2id;
    public int enhancement2level;
}
