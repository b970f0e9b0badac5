using UnityEngine;

public class Rotate : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }
    void Update()
    {
        // Spins about local Z at 150 degrees per second regardless of frame rate; a full turn
        // takes 2.4 s.
        transform.Rotate(0, 0, -150f * Time.deltaTime);
    }
}
