using UnityEngine;

public class Bomb : MonoBehaviour
{
    public Collider2D st_Coll, blastRad;
    public Effector2D pointEffect;
    public GameObject blast;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnCollisionEnter2D(Collision2D hit)
    {
        if (hit.collider.tag.Contains("Object") || hit.collider.tag.Contains("Danger"))
        {
            
            // Turning on the blast radius collider starts the explosion; nothing in this class
            // turns it off again.
            blastRad.enabled=true;
        }
        

    }
}
