/*
 * Keeps reusable UI objects of one prefab under a canvas. Initialize builds the list once,
 * parenting startingPoolSize inactive copies to the canvas. The spawn methods reuse the first
 * inactive instance, or instantiate a new one under the same canvas and add it to the list. The
 * sound variants also play a one-shot clip on the object's AudioSource.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIPool
{
    public string name;
    public int startingPoolSize;
    public UIPoolObject prefab;
    public int yPosOffset;

    private RectTransform parentCanvas;
    private List<UIPoolObject> pool;

    public void Initialize(RectTransform _canvasTransform)
    {
        // Only the first call builds the pool and stores the canvas; later calls, including each
        // GetPool lookup, do nothing. The spawn methods need this to have run, since the list is
        // null before it.
        if (pool == null)
        {
            pool = new List<UIPoolObject>();
            parentCanvas = _canvasTransform;

            for (int i = 0; i < startingPoolSize; i++)
            {
                UIPoolObject pooledObject = Object.Instantiate(prefab);
                // Passing false keeps the prefab's local position, rotation and scale relative to
                // the canvas instead of its world values.
                pooledObject.rectTransform.SetParent(parentCanvas, false);
                pooledObject.gameObject.SetActive(false);
                pool.Add(pooledObject);
            }
        }
    }

    public void SpawnUIObject(Vector2 _position)
    {
        foreach(var pooledObject in pool)
        {
            if (!pooledObject.gameObject.activeInHierarchy)
            {
                pooledObject.Spawn(_position);
                return;
            }
        }

        UIPoolObject newObject = Object.Instantiate(prefab);
        newObject.rectTransform.SetParent(parentCanvas, false);
        // A new instance is positioned directly instead of through Spawn, and stays in whatever
        // active state the prefab was saved with.
        newObject.rectTransform.anchoredPosition = _position;
        pool.Add(newObject);
    }

    public UIPoolObject SpawnUIObjectAndReturn(Vector2 _position)
    {
        foreach (var pooledObject in pool)
        {
            if (!pooledObject.gameObject.activeInHierarchy)
            {
                pooledObject.Spawn(_position);
                return pooledObject;
            }
        }

        UIPoolObject newObject = Object.Instantiate(prefab);
        newObject.rectTransform.SetParent(parentCanvas, false);
        newObject.rectTransform.anchoredPosition = _position;
        pool.Add(newObject);
        return newObject;
    }

    public void SpawnUIObjectWitnSound(Vector2 _position, AudioClip _sound)
    {
        foreach (var pooledObject in pool)
        {
            if (!pooledObject.gameObject.activeInHierarchy)
            {
                pooledObject.Spawn(_position);
                // The prefab must carry an AudioSource; without one, GetComponent returns null and
                // this call throws.
                pooledObject.GetComponent<AudioSource>().PlayOneShot(_sound);
                return;
            }
        }

        UIPoolObject newObject = Object.Instantiate(prefab);
        newObject.rectTransform.SetParent(parentCanvas, false);
        newObject.rectTransform.anchoredPosition = _position;
        newObject.GetComponent<AudioSource>().PlayOneShot(_sound);
        pool.Add(newObject);
    }

    public UIPoolObject SpawnUIObjectWithSoundAndReturn(Vector2 _position, AudioClip _sound)
    {
        foreach (var pooledObject in pool)
        {
            if (!pooledObject.gameObject.activeInHierarchy)
            {
                pooledObject.Spawn(_position);
                pooledObject.GetComponent<AudioSource>().PlayOneShot(_sound);
                return pooledObject;
            }
        }

        UIPoolObject newObject = Object.Instantiate(prefab);
        newObject.rectTransform.SetParent(parentCanvas, false);
        newObject.rectTransform.anchoredPosition = _position;
        newObject.GetComponent<AudioSource>().PlayOneShot(_sound);
        pool.Add(newObject);
        return newObject;
    }
}
