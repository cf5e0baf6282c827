using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a named dialogue one sentence at a time; each tap on the panel (BtnNextSentence) shows the
/// next one. When the last is passed the panel closes and OnDialogueEnd fires. A name with no
/// dialogue closes at once, so whoever waits for the end goes on.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    public static DialogueManager instance;

    public event Action OnDialogueEnd;

    [SerializeField] Dialogue[] dialogues;
    [SerializeField] GameObject dialoguePanel;
    [SerializeField] Text sentenceText;

    Queue<string> sentences = new Queue<string>();

    private void Awake()
    {
        instance = this;
    }

    public void StartDialogue(string _name)
    {
        sentences.Clear();
        Dialogue dialogue = Array.Find(dialogues, d => d.name == _name);
        if (dialogue != null)
        {
            foreach (string sentence in dialogue.sentences)
            {
                sentences.Enqueue(sentence);
            }
        }
        dialoguePanel.SetActive(true);
        BtnNextSentence();
    }

    public IEnumerator StartDialogueWithDelay(string _name, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        StartDialogue(_name);
    }

    public void BtnNextSentence()
    {
        if (sentences.Count == 0)
        {
            dialoguePanel.SetActive(false);
            if (OnDialogueEnd != null) OnDialogueEnd();
            return;
        }
        sentenceText.text = sentences.Dequeue();
    }
}

[Serializable]
public class Dialogue
{
    public string name;
    public string[] sentences;
}
