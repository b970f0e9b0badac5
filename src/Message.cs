/*
 * Show activates the message object before setting its text, so a hidden message appears; Instent,
 * set in Awake, reaches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Message : MonoBehaviour
{
    public static Message Instent;
    public Text messageText;

    void Awake()
    {
        Instent = this;
    }

    public void Show(string text)
    {
        gameObject.SetActive(true);
        messageText.text = text;
    }
}
