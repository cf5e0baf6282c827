/*
 * Opens the shared news description panel and copies this item's id, full text, date and short
 * summary into the NewsDetail on that panel, so list entries and the panel use one component type.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Database;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
public class NewsDetail : MonoBehaviour
{
    public string id;
    public Text smallDescription, date , description;

    [TextArea]
    public string descriptionContent;

    // Start is called before the first frame update
    void Start()
    {



    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowDetail()
    {      
        HomeUiManager.instance.OpenNewsDescriptionPanel();

        SetDescription();
       


    }
    public void SetDescription()
    {
        // The panel object must carry a NewsDetail with all three Text fields assigned, or these
        // lookups throw.
        HomeUiManager.instance.newsDescriptionPanel.GetComponent<NewsDetail>().id = id; 
        HomeUiManager.instance.newsDescriptionPanel.GetComponent<NewsDetail>().description.text = descriptionContent;
        HomeUiManager.instance.newsDescriptionPanel.GetComponent<NewsDetail>().date.text = date.text;
        HomeUiManager.instance.newsDescriptionPanel.GetComponent<NewsDetail>().smallDescription.text = smallDescription.text;

       
    }
   

}
