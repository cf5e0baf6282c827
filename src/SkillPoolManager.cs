/*
 * Exposes the scene's named skill pools through a static reference set in Awake. GetPool returns
 * the first pool with an exactly matching name, or logs an error and returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillPoolManager : MonoBehaviour
{
    [SerializeField] private List<SkillPool> skillpool;

    public static SkillPoolManager singleton;

    private void Awake()
    {
        singleton = this;
    }

    public SkillPool GetPool(string _poolName)
    {
        for (int i = 0; i < skillpool.Count; i++)
        {
            if (skillpool[i].name == _poolName)
            {
                return skillpool[i];
            }
        }
        Debug.LogError("[SkillPoolManager] Invalid pool name(" + _poolName + "), returning null");
        return null;
    }
}
