/*
 * On the first collision with a Danger- or Object-tagged collider, spawns prefab at the player's
 * position and deactivates player 0.3 seconds later, playing the hit sound only if over 1.3
 * seconds have passed since the last one.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public GameObject player;
    public GameObject prefab;
    bool dead;

    SoundController s;

    float timeDelay = 1.3f;
    float currentTime;
    // Start is called before the first frame update
    void Start()
    {
        s = FindObjectOfType<SoundController>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter2D(Collision2D hit) {
        if (hit.collider.tag.Contains("Danger") || hit.collider.tag.Contains("Object") ){
            
            // dead is only ever set to true here, so later collisions spawn nothing more.
            if (dead == false)
            {

                Instantiate(prefab, player.transform.position, Quaternion.identity);
                dead = true;
                // currentTime starts at 0, so a hit within the first 1.3 seconds after level load
                // is silent.
                if (Time.timeSinceLevelLoad - currentTime > timeDelay)
                {
                    FindObjectOfType<SoundController>().Hit();
                    currentTime = Time.timeSinceLevelLoad;

                }
                Invoke("Call", 0.3f);
                
            }

        }

    }

    void Call()
    {
        player.SetActive(false);
    }
}
