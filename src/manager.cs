/*
 * Central singleton that the other scripts reach through manager.instance. Awake loads shared
 * prefabs and creates the four characters. Update moves the camera forward until it reaches z -20,
 * then once assigns a random character to the player and the rest to AI, builds the UI and starts
 * airdrops every ten seconds. It also holds the shared grid lists, the danger groups with their
 * parallel countdowns and a name-keyed object pool used through Spawn and store, and it ends the
 * match when one character remains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

//存储每一个玩家的物理位置
public class plpos
{
    /// <summary>
    /// Position and timing data for one player; its fields are not used.
    /// </summary>
    public int CellX;//当前所在位置
    public List<int>[] allfx;
    public float timer;
}
//管理人物之间的交集
//管理人
public class manager : MonoBehaviour
{
    //目的为了便于调取方法和属性
    public static manager instance;//静态变量不用实例化类，可以直接使用manager.instance调用

    public GameObject BombPrefab;//预设体传给炸弹
    public GameObject fire;
    public GameObject wall;

    private GameObject airplane;

    /// <summary>
    /// Character.move refuses to enter these cells.
    /// </summary>
    public List<Vector3> wallpos = new List<Vector3>();//判断玩家是否可以移动

    /// <summary>
    /// Bomb actions and Character.move refuse cells listed here.
    /// </summary>
    public List<Vector3> OccupiedPositions = new List<Vector3>();
    public List<Bomb> ActiveBombs = new List<Bomb>();
    public List<List<Vector3>> dangerpos = new List<List<Vector3>>();//显示每个炸弹的长度，实现连环炸弹的目的
    public List<float> timer = new List<float>();//每个炸弹爆炸的时间

    /// <summary>
    /// Characters still alive; dead removes them and Revive adds them back.
    /// </summary>
    public List<Character> main = new List<Character>();//真正意义上的人物的属性
    public Character playermain;//玩家进入游戏

    public List<Vector3> PickupPositions = new List<Vector3>();//掉落物体位于mape中X轴与Y轴的位置

    private GameObject ui;//游戏界面生成在中央
    /// <summary>
    /// Hidden objects waiting for reuse, keyed by the name a clone of their prefab carries.
    /// </summary>
    public Dictionary<string, List<GameObject>> PrefabPool = new Dictionary<string, List<GameObject>>();//储存人物粒子容器


    //重复利用物体为了优化技能效果
    public GameObject Spawn(GameObject go, Vector3 pos)//获取物体生成物体
    {
        // Instantiate appends (Clone), the name store files copies under: a prefab named bom is
        // looked up as bom(Clone).
        string gg = go.name + "(Clone)";
        GameObject gogo;
        if (PrefabPool.ContainsKey(gg) && PrefabPool[gg].Count > 0)//如果字段存储此个物体，并且物体生成的数量大于0
        {
            // Reuses the oldest stored copy and reactivates it at the new position.
            gogo = PrefabPool[gg][0];//获取当前炸弹的空间信息
            PrefabPool[gg].RemoveAt(0);

            //调整设置空间信息
            gogo.transform.position = pos;
            gogo.SetActive(true);
        }
        else
        {
            // The prefab's position is set first so the clone is created at pos.
            go.transform.position = pos;
            gogo = Instantiate(go);//直接实例化出该物体
        }

        return gogo;
    }

    //重复利用物体为了优化技能效果
    public void store(GameObject gogo)//储存物体
    {
        // Any object is filed under its current name and hidden; Spawn hands it back only if that
        // name equals a prefab name plus (Clone).
        string gg = gogo.name;
        if (!PrefabPool.ContainsKey(gg))
        {
            //按 键-值对存储数据
            PrefabPool[gg] = new List<GameObject>();//List<GameObject>() 泛型
        }
        PrefabPool[gg].Add(gogo);//添加元素
        gogo.SetActive(false);//隐藏此炸弹
    }

    //多长时间删除，执行储存操作
    public void store(GameObject go, float timer)
    {
        StartCoroutine(store1(go, timer));
    }

    private IEnumerator store1(GameObject go, float timer)
    {
        yield return new WaitForSeconds(timer);
        store(go);
    }

    void Awake()
    {
        // Set before setnpc, because each new Character registers here during AddComponent.
        instance = this;//实现类与类之间的传递信息

        BombPrefab = Resources.Load("lizi/bom") as GameObject;
        fire = Resources.Load("lizi/fire") as GameObject;
        wall = Resources.Load("wall") as GameObject;
        airplane = Resources.Load("airplane") as GameObject;

        //生成AI
        setnpc("萌娃");
        setnpc("小茜");
        setnpc("小美");
        setnpc("叶叶");
    }

    //设置角色
    private void set()
    {
        // setplayer runs first so playermain exists before the UI is built; mybutton and
        // myjoystick read it in Awake.
        setplayer();//设置角色
        setui();//设置当游戏结束人物胜利UI

        // setairdrop is invoked by name right away and every 10 seconds after.
        InvokeRepeating("setairdrop", 0, 10);//空投
    }

    private void setnpc(string na)
    {
        GameObject prefab = Resources.Load("hero/alive/" + na) as GameObject;
        GameObject go = Instantiate(prefab);
        // This name decides the stats in Character.setsx and the corpse prefab.
        go.name = na;
        //生成角色，赋予人物脚本
        go.AddComponent<Character>();
    }

    private void setplayer()
    {
        //随机一个人
        int index = UnityEngine.Random.Range(0, main.Count);
        for (int i = 0; i < main.Count; i++)//0,1,2,3
        {
            if (index == i)
            {
                //新增player脚本
                main[i].gameObject.AddComponent<player>();
            }
            else
            {
                //新增ai脚本
                main[i].gameObject.AddComponent<AiControl>();
            }
        }
    }

    private void setui()
    {
        GameObject prefab = Resources.Load("ui/ui") as GameObject;
        // The end button loads the start scene.
        ui = Instantiate(prefab);
        //生成界面的结束
        ui.transform.Find("结束").GetComponent<Button>().onClick.AddListener(jieshu);
    }


    //技能的空投
    private void setairdrop()
    {
        // Stops once one or no character remains.
        if (main.Count <= 1)//如果人物的数量小于或等于1时
        { return; }

        for (int i = 0; i < 4; i++)
        {
            // Four airplane copies appear at (0, 5, 0) each time.
            Spawn(airplane, Vector3.up * 5);
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        dgjishi();

        setsj();
    }

    private bool jz;//是否完成摄像机聚焦

    //摄像机聚焦
    private void setsj()
    {
        if (jz)//不再聚焦
        { return; }

        // At 10 units per second, a camera at z -30 arrives in one second; jz then stays true, so
        // set runs once.
        if (Camera.main.transform.position.z < -20)
        {
            //聚焦不断逼近人物
            Camera.main.transform.position += Vector3.forward * Time.deltaTime * 10;
        }
        else
        {
            jz = true;//聚焦
            set();//设置人物
        }
    }

    //炸弹的警示区域 
    private void dgjishi()
    {
        // Each entry belongs to the dangerpos group at the same index.
        for (int i = 0; i < timer.Count; i++)
        {
            //多个炸弹样每个炸弹减少时间
            timer[i] -= Time.deltaTime;
        }
    }

    //当游戏结束之后人物的位置，和胜利人物的属性
    public void gameover()
    {
        if (main.Count == 1)//人物生成数量等于1，游戏结束
        {
            // The lock is cleared so rotate(2) can turn the winner toward -z, then locked again.
            main[0].ControlLock = 0;
            main[0].rotate(2);
            main[0].ControlLock++;
            main[0].animator.Play("win");
            // The end panel and the win or lose panel both appear after two seconds.
            StartCoroutine(ShowResultPanel("结束"));
            if (main[0] == playermain)//胜利的人物等于当前场景的人物
            {
                playermain.PlaySound("winner");//音效
                StartCoroutine(ShowResultPanel("胜利"));
            }
            else
            {
                playermain.PlaySound("defeat");//音效
                StartCoroutine(ShowResultPanel("失败"));
            }
            // Removing the winner empties main, so gameover can't trigger twice and airdrops stop.
            main.RemoveAt(0);
        }
    }

    public IEnumerator ShowResultPanel(string na)//人物胜利失败的图标
    {
        yield return new WaitForSeconds(2);
        ui.transform.Find(na).gameObject.SetActive(true);
    }

    private void jieshu()
    {
        SceneManager.LoadScene("start");//场景切换到start场景
    }
}
