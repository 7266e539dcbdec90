/*
 * Runs the in-level HUD and end panels: Update refreshes the fire and stone counters from
 * GameManager and schedules the finish or fail check, and the public methods handle buttons. A
 * level is won when no Player-tagged object remains and lost when both counters reach zero or
 * Goodman calls EmergencyFailed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class InGameUI : MonoBehaviour
{
    public GameObject level_fail,level_Finish,pause_Menu;
    public Text fire_num, stone_num;
    public bool sf;
     GameManager gm;
    Goodman gud;
    // Use this for initialization
    void Start()
    {
        sf = false;
        // Clears the flag Goodman sets when hit, so a loss in an earlier attempt does not block
        // the finish panel.
        PlayerPrefs.SetInt("LevelFinish", 0);
        Time.timeScale = 1;
        level_fail.SetActive(false);
        level_Finish.SetActive(false);
        pause_Menu.SetActive(false);
        gm = FindObjectOfType<GameManager>();
        gud = GetComponent<Goodman>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            PlayerPrefs.DeleteAll();
        }
        fire_num.text = gm.fir_num.ToString();
        stone_num.text = gm.sto_num.ToString();
        if (GameObject.FindGameObjectsWithTag("Player").Length == 0)
        {
            // This runs every frame while no Player remains, so LevelFinishScript is queued many
            // times; each call sets the same state.
            Invoke("LevelFinishScript", 2);
            sf = true;
        }
        if (gm.sto_num == 0 && gm.fir_num == 0)
        {
            // After 5 seconds the fail panel appears only if the finish panel is hidden and a
            // Player-tagged object still exists.
            Invoke("LevelFailScript", 5);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("LevelMenu");
        }
    }
    public void Restart()
    {
        PlayerPrefs.SetInt("reset", PlayerPrefs.GetInt("reset") + 1);
        // The counter goes 1, 2, 3; on the third restart an ad is shown and it returns to 0.
        if(PlayerPrefs.GetInt("reset") >= 3)
        {
            Advertisement.Show();
            PlayerPrefs.SetInt("reset", 0);
        }
        FindObjectOfType<SoundController>().Button();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void Resume()
    {
        Time.timeScale = 1;
        pause_Menu.SetActive(false);
    }
    public void Pause()
    {
        pause_Menu.SetActive(true);
        FindObjectOfType<SoundController>().Button();
        Time.timeScale = 0;
    }
    public void Home()
    {
        FindObjectOfType<SoundController>().Button();
        SceneManager.LoadScene("MainMenu");
    }
    public void Levels()
    {
        FindObjectOfType<SoundController>().Button();
        SceneManager.LoadScene("LevelMenu");
    }
    public void NextLevel()
    {
        PlayerPrefs.SetInt("level", PlayerPrefs.GetInt("level") + 1);
        // Starting from 0, the counter reaches 2 on every second call, which shows an ad.
        if (PlayerPrefs.GetInt("level") >= 2)
        {
            Advertisement.Show();
            PlayerPrefs.SetInt("level", 0);
        }
        FindObjectOfType<SoundController>().Button();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
    public void LevelFailScript()
    {
        if (!level_Finish.activeSelf && GameObject.FindGameObjectsWithTag("Player").Length > 0)
        {
            level_fail.SetActive(true);
            sf = true;
        }
    }

    public void LevelFinishScript()
    {
        if (PlayerPrefs.GetInt("LevelFinish") != 1)
        {
            // Records 1 under the current scene's name.
            PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, 1);
            sf = true;
            level_Finish.SetActive(true);
        }
    }
    public void EmergencyFailed()
    {
        sf = true;
        level_fail.SetActive(true);
    }
}
