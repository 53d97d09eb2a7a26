/*
 * Drives the start, death and ship menus from the player's Dead and Starting flags every frame,
 * counting whole seconds of play and outlining the score when it beats the stored best. The sound
 * toggle is saved in PlayerPrefs. ReSet saves a new best through ObscuredPrefs, then restarts the
 * player and spawner only once the death overlay has nearly filled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using CodeStage.AntiCheat.ObscuredTypes;
public class ButtonEvent : MonoBehaviour
{
    public PlayerCtrl pc;
    public CubeSpawn cs;
    public Text StartT;
    public Outline O;
    public AudioListener al;
    public Sprite[] Sounds;
    public Button Sound;
    public Image BakcImage;
    public GameObject Startmuen;
    public GameObject DeadMuen;
    public GameObject ShipMeun;
    public Text PlayTime;
    /// <summary>
    /// Seconds of the current run; Maxtime holds the truncated value, so 12.7 shows as 12.
    /// </summary>
    float time;
    int bestTime;
    public AudioClip StartAudio;
    int Maxtime;
    bool soundOn = true;
    bool shopping;

    public void ShopOpen()
    {
        shopping = !shopping;
    }
    void Start()
    {
        bestTime = ObscuredPrefs.GetInt("BT", 0);

        // A stored Sound of 1 means muted; a missing key reads 0, so sound starts on.
        if(PlayerPrefs.GetInt("Sound") == 1)
        {
            soundOn = false;
            al.enabled = false;
            Sound.image.sprite = Sounds[1];
        }
        pc.Reset();
        cs.ReSet();
    }
    void Update()
    {
        if (pc.Dead)
        {
            DeadMuen.SetActive(true);
            // Lerping by 0.1 closes a tenth of the remaining gap each frame, so the fill
            // approaches 1 without reaching it; ReSet only needs it past 0.95.
            BakcImage.fillAmount = Mathf.Lerp(BakcImage.fillAmount, 1, 0.1f);
        }
        else
        {
            DeadMuen.SetActive(false);
            BakcImage.fillAmount = Mathf.Lerp(BakcImage.fillAmount, 0, 0.1f);
        }

        if (pc.Starting)
        {
            if (!pc.Dead)
            {
                time += Time.deltaTime;

                Maxtime = (int)time;

                PlayTime.text = Maxtime.ToString();
            }
            Startmuen.SetActive(false);

            // While playing, the outline marks a run that beats the best; on the start screen it
            // is always on.
            if(Maxtime > bestTime)
            {
                O.enabled = true;
            }
            else
            {
                O.enabled = false;
            }

        }
        else
        {
            Startmuen.SetActive(true);
            O.enabled = true;
            PlayTime.text = bestTime.ToString();
            // PingPong sweeps the alpha from 0 to 1 and back every two seconds.
            StartT.color = new Color(0.2f, 0.2f, 0.2f, Mathf.PingPong(Time.time,1));

            if (shopping)
            {
                ShipMeun.transform.rotation = Quaternion.Slerp(ShipMeun.transform.rotation, Quaternion.identity, 0.5f);
            }
            else
            {
                ShipMeun.transform.rotation = Quaternion.Slerp(ShipMeun.transform.rotation, Quaternion.Euler(0, 90, 0), 0.6f);
            }

            // Hidden once the rotation is within 0.01 of 90.
            if(Mathf.Abs(ShipMeun.transform.rotation.eulerAngles.y - 90) < 0.01f)
            {
                ShipMeun.SetActive(false);
            }
            else
            {
                ShipMeun.SetActive(true);
            }
        }
    }

    public void SoundLis()
    {
        soundOn = !soundOn;
        if (soundOn)
        {
            PlayerPrefs.SetInt("Sound", 0);
            al.enabled = true;
            Sound.image.sprite = Sounds[0];
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 1);
            al.enabled = false;
            Sound.image.sprite = Sounds[1];
        }
    }
    public void ReSet()
    {
        // The best is saved before the fill check, so it is kept even when the restart is refused.
        if(Maxtime > ObscuredPrefs.GetInt("BT", 0))
        {
            ObscuredPrefs.SetInt("BT", Maxtime);
        }
        bestTime = ObscuredPrefs.GetInt("BT",0);

        if (BakcImage.fillAmount < 0.95f)
        {
            return;
        }
        AudioSource.PlayClipAtPoint(StartAudio, Camera.main.transform.position, 0.7f);
        pc.Reset();
        cs.ReSet();
        time = 0;
        Maxtime = 0;
    }
    public void OnStartClick()
    {
        AudioSource.PlayClipAtPoint(StartAudio, Camera.main.transform.position, 0.7f);
        pc.Starting = true;
    }
}
