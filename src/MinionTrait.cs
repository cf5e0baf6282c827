/*
 * Serializable record holding one trait's name, level and display texts.
 */
using System;

[Serializable]
public class MinionTrait
{
    public string               traitName;
    public int                  traitLevel;
    public string               traitDesc;
    public string               traitLevelDesc;
}
