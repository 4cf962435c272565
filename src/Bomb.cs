using System.Collections.Generic;
using UnityEngine;

//炸弹
public class Bomb : MonoBehaviour
{
    public Character main;//放炸弹的人物
    public bool far;//是否是技能炸弹
    public int[] bl;//炸弹四个方向的长度

    private Vector3 pos;//炸弹所在的格子

    private void OnEnable()
    {
        // Registered at once, so setbom, the skills and move see the cell in the same frame.
        pos = transform.position - Vector3.up * 0.5f;
        manager.instance.OccupiedPositions.Add(pos);
        manager.instance.ActiveBombs.Add(this);
    }

    // Update is called once per frame
    void Update()
    {
        List<List<Vector3>> dangerpos = manager.instance.dangerpos;
        for (int i = 0; i < dangerpos.Count; i++)
        {
            //倒计时结束，整组炸弹一起爆炸
            if (manager.instance.timer[i] <= 0 && dangerpos[i].Contains(pos))
            {
                baozha(dangerpos[i]);
                return;
            }
        }
    }

    //一组炸弹爆炸
    private void baozha(List<Vector3> zu)
    {
        foreach (Bomb b in manager.instance.ActiveBombs.ToArray())
        {
            if (zu.Contains(b.pos))
            { b.zha(); }
        }
        foreach (Character c in manager.instance.main.ToArray())
        {
            if (zu.Contains(c.pos) && !c.IsWounded)
            { c.damager(); }
        }
        // Groups that no longer hold a bomb go, with their timers, so the lists stay aligned.
        for (int i = manager.instance.dangerpos.Count - 1; i >= 0; i--)
        {
            if (!manager.instance.OccupiedPositions.Exists(manager.instance.dangerpos[i].Contains))
            {
                manager.instance.dangerpos.RemoveAt(i);
                manager.instance.timer.RemoveAt(i);
            }
        }
    }

    //单个炸弹爆炸
    private void zha()
    {
        fire(pos);
        for (int i = 0; i < 4; i++)
        {
            for (int j = 1; j <= bl[i]; j++)
            { fire(pos + main.setfx(i) * j); }
        }
        manager.instance.OccupiedPositions.Remove(pos);
        manager.instance.ActiveBombs.Remove(this);
        manager.instance.store(gameObject);
        //普通炸弹还给人物
        if (!far)
        { main.bomcount++; }
    }

    //爆炸的火焰
    private void fire(Vector3 p)
    {
        GameObject go = manager.instance.Spawn(manager.instance.fire, p + Vector3.up * 0.5f);
        manager.instance.store(go, 0.5f);
    }
}
