using UnityEngine;

public class Help : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Hides itself once any object tagged Lefelfinish exists in the scene.
        if(GameObject.FindGameObjectsWithTag("Lefelfinish").Length > 0)
        {
            gameObject.SetActive(false);
        }
    }
}
