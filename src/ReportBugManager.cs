/*
 * Collects feedback from an input field, keeps a live length counter, and hands non-empty text to
 * SQLManagerN together with the success panel.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class ReportBugManager : MonoBehaviour {

    public static ReportBugManager instance;

    [TextArea]
    public string feedback;

    [SerializeField]
    private Text textLimitText;
    [SerializeField]
    private InputField feedbackInput;
    [SerializeField]
    private GameObject submitSuccessPanel;
    [SerializeField]
    private GameObject failedPanel;

    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update () {
		
	}

    public void SubmitFeedBack()
    {
        // Empty feedback is not sent, but the input field is cleared either way.
        if (feedback != string.Empty)
        {
            SQLManagerN.instance.CreateFeedbackCorou(feedback, submitSuccessPanel);
        }

        feedbackInput.text = string.Empty;
    }

    public void TypingChange()
    {
        feedback = feedbackInput.text;
        // The counter shows the typed length over 100; for example, 42 characters shows
        // "(42/100)".
        textLimitText.text = "(" + feedbackInput.text.Length + "/100)";
    }
}
