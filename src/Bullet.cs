/*
 * When this object first touches anything whose tag contains "Danger", it spawns pre at the struck
 * object's position, plays the bomb sound and switches off the Cannon found at Start.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public GameObject pre;
    public bool blast;
    SpriteRenderer sp;
    Cannon cn;
    // Use this for initialization
    void Start()
    {
        blast = true;
        sp = FindObjectOfType<SpriteRenderer>();
        cn = FindObjectOfType<Cannon>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnCollisionEnter2D(Collision2D hit)
    {
        if (blast == true && hit.collider.tag.Contains("Danger"))
        {
            Instantiate(pre, hit.transform.position, Quaternion.identity);
            FindObjectOfType<SoundController>().bomb.Play();
            cn.cann = false;
            cn.gameObject.SetActive(false);
            // Clearing the flag makes any later Danger collision do nothing.
            blast = false;
        }
    }

}
