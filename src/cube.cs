using UnityEngine;

public class cube : MonoBehaviour
{
    public float LerpSpeed;
    public Vector3 Target;
    public bool cubeSmooth;

    void Update()
    {
        // Flies in onto Target, or sinks once CubeKiller lowers it; shrinks away after a restart.
        transform.position = Vector3.Lerp(transform.position, Target, LerpSpeed);
        if (cubeSmooth)
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, 0.1f);
    }
}
