/*
 * Shows a string in a UI Text one character at a time, waiting a set time between characters. When
 * it finishes, it can tell a dialogue manager that typing is over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//can be used for desc, intro, and credits
public class UITextTypeWriter : MonoBehaviour
{

    public float speed;
    Text txt;
    public string story;

    public DialogueManager dialogueManager;

    void Awake()
    {
        txt = GetComponent<Text>();
    }

    public void StartTyping(string storyToType)
    {   
        // Stopping the coroutine by its name first means a new call restarts typing from an empty
        // text instead of running two loops at once.
        StopCoroutine("PlayText");
        story = storyToType;
        StartCoroutine("PlayText");
    }

    public IEnumerator PlayText()
    {
        txt.text = string.Empty;
        foreach (char c in story)
        {
            txt.text += c;
            // Total time is about the length multiplied by speed; for example, 100 characters at
            // 0.05 take 5 seconds.
            yield return new WaitForSeconds(speed);
        }

        if(dialogueManager != null)
        {
            dialogueManager.isTyping = false;
        }
    }
}
