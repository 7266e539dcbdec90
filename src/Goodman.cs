/*
 * On contact with a Danger- or Object-tagged collider, plays the hit sound, spawns prefab in its
 * place, hides itself and after one second has InGameUI show the fail panel.
 */
using UnityEngine;

public class Goodman : MonoBehaviour
{
    private InGameUI ingame;
    public GameObject prefab;
    public bool fail;
    void Start()
    {
        ingame = FindObjectOfType<InGameUI>();
        fail = false;
    }

    // Update is called once per frame
    void Update()
    {
    }
    private void OnCollisionEnter2D(Collision2D hit)
    {
        if (hit.collider.tag.Contains("Danger") || hit.collider.tag.Contains("Object"))
        {
            // A value of 1 makes InGameUI.LevelFinishScript skip showing the finish panel.
            PlayerPrefs.SetInt("LevelFinish", 1);
            FindObjectOfType<SoundController>().Hit();
            Instantiate(prefab, gameObject.transform.position, Quaternion.identity);
            Invoke("Failed", 1);
            gameObject.SetActive(false);
        }
    }
    void Failed()
    {
        ingame.EmergencyFailed();
    }
}
