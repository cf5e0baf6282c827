/*
 * Hands out named UI pools built under one canvas: targetCanvas when set, otherwise this object's
 * own RectTransform. The static reference is set in Awake. Every GetPool hit calls Initialize,
 * which builds the pool only the first time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPoolManager : MonoBehaviour
{
    [SerializeField] private List<UIPool> poolList;
    [SerializeField] private RectTransform targetCanvas;

    private RectTransform rectTransform;

    public static UIPoolManager singleton;

    private void Awake()
    {
        singleton = this;

        rectTransform = targetCanvas == null ? GetComponent<RectTransform>() : targetCanvas;
    }

    public UIPool GetPool(string _poolName)
    {
        foreach (var pool in poolList)
        {
            if (pool.name == _poolName)
            {
                pool.Initialize(rectTransform);
                return pool;
            }
        }
        Debug.LogError("[UIPoolObject] Pool with name \"" + _poolName + "\" not found, returning null...");
        return null;
    }
}
