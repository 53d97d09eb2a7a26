using UnityEngine;

public class cube : MonoBehaviour
{
    public float LerpSpeed;
    public Vector3 Target;
    public bool cubeSmooth;

    void Update()
    {
        // Eases onto Target: flies in from above when spawned, sinks once CubeKiller lowers it.
        transform.position = Vector3.Lerp(transform.position, Target, LerpSpeed);
        // Shrinks away after a restart, until CubeSpawn.ReSet's Destroy takes it.
        if (cubeSmooth)
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, 0.1f);
    }
}
