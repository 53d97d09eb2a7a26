/*
 * Sinks any cube that enters this trigger, removes it from the spawner's shared list and destroys
 * it one second later.
 */
using UnityEngine;

public class CubeKiller : MonoBehaviour
{


    private void OnTriggerEnter(Collider other)
    {
        cube CB = other.GetComponent<cube>();
        CB.LerpSpeed = 0.2f;
        CB.Target.y -= 50;
        for (int i = 0; i < CubeSpawn.cs.Count; i++)
        {
            if(CubeSpawn.cs[i].gameObject == CB.gameObject)
            {
                CubeSpawn.cs.RemoveAt(i);
            }
        }
        Destroy(CB.gameObject, 1);
    }
}
