/*
 * Adds forceToLevel levels, a count rather than a target, to every listed skill on Start through
 * ForceLevelUp.
 */
using UnityEngine;

public class SkillForceLevel : MonoBehaviour
{
    public int forceToLevel;

    [SerializeField] private SkillNEW[] skillsToForceLevel;

    private void Start()
    {
        for (int i = 0; i < skillsToForceLevel.Length; i++)
        {
            skillsToForceLevel[i].ForceLevelUp(forceToLevel);
        }
    }
}
