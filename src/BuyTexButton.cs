/*
 * Unlock button for one texture. It hides itself at start if that texture is already bought or its
 * index is 0. Otherwise Buy deducts Count from the Dia balance in ObscuredPrefs and marks buy plus
 * index in PlayerPrefs.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class BuyTexButton : MonoBehaviour
{
    public int Count;
    public int index;

    public AudioClip WorkSound;
    public AudioClip FiledSound;

    void Start()
    {
        if (PlayerPrefs.GetInt("buy" + index) == 1 || index == 0)
        {
            gameObject.SetActive(false);
        }
    }
    public void Buy()
    {
        // A balance exactly equal to Count is enough and leaves zero; otherwise only the failure
        // sound plays.
        if (ObscuredPrefs.GetInt("Dia") >= Count)
        {
            int topup = ObscuredPrefs.GetInt("Dia");
            ObscuredPrefs.SetInt("Dia", topup - Count);
            PlayerPrefs.SetInt("buy" + index, 1);
            gameObject.SetActive(false);
            AudioSource.PlayClipAtPoint(WorkSound, Camera.main.transform.position, 0.7f);
        }
        else
        {
            AudioSource.PlayClipAtPoint(FiledSound, Camera.main.transform.position, 0.8f);
        }
    }
}
