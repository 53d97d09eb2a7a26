/*
 * Fades the main camera background toward a random color from cs, picking a new one every Timer
 * seconds, and moves toward Player with SmoothDamp.
 */
using UnityEngine;

public class CameraSync : MonoBehaviour
{
    public Transform Player;
    public float Stime;
    public Color[] cs;
    public float Timer;
    float time;
    int cIndex;
    void Start()
    {
        Camera.main.backgroundColor = cs[cIndex = Random.Range(0, cs.Length)];
    }
    void LateUpdate()
    {
        time += Time.deltaTime;

        if(time >= Timer)
        {
          cIndex = Random.Range(0, cs.Length);
          time = 0;
        }

        // Lerping by 0.05 closes 5% of the remaining color gap each frame.
        Camera.main.backgroundColor = Color.Lerp(Camera.main.backgroundColor, cs[cIndex], 0.05f);
        
        Vector3 velocity = Vector3.zero;
        // Following is skipped while Player is unset or destroyed.
        if (Player)transform.position = Vector3.SmoothDamp(transform.position, Player.position, ref velocity, Stime * Time.deltaTime);
    }
}
