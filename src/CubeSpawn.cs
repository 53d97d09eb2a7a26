/*
 * Spawns a path of cubes: each timer tick drops a cube from above onto the next path position,
 * adds it to a static list that other scripts also prune, and turns the path randomly along x or
 * z. ReSet clears the path so spawning restarts at the origin.
 */
using System.Collections.Generic;
using UnityEngine;

public class CubeSpawn : MonoBehaviour
{
    public static List<GameObject> cs = new List<GameObject>();
    public GameObject Cube;
    public GameObject Diamond;
    public float DiaRia;
    Vector3 Po;
    public int MaxCount;
    public float Timer;
    float time;
    int counts;
    public void ReSet()
    {
        for(int i = 0; i < cs.Count; i ++)
        {
            cube c = cs[i].GetComponent<cube>();
            c.cubeSmooth = true;
            Destroy(cs[i], 1);

        }
        cs.Clear();
        counts = 0;
        Po = Vector3.zero;
    }
    void Update()
    {
        time += Time.deltaTime;
        // time resets only after a spawn, so while the list is full the next cube appears on the
        // first frame a slot frees.
        if(time >= Timer)
        {
            if (cs.Count <= MaxCount)
            {
                GameObject G =
                    Instantiate(Cube, new Vector3(Po.x + 10, 20, Po.z + 10), Quaternion.identity);
                cube c = G.GetComponent<cube>();
                counts ++;
                // The range is a float range, so a DiaRia of 5.5 gives about even odds, and with
                // MaxCount 20 the first 24 cubes never carry a diamond.
                if(Random.Range(0f, 11f) < DiaRia && counts >= MaxCount + 5)
                {
                    Instantiate(Diamond, c.transform.position,
                        Quaternion.Euler(45, 45, 0)).GetComponent<Diamond>().Target = c.transform;
                }
                cs.Add(c.gameObject);
                c.Target = Po;
                if (Random.Range(0, 2) == 0)
                {
                    Po.z += Cube.transform.localScale.z;
                    if (cs.Count == 1)
                        GameObject.FindWithTag("Player").GetComponent<PlayerCtrl>().Right = false;
                }
                else
                {
                    Po.x += Cube.transform.localScale.z;
                    if (cs.Count == 1)
                        GameObject.FindWithTag("Player").GetComponent<PlayerCtrl>().Right = true;
                }
                time = 0;            
            }
        }
    }
}
