using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types a text into the UI Text beside it, one character every interval seconds.
/// </summary>
public class UITextTypeWriter : MonoBehaviour
{
    public float interval = 0.05f;

    public void StartTyping(string text)
    {
        StartCoroutine(Type(text));
    }

    IEnumerator Type(string text)
    {
        Text label = GetComponent<Text>();
        label.text = "";
        foreach (char letter in text)
        {
            label.text += letter;
            yield return new WaitForSeconds(interval);
        }
    }
}
