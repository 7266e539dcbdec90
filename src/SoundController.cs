/*
 * Keeps one set of audio sources alive across scene loads and, each frame, mutes or unmutes the
 * button, hit and background sources according to the sound preference.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public AudioSource button, hit, bG, stone, fire, bomb, trans;

    public static SoundController instance;
    // Start is called before the first frame update
    void Awake()
    {

    }
    void Start()
    {

        // Sound is on until the player turns it off.
        PlayerPrefs.SetInt("sound",PlayerPrefs.GetInt("sound",1));

        // The first instance survives scene loads; a duplicate from a reloaded scene destroys
        // itself, so only one set of sources plays.
        if (!instance)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only button, hit and bG follow the setting; the other sources keep their volume.
        if (PlayerPrefs.GetInt("sound")==1)
        {
            button.volume = 1;
            hit.volume = 1;
            bG.volume = 1;

        }
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            hit.volume = 0;
            button.volume = 0;
            bG.volume = 0;
        }
    }
    public void Button()
    {
        button.Play();
    }
    public void Hit()
    {
        hit.Play();
    }
    /// <summary>
    /// The change takes effect on the next Update, which reads sound every frame.
    /// </summary>
    public void VolumeOn()
    {
        PlayerPrefs.SetInt("vol", 1);
        PlayerPrefs.SetInt("sound", 1);
    }
    public void VolumeOff()
    {
        PlayerPrefs.SetInt("vol", 0);
        PlayerPrefs.SetInt("sound", 0);
    }
}
