/*
 * Holds the video-offer UI objects and the money particle so other code can reach them through the
 * static instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUtility : MonoBehaviour
{
    public static MainUtility instance;
    public GameObject watchVideoPanel;
    public GameObject watchVideoPanel_loader;
    public GameObject watchVideoBtn;
    public Text videoMsg;
    public Rotate Video_loader;
    public GameObject MoneyPartical;

    void Awake()
    {
        instance = this;
    }
}
