/*
 * Keeps a collectible hovering 2.75 units above the cube it was spawned on, with its quad bobbing
 * between 0 and 0.25, and removes it once that cube is destroyed.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Diamond : MonoBehaviour
{
    public AudioClip Sound;
    public GameObject Effect;
    public Transform Target, Quad;
    private void Update()
    {
        if (!Target)
            Destroy(gameObject);
        else
        {
            transform.position = Target.position + new Vector3(0, 2.75f, 0);
            Quad.localPosition = new Vector3(0, Mathf.PingPong(Time.time * 0.3f, .25f), 0);
        }        
    }
    private void OnTriggerEnter(Collider other)
    {
        // Touching the player plays the sound at the camera, spawns a three-second effect and adds
        // one to the stored Dia count.
        if(other.tag == "Player")
        {
            AudioSource.PlayClipAtPoint(Sound, Camera.main.transform.position, .6f);
            if (Effect)
                Destroy(Instantiate(Effect, transform.position, Quaternion.identity), 3);
            ObscuredPrefs.SetInt("Dia", ObscuredPrefs.GetInt("Dia") + 1);
            Destroy(gameObject);
        }
    }
}
