/*
 * Drives one arena fighter on a grid of half-unit cell centers. Awake registers it with
 * manager.instance, Start reads its stats from its object name, and each frame the animation blend
 * is smoothed and three skill cooldowns count down. Input scripts call rotate, move, idle and the
 * four bomb actions, and every bomb goes through PlaceBomb, which spawns a pooled Bomb, computes
 * its blast arms and merges its cells into the manager's dangerpos groups and their parallel timer
 * list. damager, dead, setsoul and Revive handle the plane shield, the short invulnerable window,
 * death and the translucent ghost state, and ControlLock blocks turning and moving while above
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//人物的部分组成

public class Character : MonoBehaviour
{
    /// <summary>
    /// Always a setpos result; Pickup compares it with an item's landing cell.
    /// </summary>
    public Vector3 pos;//人物的坐标
    /// <summary>
    /// Only 0 (idle) and 1 (walking) are set here; setblend feeds it to the animator each frame.
    /// </summary>
    private int blend;//动作的编号
    /// <summary>
    /// Direction index shared with rotate and setfx: 0 forward, 1 right, 2 back, 3 left.
    /// </summary>
    public int Facing;//角色人物的面向
    public Animator animator;//人物动作的类
    private AudioSource audiosource;//人物声音的类

    public int bomcount;//炸弹的普通数量
    public int farbomcount;//炸弹的技能数量
    /// <summary>
    /// Blast arm length in cells for each direction; pickups raise it by one at a time up to 5.
    /// </summary>
    public int bomlong;

    /// <summary>
    /// Raised by setsoul and gameover; any value above zero makes rotate and move return at once.
    /// </summary>
    public int ControlLock;

    /// <summary>
    /// Set true for one second after a hit in damager1.
    /// </summary>
    public bool IsWounded;//是否是无敌状态

    private Slider blood;//血量的UI

    /// <summary>
    /// Child anchor that the health bar prefab is parented to.
    /// </summary>
    private Transform bloodweizhi;

    private GameObject ice1;//冰冻效果

    /// <summary>
    /// Created hidden in Awake and shown only during the one-second invulnerable window.
    /// </summary>
    private GameObject wdgq;//效果的预设体

    public GameObject plane;//飞机效果的自身物品
    /// <summary>
    /// Spawned by setsoul and returned to the pool by Revive.
    /// </summary>
    private GameObject corp;//生成的尸体

    /// <summary>
    /// Divisor for the health bar fraction; Revive takes its own parameter of the same name and
    /// leaves this field unchanged.
    /// </summary>
    private int sm = 4;//血量上限

    public int Health = 4;//血量
    public float juspeed = 4f;//移动速度
    public float speed = 4f;//移动速度

    /// <summary>
    /// Slot 0 is setfire, 1 setelectric, 2 setice; each is set to 10 on use and counts down only
    /// while positive.
    /// </summary>
    public float[] SkillCooldowns = new float[3];//技能cd

    void Awake()
    {
        // manager.Awake assigns instance before setnpc, and AddComponent runs this Awake at once,
        // so main fills in creation order.
        manager.instance.main.Add(this);

        animator = transform.GetComponent<Animator>();
        audiosource = transform.GetComponent<AudioSource>();
        plane = transform.Find("plane").gameObject;//获取自己身上的飞机子物体

        wdgq = lizixg("wdqg", Vector3.up);//生成粒子
    }

    //类似于generate，生成粒子
    private GameObject lizixg(string na, Vector3 pos)
    {
        // Loads from Resources/lizi, parents the copy at the given local offset and hides it, so
        // callers keep an effect ready to toggle.
        GameObject prefab = Resources.Load("lizi/" + na) as GameObject;
        GameObject go = Instantiate(prefab);
        go.transform.SetParent(transform);
        go.transform.localPosition = pos;
        go.SetActive(false);

        return go;
    }

    // Start is called before the first frame update
    void Start()
    {
        setsx();//设置属性
        bloodxiangguang();//血量UI
    }

    //设置属性
    private void setsx()
    {
        // Snapping the spawn position gives pos a valid cell before any move. Stats depend on the
        // exact name set by manager.setnpc; any other name keeps zero bombs and zero arm length.
        pos = setpos(transform.position);//当前坐标位置
        //每个角色不同的属性
        if (name == "萌娃")
        {
            farbomcount = 5;
            bomcount = 4;
            bomlong = 3;
        }
        else if (name == "小茜")
        {
            farbomcount = 5;
            bomcount = 3;
            bomlong = 4;
        }
        else if (name == "小美")
        {
            farbomcount = 4;
            bomcount = 4;
            bomlong = 4;
        }
        else if (name == "叶叶")
        {
            farbomcount = 4;
            bomcount = 5;
            bomlong = 3;
        }
    }

    //生成血量UI
    private void bloodxiangguang()
    {
        // The bar follows the character because it sits under bloodweizhi at zero offset; blood is
        // its "sm" slider.
        bloodweizhi = transform.Find("bloodweizhi");
        GameObject prefab = Resources.Load("ui/blood") as GameObject;
        GameObject b = Instantiate(prefab);
        b.name = prefab.name;
        b.transform.SetParent(bloodweizhi);
        b.transform.localPosition = Vector3.zero;
        blood = b.transform.Find("sm").GetComponent<Slider>();//伸缩血条的UI
    }
    //血条跟随
    private void bloodguanliang()
    {
        // After death the bar is hidden and no longer updated.
        if (Health <= 0)
        { return; }
        // Copying the camera rotation keeps the bar facing the viewer.
        blood.transform.rotation = Camera.main.transform.rotation;//血条的位置
        // Scale grows with camera distance so the bar keeps a steady screen size: 15 units gives
        // 0.02, 30 units gives 0.04.
        float scale = 0.02f * Vector3.Distance(transform.position, Camera.main.transform.position) / 15f;
        blood.transform.localScale = new Vector3(scale, scale, scale);
        // The float cast avoids integer division; sm 4 and Health 3 give 0.75.
        blood.value = (float)Health / sm;//血条比值
    }

    // Update is called once per frame
    void Update()
    {
        setblend();
        jishi();
    }

    //动作 Blend变化，
    private void setblend()
    {
        // The 0.01 damp time eases Blend toward 0 or 1 instead of snapping.
        animator.SetFloat("Blend", blend, 0.01f, Time.deltaTime);
    }

    //冷却时间进行更新
    private void jishi()
    {
        // Each element goes by ref so the overload below decrements it in place.
        for (int i = 0; i < SkillCooldowns.Length; i++)
        {
            jishi(ref SkillCooldowns[i]);
        }
    }

    //类似于设置CD
    public void jishi(ref float timer)
    {
        // Stops once at or below zero, so a value may end slightly negative; callers only test for
        // <= 0.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
    }

    //人物旋转角度变化
    public void rotate(int direction)
    {
        // gameover clears this lock before turning the winner.
        if (ControlLock > 0)
        { return; }

        Facing = direction;
        // A yaw of 90 per step matches setfix directions: 0 faces +z, 1 +x, 2 -z, 3 -x.
        transform.rotation = Quaternion.Euler(0, 90 * direction, 0);
    }

    //人物移动
    public void move()
    {
        if (ControlLock > 0)
        { return; }

        // No walk animation while riding the plane.
        if (blend == 0 && plane.activeSelf == false)
        {
            blend = 1;//人物开始移动
        }

        pos = setpos(transform.position);//pos不断改变
        // Steps along the facing direction at speed units per second.
        Vector3 next = transform.position + transform.forward * Time.deltaTime * speed;
        // The step is allowed when it stays in the current cell, even if that cell is listed as
        // occupied, or when the next cell is in neither OccupiedPositions nor wallpos.
        Vector3 b = setpos(next);

        //  当人物坐标变化时候，只有这几种情况会允许改变
        if (b == pos || (!manager.instance.OccupiedPositions.Contains(b) && !manager.instance.wallpos.Contains(b)))
        {
            // Keeps the point within ±9.6 on both axes, so cell centers reach ±9.5.
            if (System.Math.Abs(next.x) <= 9.6 && System.Math.Abs(next.z) <= 9.6)
            {
                //人物坐标变化成功
                transform.position = next;
                pos = b;
            }
        }
    }

    //待机状态
    public void idle()
    {
        // Only a walking character is switched back; calling it while idle does nothing.
        if (blend == 1)
        { blend = 0; }
    }

    //设置人物坐标，如果是整数让人物坐标加上0.5
    public Vector3 setpos(Vector3 pos)
    {
        // Truncating toward zero, then adding or subtracting 0.5, maps a point to its cell center:
        // 2.7 gives 2.5, -2.7 gives -2.5, -0.3 gives -0.5. Exactly 0 also gives -0.5 because it is
        // not > 0. Y is always dropped to 0.
        float x = (int)pos.x;
        float z = (int)pos.z;

        if (pos.x > 0)
        { x += 0.5f; }
        else { x -= 0.5f; }

        if (pos.z > 0)
        { z += 0.5f; }
        else { z -= 0.5f; }

        return new Vector3(x, 0, z);
    }

    //人物面向
    public Vector3 setfx(int fx)
    {
        // Wrapping lets callers pass Facing - 1 or Facing + 1 directly.
        fx = ccfx(fx);//递归进行面向的判断
        Vector3 dir;
        if (fx == 0)
        {
            dir = Vector3.forward;
        }//1
        else if (fx == 1)
        {
            dir = Vector3.right;//2
        }
        else if (fx == 2)
        {
            dir = Vector3.back;//3
        }
        else { dir = Vector3.left; }//4

        return dir;
    }

    /// <summary>
    /// Adds or subtracts 4 until the index lies in 0-3: -1 becomes 3 and 5 becomes 1.
    /// </summary>
    private int ccfx(int fx)
    {
        if (fx < 0)
        {
            fx = ccfx(fx + 4);
        }
        else if (fx > 3)
        {
            fx = ccfx(fx - 4);
        }
        return fx;
    }

    //放炸弹  炸弹的技能按钮
    public void setbom()
    {
        // Dead characters can't act; setfire, setelectric and setice open with the same guard.
        if (Health <= 0) { return; }
        // Needs stock left and a cell not already in OccupiedPositions.
        if (bomcount > 0 && !manager.instance.OccupiedPositions.Contains(pos))
        {
            PlaySound("bom");//音效
            bomcount--;
            PlaceBomb(pos, false);
        }
    }

    //生成炸弹
    public void PlaceBomb(Vector3 pos, bool far)
    {
        // The bomb object sits half a unit above the cell center, but its danger cells and arms
        // are computed from the ground cell.
        GameObject go = manager.instance.Spawn(manager.instance.BombPrefab, pos + Vector3.up * 0.5f);
        Bomb bomscrpt = go.GetComponent<Bomb>();
        bomscrpt.main = this;
        bomscrpt.far = far;
        // setbompos edits the manager's shared danger groups and timers while working out the arm
        // lengths stored in bl.
        bomscrpt.bl = setbompos(ref manager.instance.dangerpos, ref manager.instance.timer, pos);
    }

    //设置炸弹长度
    public int[] setbompos(ref List<List<Vector3>> dangerpos, ref List<float> timer, Vector3 pos)
    {
        // Index order matches setfx (forward, right, back, left); fxbompos shortens an entry when
        // its arm leaves the arena.
        int[] bl = new int[] { bomlong, bomlong, bomlong, bomlong };//炸弹的长度，以及人物面向的四个方向
        List<Vector3> newbom = new List<Vector3>();

        // The first entry is the bomb cell itself, followed by each arm's cells.
        newbom.Add(pos);//放入炸弹的坐标

        //朝不同的方向生成一个炸弹
        newbom.AddRange(fxbompos(0, Vector3.forward, ref bl, pos));
        newbom.AddRange(fxbompos(1, Vector3.right, ref bl, pos));
        newbom.AddRange(fxbompos(2, Vector3.back, ref bl, pos));
        newbom.AddRange(fxbompos(3, Vector3.left, ref bl, pos));

        bool xk = false;//是否是连环炸弹
        int kind = 0;
        // dangerpos groups and timer entries share indexes, so every add or remove keeps both
        // lists aligned.
        for (int i = 0; i < dangerpos.Count; i++)//dangerpos为所有互相连接的炸弹
        {
            // The new bomb joins the first group whose danger cells already cover its cell and
            // shares that group's remaining countdown.
            if (dangerpos[i].Contains(pos))//dangerpos为加入的炸弹
            {
                if (xk == false)
                {
                    xk = true;
                    kind = i;//连环炸弹的编号
                    dangerpos[i].AddRange(newbom);//将炸弹放进了
                }
                else
                {
                    // A later group that also covers the cell is folded into the first one if some
                    // occupied cell lies in both it and the new blast. kind is always below i, so
                    // RemoveAt(i) leaves kind valid, and i-- revisits the shifted entry.
                    for (int j = 0; j < manager.instance.OccupiedPositions.Count; j++)
                    {
                        if (dangerpos[i].Contains(manager.instance.OccupiedPositions[j]) && newbom.Contains(manager.instance.OccupiedPositions[j]))
                        {
                            dangerpos[kind].AddRange(dangerpos[i]);
                            dangerpos.RemoveAt(i);
                            timer.RemoveAt(i);
                            i--;
                            break;
                        }
                    }
                }
            }
        }
        // An isolated bomb starts its own group with a three-second countdown that manager.dgjishi
        // lowers every frame.
        if (xk == false)
        {
            dangerpos.Add(newbom);
            timer.Add(3);//警告时间
        }
        return bl;
    }

    //放炸弹
    private List<Vector3> fxbompos(int index, Vector3 fx, ref int[] bl, Vector3 pos)
    {
        List<Vector3> newbom = new List<Vector3>();
        // Bomb at x 8.5 with bomlong 3 going right: 9.5 is kept, 10.5 exceeds 10, so bl[1] becomes
        // 1 and the arm has one cell.
        for (int i = 1; i < bomlong + 1; i++)
        {
            Vector3 newpos = pos + fx * i;
            if (System.Math.Abs(newpos.x) > 10 || System.Math.Abs(newpos.z) > 10)
            {
                bl[index] = i - 1;//设置炸弹长度
                break;
            }
            newbom.Add(newpos);
        }
        return newbom;
    }

    //设置技能的分裂状态
    public void setfire()
    {
        if (Health <= 0) { return; }
        // Needs the cooldown at or below zero and at least one skill bomb; the 10-second restart
        // is also the divisor mybutton uses for its cover.
        if (SkillCooldowns[0] <= 0 && farbomcount > 0)
        {
            SkillCooldowns[0] = 10;
            StartCoroutine(fenpi());
        }
    }

    //分裂
    private IEnumerator fenpi()
    {
        // The pooled fire effect shows at the character for 0.25 seconds, then goes back to the
        // pool.
        GameObject go = manager.instance.Spawn(manager.instance.fire, pos + Vector3.up * 0.5f);
        go.transform.rotation = transform.rotation;

        // Facing and cell are captured before the wait, so turning or moving afterward doesn't
        // bend the line.
        int bjfx = Facing;//获取人物面向
        Vector3 fupos = pos;

        yield return new WaitForSeconds(0.25f);
        manager.instance.store(go);
        // Starts five cells ahead and advances one cell per step: from (0.5, 0, 0.5) facing 1 it
        // covers x 5.5 through 9.5.
        fupos += setfx(bjfx) * 5;
        for (int i = 0; i < 5; i++)
        {
            if (farbomcount <= 0)
            { break; }
            // Occupied cells are skipped without spending stock, but the line still advances.
            if (!manager.instance.OccupiedPositions.Contains(fupos))//该坐标有无炸弹
            {
                farbomcount--;
                PlaceBomb(fupos, true);
            }
            yield return new WaitForSeconds(0.05f);
            fupos += setfx(bjfx);
        }
    }

    //闪电
    public void setelectric()
    {
        if (Health <= 0) { return; }
        if (SkillCooldowns[1] <= 0 && farbomcount > 0)
        {
            SkillCooldowns[1] = 10;
            StartCoroutine(fenpi1());
        }
    }

    //三个面移动路线
    private IEnumerator fenpi1()
    {
        GameObject go = manager.instance.Spawn(manager.instance.fire, pos + Vector3.up * 0.5f);
        go.transform.rotation = transform.rotation;

        int bjfx = Facing;
        Vector3 bjpos = pos + setfx(bjfx) * 5;

        yield return new WaitForSeconds(0.25f);
        manager.instance.store(go);

        // One bomb goes on each side of the target, then on the target and the two cells beyond
        // it. Facing 0 from (0.5, 0, 0.5) gives (-0.5, 0, 5.5) and (1.5, 0, 5.5), then z 5.5, 6.5
        // and 7.5 at x 0.5. bjfx - 1 wraps through ccfx.
        Vector3 fupos = bjpos + setfx(bjfx - 1);//n路线
        if (!manager.instance.OccupiedPositions.Contains(fupos))
        {
            farbomcount -= 1;
            this.PlaceBomb(fupos, true);
        }
        fupos = bjpos + setfx(bjfx + 1);
        if (!manager.instance.OccupiedPositions.Contains(fupos))
        {
            farbomcount -= 1;
            this.PlaceBomb(fupos, true);
        }
        for (int i = 0; i < 3; i++)
        {
            //循环结束，不生成炸弹
            if (farbomcount <= 0)
            { break; }
            yield return new WaitForSeconds(0.05f);

            fupos = bjpos + setfx(bjfx) * i;
            if (!manager.instance.OccupiedPositions.Contains(fupos))
            {
                farbomcount -= 1;
                PlaceBomb(fupos, true);
            }
        }
    }

    //冰冻
    public void setice()
    {
        if (Health <= 0) { return; }
        if (SkillCooldowns[2] <= 0 && farbomcount > 0)
        {
            SkillCooldowns[2] = 10;
            StartCoroutine(fenpi2());
        }
    }

    private IEnumerator fenpi2()
    {
        GameObject go = manager.instance.Spawn(manager.instance.fire, pos + Vector3.up * 0.5f);
        go.transform.rotation = transform.rotation;

        int bjfx = Facing;
        Vector3 bjpos = pos + setfx(bjfx) * 5;

        yield return new WaitForSeconds(0.25f);
        manager.instance.store(go);
        // Builds a line across the facing direction through the point five cells ahead, growing
        // one cell per side every 0.05 seconds; at i = 0 both offsets are zero, so both checks
        // test the center cell.
        for (int i = 0; i < 3; i++)
        {
            if (farbomcount <= 0)
            { break; }

            Vector3 fupos = bjpos + setfx(bjfx - 1) * i;
            if (!manager.instance.OccupiedPositions.Contains(fupos))
            {
                farbomcount -= 1;
                PlaceBomb(fupos, true);
            }
            fupos = bjpos + setfx(bjfx + 1) * i;
            if (!manager.instance.OccupiedPositions.Contains(fupos))
            {
                farbomcount -= 1;
                PlaceBomb(fupos, true);
            }

            yield return new WaitForSeconds(0.05f);
        }
    }

    //获取血量刷新血条
    private void LateUpdate()
    {
        // The bar is refreshed after every Update call of the frame.
        bloodguanliang();
    }

    //设置人物移动速度
    public void setspeed()
    {
        // The plane forces speed 8; otherwise the base juspeed applies, which shoes raise to 6.
        if (plane.activeSelf)
        { speed = 8; }
        else
        { speed = juspeed; }
    }

    //人物受伤
    public void damager()
    {
        StartCoroutine(damager1());
    }

    private IEnumerator damager1()
    {
        PlaySound("hit");//音效

        // The plane absorbs the hit: it is removed, the 0.2 lift from Pickup is undone and speed
        // falls back, with no health lost.
        if (plane.activeSelf)//飞机状态
        {
            plane.SetActive(false);
            transform.position -= Vector3.up * 0.2f;
            setspeed();
        }
        else
        {
            Health--;//人物血量--
            // Only the exact drop to 0 calls dead, so further hits don't repeat the death
            // handling.
            if (Health == 0)//人物死亡
            { dead(); }

            IsWounded = true;
            wdgq.SetActive(true);
            yield return new WaitForSeconds(1);
            wdgq.SetActive(false);
            IsWounded = false;
        }

    }

    //死亡
    private void dead()
    {
        // Removal comes before gameover so its count covers survivors only.
        manager.instance.main.Remove(this);
        manager.instance.gameover();
        blood.gameObject.SetActive(false);

        PlaySound("dead");
        animator.Play("dead");//动作
        // The local player stays on as a ghost; an AI body is pooled after a random whole number
        // of seconds from 5 to 599.
        if (manager.instance.playermain == this)
        {
            StartCoroutine(manager.instance.ShowResultPanel("结束"));
            StartCoroutine(setsoul());//太魂生成尸体
        }
        else
        {
            int delay = Random.Range(5, 600);
            manager.instance.store(gameObject, delay);
        }
    }

    //相互切换的过程中，设置动作
    private IEnumerator setsoul()
    {
        // Blocks rotate and move for the three seconds of the change.
        ControlLock++;
        yield return new WaitForSeconds(2);
        // The corpse prefab is found by the object name under Resources/hero/dead.
        GameObject go = Resources.Load("hero/dead/" + name) as GameObject;
        corp = manager.instance.Spawn(go, transform.position);
        corp.transform.rotation = transform.rotation;
        // The live body turns translucent at alpha 0.25 and plays the alive animation.
        setyinshen(0.25f);
        idle();
        animator.Play("alive");
        yield return new WaitForSeconds(1);
        ControlLock--;
    }

    private void setyinshen(float al)
    {
        // Every material under the body child is set to white with the given alpha, so any tint is
        // overwritten.
        Transform[] trarr = transform.Find("body").GetComponentsInChildren<Transform>();
        foreach (Transform tr in trarr)
        {
            Renderer r = tr.GetComponent<Renderer>();
            if (r && r.materials.Length > 0)
            {
                foreach (Material m in r.materials)
                {
                    m.color = new Color(1, 1, 1, al);
                }
            }
        }
    }

    //恢复生命，重新开始游戏
    public void Revive(int sm)
    {
        // ControlLock is left alone here; setsoul has already released it.
        manager.instance.store(corp);
        manager.instance.main.Add(this);
        blood.gameObject.SetActive(true);
        Health = sm;
        setyinshen(1);
    }

    //设置音效
    public void PlaySound(string na)
    {
        // One AudioSource plays every sound, so a new clip cuts off the one playing.
        audiosource.clip = Resources.Load("yinxiao/" + na) as AudioClip;
        audiosource.Play();
    }
}
