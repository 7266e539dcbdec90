using System.Collections.Generic;
using UnityEngine;

public class Disable : MonoBehaviour
{
    public GameObject a;
    public List<GameObject> fragments = new List<GameObject>();
    private Explodable _exp;
    // Start is called before the first frame update
    void Start()
    {
        _exp = GetComponent<Explodable>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        Invoke("OffCollider", 1);
    }
    private void Off()
    {
        this.gameObject.SetActive(false);
    }

    void OffCollider()
    {
        // Only pieces 0.5 units wide or narrower are hidden, two seconds after this check, so
        // three seconds after enabling.
        if (GetComponent<Collider2D>().bounds.size.x <=0.5f)
        {
            Invoke("Off", 2);
        }

    }
}
