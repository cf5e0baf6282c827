using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds scene references for showing a profile image and name.
/// </summary>
public class FacebookObjectManager : MonoBehaviour
{
    public Image profilePic;
    public Text nameText;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
