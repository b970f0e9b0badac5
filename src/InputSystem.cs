/*
 * Through the static instance set in Awake, other code shows the level-failed panel or puts the
 * car at its save point, copying position and rotation both.
 */
using UnityEngine;

public class InputSystem : MonoBehaviour
{
    public static InputSystem instance;
    public GameObject levelFailedPanel;
    public Transform car;
    public Transform savePoint;

    void Awake()
    {
        instance = this;
    }

    public void FailLevelFromAds()
    {
        levelFailedPanel.SetActive(true);
    }

    public void ResetOnSavePoint()
    {
        car.position = savePoint.position;
        car.rotation = savePoint.rotation;
    }
}
