/*
 * Base class for scene objects whose setup may span several frames. StartInitializeAsync stores
 * the id and callback, then runs InitializeAsyncRoutine on the sender's coroutines. A subclass
 * calls InitEnd when it is done, which reports the id and marks the object initialized.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Tells the initializer that the object with this init id has finished.
/// </summary>
public delegate void SceneInitCallback(int initId);

public class SceneCoreObject : MonoBehaviour
{
    public int Id { get; protected set; }
    public bool Initialized { get; protected set; }
    SceneInitCallback initEndCallback;

    public  void StartInitializeAsync(SceneCoreInitializer sender, int id, SceneInitCallback cb)
    {
        Initialized = false;
        Id = id;
        this.initEndCallback = cb;
        sender.StartCoroutine(InitializeAsyncRoutine());
    }

    protected virtual IEnumerator InitializeAsyncRoutine()
    {
        yield break;
    }

    protected virtual void InitEnd()
    {
        if (initEndCallback != null)
        {
            initEndCallback(Id);
        }

        // Set only after the callback has run, so the callback still sees Initialized as false.
        Initialized = true;
    }
}
