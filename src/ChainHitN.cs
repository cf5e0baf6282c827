/*
 * Remembers which owners' chains have hit this minion recently, so ChainedObjectN can skip a
 * repeat hit. Each owner entry expires 0.5 seconds after it is added, and the component removes
 * itself once no entries remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChainHitN : MonoBehaviour
{
    private List<GameObject> owners = new List<GameObject>();

    public void AddOwner(GameObject _owner)
    {
        owners.Add(_owner);
        StartCoroutine(RemoveOwner(_owner, 0.5f));
    }

    public bool CheckOwnerExist(GameObject _owner)
    {
        for (int i = 0; i < owners.Count; i++)
        {
            if (owners[i] == _owner)
            {
                return true;
            }
        }
        return false;
    }

    IEnumerator RemoveOwner(GameObject _owner, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        owners.Remove(_owner);
        if (owners.Count == 0)
        {
            DestroyThisComponent();
        }
    }

    void DestroyThisComponent()
    {
        Destroy(this);
    }
}
