using UnityEngine;

public class Level30 : MonoBehaviour
{
    public Rigidbody2D rb;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Any contact tagged Danger or Object lifts all constraints, so the body stays fixed until
    /// something hits it.
    /// </summary>
    void OnCollisionEnter2D(Collision2D hit) {
        if (hit.collider.tag.Contains("Danger"))
        {
            rb.constraints = RigidbodyConstraints2D.None;
        }
        if (hit.collider.tag.Contains("Object"))
        {
            rb.constraints = RigidbodyConstraints2D.None;
        }
    }
}
