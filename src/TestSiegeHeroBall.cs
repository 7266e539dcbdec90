using UnityEngine;

/// <summary>
/// The thrown stone or fire ball: flies from where GameManager makes it to finPos, the clicked point,
/// and stops there half a second later, before the blast appears.
/// </summary>
public class TestSiegeHeroBall : MonoBehaviour
{
    public Vector3 finPos;
    float flightTime = 0.5f, flown;
    Vector3 startPos;

    void Start()
    {
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        flown = flown + Time.deltaTime;
        transform.position = Vector3.Lerp(startPos, finPos, flown / flightTime);
    }
}
