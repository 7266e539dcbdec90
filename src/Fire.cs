/*
 * Burns a clicked object: when fire is selected and fires remain, after 0.4 seconds the sprite
 * turns black, prefab is shown and the fire sound plays, and 1.5 seconds later the sound stops and
 * this object deactivates.
 */
using UnityEngine;
using UnityEngine.UI;
public class Fire : MonoBehaviour
{
    private SpriteRenderer _sprite;
    private Color newColor;
    public GameObject prefab;
    private GameManager gm;
    // Start is called before the first frame update
    void Start()
    {
        gm=FindObjectOfType<GameManager>();
        _sprite = GetComponent<SpriteRenderer>();
        newColor = Color.black;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    

    void OnMouseDown()
    {
        if (gm.fireSelected && gm.fir_num > 0)
        {
            Invoke("ChangeColor", 0.4f);
        }
        
    }

    

    void ChangeColor()
    {
        _sprite.color = newColor;
        prefab.SetActive(true);
        FindObjectOfType<SoundController>().fire.Play();
        // ObjectOff stops the same fire AudioSource started here, so the sound lasts about 1.5
        // seconds.
        Invoke("ObjectOff", 1.5f);
    }

    void ObjectOff()
    {
        FindObjectOfType<SoundController>().fire.Stop();
        this.gameObject.SetActive(false);
    }
}
