/*
 * Serializable pair of a player id and a player name, both strings.
 */
using System;

[Serializable]
public class PlayerBasicInfo
{
    public string playerid;
    public string playername;
}
