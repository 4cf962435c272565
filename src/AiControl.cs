/*
 * Moves a computer-run Character one cell at a time. Update snaps the position to a cell and calls
 * think only when the cell or its danger state changes, or when move leaves the position
 * unchanged; otherwise each frame just calls move again. think reads the walls, bomb cells, danger
 * groups, characters and pickups kept on manager.instance, then flees, bombs or casts at a
 * character, or heads for the nearest pickup. qu turns the chosen direction list into rotate or
 * idle.
 */
using System.Collections.Generic;
using UnityEngine;

//电脑控制的人物
public class AiControl : MonoBehaviour
{
    private Character main;
    /// <summary>
    /// Vector3.up has y 1, while setpos gives cells at y 0, so the first Update always thinks.
    /// </summary>
    private Vector3 cell = Vector3.up;//上一次所在的格子，开始时不是任何格子
    private bool weixian;//上一次是否在危险区域
    private bool zou;//是否在走

    private void Awake()
    {
        main = transform.GetComponent<Character>();
    }

    // Update is called once per frame
    void Update()
    {
        // A dead character, or one locked by the game, stays still.
        if (main.Health <= 0 || main.ControlLock > 0)
        { return; }

        // Thinks again on entering a new cell, when danger comes or goes, and when blocked.
        Vector3 now = main.setpos(transform.position);
        if (now != cell || danger(now) != weixian)
        { think(now); }

        if (zou)
        {
            Vector3 old = transform.position;
            main.move();
            if (transform.position == old)
            { think(now); }
        }
    }

    //选择下一步
    private void think(Vector3 now)
    {
        cell = now;
        weixian = danger(now);
        List<int> kong = new List<int>();//能走的方向
        List<int> an = new List<int>();//能走并且安全的方向
        for (int i = 0; i < 4; i++)
        {
            Vector3 b = now + main.setfx(i);
            // Cell centres lie on half units, so |x| < 10 admits -9.5 to 9.5. Cells in
            // OccupiedPositions, where bombs register, and in wallpos are not entered.
            if (Mathf.Abs(b.x) < 10 && Mathf.Abs(b.z) < 10 && !manager.instance.OccupiedPositions.Contains(b) && !manager.instance.wallpos.Contains(b))
            {
                kong.Add(i);
                if (!danger(b))
                { an.Add(i); }
            }
        }

        if (weixian)
        {
            //躲开炸弹
            qu(an.Count > 0 ? an : kong, now, now);
            return;
        }

        foreach (Character c in manager.instance.main)
        {
            if (c == main)
            { continue; }
            Vector3 d = c.pos - now;
            // In line within the blast: bomb it, then flee.
            if (main.bomcount > 0 && ((d.x == 0 && Mathf.Abs(d.z) <= main.bomlong) || (d.z == 0 && Mathf.Abs(d.x) <= main.bomlong)))
            {
                main.setbom();
                // setbom makes the own cell dangerous, so the inner think takes the flee branch
                // above and returns without recursing again.
                if (danger(now))
                {
                    think(now);
                    return;
                }
            }
            // About five cells ahead, where the skills land.
            if (Vector3.Distance(c.pos, now + main.setfx(main.Facing) * 5) <= 1)
            {
                if (main.SkillCooldowns[0] <= 0) { main.setfire(); }
                else if (main.SkillCooldowns[1] <= 0) { main.setelectric(); }
                else { main.setice(); }
            }
        }

        //去捡最近的物品，否则在安全的格子里随便走
        Vector3 mubiao = now;
        foreach (Vector3 p in manager.instance.PickupPositions)
        {
            // The first pickup is taken unconditionally because mubiao still equals now. A pickup
            // lying on the own cell therefore reads as no target.
            if (mubiao == now || Vector3.Distance(p, now) < Vector3.Distance(mubiao, now))
            { mubiao = p; }
        }
        qu(mubiao == now ? an : kong, now, mubiao);
    }

    //朝目标走一格，没有目标时随机
    private void qu(List<int> fx, Vector3 now, Vector3 mubiao)
    {
        // Example: from (0.5,0,0.5) to (2.5,0,0.5), only the +x step brings the distance down,
        // from 2 to 1, so it alone remains. If no step gets closer, all given directions stay.
        List<int> jin = fx.FindAll(i => Vector3.Distance(now + main.setfx(i), mubiao) < Vector3.Distance(now, mubiao));
        if (jin.Count > 0)
        { fx = jin; }
        zou = fx.Count > 0;
        if (zou)
        { main.rotate(fx[Random.Range(0, fx.Count)]); }
        else
        { main.idle(); }
    }

    private bool danger(Vector3 p)
    {
        return manager.instance.dangerpos.Exists(z => z.Contains(p));
    }
}
