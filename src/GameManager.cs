/*
 * Turns each left click on a collider into a launch of the selected projectile from (0, -4, 0)
 * toward the clicked world point. Stone launches also queue that point for Blast, while fire
 * launches are destroyed after 0.6 seconds. FireEnable and StoneEnable switch between the two
 * modes, and the sf flag of InGameUI blocks all launches while set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameManager : MonoBehaviour
{

    public GameObject _stone, _fire;

    Vector3 finPos;
    Queue<Vector3> blasts = new Queue<Vector3>();
    RaycastHit2D hit;
    public bool stoneSelected, fireSelected;
    public int fir_num, sto_num;
    public int maxStones, maxFires, cur_stone, cur_Fires;
    public bool special;

    private InGameUI ingame;
    public GameObject pre;
    // Start is called before the first frame update
    void Start()
    {

        ingame = FindObjectOfType<InGameUI>();
        fir_num = maxFires;
        sto_num = maxStones;
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            // A zero-direction ray only tests what lies under the cursor, so clicks on empty space
            // launch nothing.
            hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

            if (hit.collider != null)
            {
                finPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                if (stoneSelected)
                {
                    // cur_stone rises on every stone click, even when nothing launches, so with
                    // maxStones 3 only the first three clicks fire; sto_num counts down but stops
                    // at zero and does not gate the launch.
                    cur_stone = cur_stone + 1;
                    if (sto_num > 0)
                    {
                        sto_num = sto_num - 1;

                    }
                    if (cur_stone <= maxStones && !ingame.sf)
                    {

                        FindObjectOfType<SoundController>().trans.Play();

                        GameObject _st;
                        _st = Instantiate(_stone, new Vector3(0, -4, 0), Quaternion.identity);
                        // Blast spawns pre at this launch's finPos 0.6 seconds later.
                        blasts.Enqueue(finPos);
                        // Every call uses the same delay and dequeues one point, so quick
                        // successive clicks still blast at their own points in click order.
                        Invoke("Blast", 0.6f);
                        _st.GetComponent<TestSiegeHeroBall>().finPos = finPos;
                    }

                }
                if (fireSelected)
                {
                    cur_Fires = cur_Fires + 1;
                    if (fir_num > 0)
                    {
                        fir_num = fir_num - 1;
                    }
                    if (cur_Fires <= maxFires && !ingame.sf)
                    {
                        GameObject _fi;
                        _fi = Instantiate(_fire, new Vector3(0, -4, 0), Quaternion.identity);
                        _fi.GetComponent<TestSiegeHeroBall>().finPos = finPos;
                        // Fire projectiles live for 0.6 seconds, the same delay a stone waits
                        // before its blast.
                        Destroy(_fi, 0.6f);
                    }
                }
            }

        }

        if (Input.GetMouseButtonUp(0))
        {
        }
    }

    public void FireEnable()
    {
        fireSelected = true;
        stoneSelected = false;
    }

    public void StoneEnable()
    {
        fireSelected = false;
        stoneSelected = true;
    }

    public void Blast()
    {
        // Each call pairs with one Enqueue made in Update, so the queue holds as many points as
        // there are pending Blast calls.
        Vector3 at = blasts.Dequeue();
        // The stored z from ScreenToWorldPoint is dropped and pre is placed at z 0.
        Instantiate(pre, new Vector3(at.x, at.y, 0), Quaternion.identity);
    }
}
