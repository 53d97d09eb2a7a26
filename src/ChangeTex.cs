/*
 * Applies the chosen texture from ts to the material m. The choice is restored from PlayerPrefs
 * key ci at startup and saved whenever a button passes an index. ReF shows the Dia balance in co.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
public class ChangeTex : MonoBehaviour
{

    public Material m;
    public Texture[] ts;
    public int currentIndex;
    public AudioClip Sound;

    public Text co;
    void Start()
    {
        currentIndex = PlayerPrefs.GetInt("ci", 0);
        m.mainTexture = ts[currentIndex];
    }
    public void ReF()
    {
        co.text = ObscuredPrefs.GetInt("Dia").ToString();
    }
    public void OnbuttonIndex(int index)
    {
        currentIndex = index;
        PlayerPrefs.SetInt("ci",index);
        AudioSource.PlayClipAtPoint(Sound, Camera.main.transform.position,0.8f);
        m.mainTexture = ts[currentIndex];
    }
}
