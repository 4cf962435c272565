/*
 * Makes a dropped item fall to the cell three units below where it appears, and gives its effect
 * to the first living character standing on that cell. OnEnable runs on each reuse from the
 * manager's pool: it records the landing cell in PickupPositions and starts a ten-second expiry.
 * Update moves the item down, applies an effect chosen by the clone's name, then returns the item
 * to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//掉落物品
public class Pickup : MonoBehaviour
{
    private Vector3 airpos;
    private void OnEnable()
    {
        // store deactivates the item, which also ends this coroutine, so a collected item is not
        // stored again at expiry.
        StartCoroutine(des());//销毁的过程中，忽然接触
    }

    //让技能掉落物品的下落
    private IEnumerator des()
    {
        // Drops three units below the spawn height; airdrops spawn three units above a cell, so they land on it.
        airpos = transform.position - Vector3.up * 3;
        manager.instance.PickupPositions.Add(airpos);

        yield return new WaitForSeconds(10);//替异常的选择，如果玩家没有接触技能物品，则技能物品会慢慢的消失

        manager.instance.store(gameObject);
        manager.instance.PickupPositions.Remove(airpos);
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //让技能物品执行下落操作

        if (transform.position != airpos)
        {
            // Falls at five units per second. Collection doesn't wait for landing, since only the
            // character's cell is compared.
            transform.position = Vector3.MoveTowards(transform.position, airpos, Time.deltaTime * 5);
        }
        //改变角色的状态
        for (int i = 0; i < manager.instance.main.Count; i++)
        {
            // When several characters share the cell, the first in main order gets the item.
            if (manager.instance.main[i].pos == airpos)//物品落到地面之后，玩家恰巧走过来
            {
                manager.instance.main[i].PlaySound("get");
                // The names end in (Clone) because Instantiate names copies that way.
                if (name == "plane(Clone)")
                {
                    if (manager.instance.main[i].plane.activeSelf == false)
                    {
                        //角色的飞行状态
                        manager.instance.main[i].plane.SetActive(true);
                        // damager1 undoes this lift when the plane absorbs a hit.
                        manager.instance.main[i].transform.position += Vector3.up * 0.2f;
                        manager.instance.main[i].idle();
                        manager.instance.main[i].setspeed();
                    }
                }
                else if (name == "shoes(Clone)")
                {
                    // Shoes set the base speed to 6 once; a second pair changes nothing.
                    if (manager.instance.main[i].juspeed != 6)
                    {
                        manager.instance.main[i].juspeed = 6;
                        manager.instance.main[i].setspeed();
                    }
                }
                else if (name == "water(Clone)")
                {
                    // Arm length rises by one up to 5; bomb stocks rise by one up to 15.
                    if (manager.instance.main[i].bomlong < 5)
                        { manager.instance.main[i].bomlong++; }
                }
                else if (name == "farpp(Clone)")
                {
                    if (manager.instance.main[i].farbomcount < 15)
                        { manager.instance.main[i].farbomcount++; }
                }
                else if (name == "pp(Clone)")
                {
                    if (manager.instance.main[i].bomcount < 15)
                        { manager.instance.main[i].bomcount++; }
                }
                // The item is used up even when the effect was already capped.
                manager.instance.store(gameObject);
                manager.instance.PickupPositions.Remove(airpos);
                break;
            }
        }
    }
}
