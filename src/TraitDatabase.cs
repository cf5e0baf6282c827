/*
 * Keeps the trait list as a singleton that survives scene loads and looks traits up by id.
 */
using UnityEngine;

public class TraitDatabase : MonoBehaviour
{

    public MinionTraitN[] traits;
    #region Global Fields
    public static TraitDatabase instance { get; private set; }
    #endregion Global Fields
    #region Behaviour Methods
    private void Awake()
    {
        //Singleton
        if (instance == null)
        {
            instance = this;
            // DontDestroyOnLoad applies only to root objects, so a nested database is not made
            // persistent.
            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
        else if (instance != this)
        {
            // Any later copy destroys itself, which keeps the first database as instance.
            Destroy(gameObject);
        }
    }
    #endregion Behaviour Methods

    /// <summary>
    /// Returns the first trait whose id matches. A null or empty id returns null silently, and an
    /// unknown id is logged before null is returned.
    /// </summary>
    public MinionTraitN GetTrait(string _id)
    {
        if (string.IsNullOrEmpty(_id))
        {
            return null;
        }
        else
        {
            for (int i = 0; i < traits.Length; i++)
            {
                if (traits[i].id == _id)
                {
                    return traits[i];
                }
            }
        }
        Debug.Log("No trait with id " + _id + " found.");
        return null;
    }

}
[System.Serializable]
public class MinionTraitN
{
    public string id;
    public string name;
    [TextArea(2, 5)]
    public string description;
    public Sprite icon;
}
