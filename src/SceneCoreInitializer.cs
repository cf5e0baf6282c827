/*
 * Runs invokeOnAwake in Awake. On Start, it starts every SceneCoreObject in the scene that is not
 * yet initialized and waits until each one has reported back, then raises invokeOnComplete. Each
 * object gets its list index as its init id, together with a callback that records that id. The
 * coroutine checks the recorded count once per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneCoreInitializer : MonoBehaviour
{
    [Space(10)]
    public UnityEngine.Events.UnityEvent invokeOnAwake;
    [Space(10)]
    public UnityEngine.Events.UnityEvent invokeOnComplete;

    private void Awake()
    {
        if (invokeOnAwake != null)
        {
            invokeOnAwake.Invoke();
        }
    }

    private void Start()
    {
        StartCoroutine(InitializeRoutine());
    }

    public IEnumerator InitializeRoutine()
    {
        // FindObjectsOfType returns only active objects, so inactive ones are neither started nor
        // waited for.
        var sceneCoreObjects = FindObjectsOfType<SceneCoreObject>();
        List<SceneCoreObject> toInit = new List<SceneCoreObject>();

        for (int i = 0, count = sceneCoreObjects.Length; i < count; i++)
        {
            if (!sceneCoreObjects[i].Initialized)
            {
                toInit.Add(sceneCoreObjects[i]);
            }
        }

        List<int> initIdList = new List<int>();
        int coreObjectCount = toInit.Count;

        for (int i = 0; i < coreObjectCount; i++)
        {
            toInit[i].StartInitializeAsync(
                this,
                i,
                delegate(int initId)
                {
                    initIdList.Add(initId);
                });
        }

        while (initIdList.Count != coreObjectCount)
        {
            yield return null;
        }

        if (invokeOnComplete != null)
        {
            invokeOnComplete.Invoke();
        }
    }
}
