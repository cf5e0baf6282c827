/*
 * A growable pool of ReturnSoul objects reached through a static instance. Start creates
 * poolAmount souls under this object. GetReturnSoulFromPool hands out the first soul that is
 * inactive in the hierarchy, and when none is free it creates and adds another, so a request is
 * never refused.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReturnSoulPool : MonoBehaviour
{
    [SerializeField]
    private GameObject returnSoulPrefab;
    [SerializeField]
    private int poolAmount;

    #region Global Fields
    List<ReturnSoul> returnSoulPool = new List<ReturnSoul>();
    public static ReturnSoulPool instance { get; private set; }
    #endregion Global Fields

    #region Behaviour Methods

    private void Awake()
    {
        //Singleton
        if (instance == null)
        {
            // A later pool leaves the first one in place as instance.
            instance = this;
        }
    }

    private void Start()
    {
        for (int i = 0; i < poolAmount; i++)
        {
            GameObject _returnSoul = Instantiate(returnSoulPrefab);
            _returnSoul.transform.SetParent(transform);
            _returnSoul.transform.localScale = Vector3.one;
            returnSoulPool.Add(_returnSoul.GetComponent<ReturnSoul>());
        }
    }

    public ReturnSoul GetReturnSoulFromPool()
    {
        for (int i = 0; i < returnSoulPool.Count; i++)
        {
            // The soul is returned without being activated, so until the caller activates it, the
            // next request gets the same soul again.
            if (!returnSoulPool[i].gameObject.activeInHierarchy)
            {
                return returnSoulPool[i];
            }
        }

        GameObject _returnSoul = Instantiate(returnSoulPrefab);
        _returnSoul.transform.SetParent(transform);
        _returnSoul.transform.localScale = Vector3.one;
        ReturnSoul _rs = _returnSoul.GetComponent<ReturnSoul>();
        returnSoulPool.Add(_rs);
        return _rs;
    }

    #endregion Behaviour Methods
}
