/*
 * Moves obj leftward each frame once this object is hit by a Danger-tagged collider, and hides obj
 * while cann is false, which Bullet sets when it explodes.
 */
using UnityEngine;

public class Cannon : MonoBehaviour
{
    public GameObject obj;
    public bool cann;
    public int speed = 10;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!cann)
        {
            obj.SetActive(false);
        }
        if (cann)
        {
            obj.SetActive(true);
            // Distance is per second: with speed 10 and a 0.02 s frame, obj moves 0.2 units.
            obj.transform.Translate(Vector3.left * Time.deltaTime * speed);
        }
    }
    private void OnCollisionEnter2D(Collision2D hit)
    {
        if (hit.collider.tag.Contains("Danger"))
        {
            cann = true;
        }
    }
}
