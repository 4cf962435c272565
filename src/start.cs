/*
 * Runs the title screen. The start button works only while its label reads 开始游戏, then changes the
 * label so further clicks do nothing. It then uncovers four portraits one at a time with random
 * pauses and loads the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class start : MonoBehaviour
{
    private Text ts;//获取文字信息
    private Transform tx;//获取每一个人物头像的位置

    //开始游戏完成切换玩法过程
    // Start is called before the first frame update
    void Start()
    {
        ts = transform.Find("start/ts").GetComponent<Text>();
        tx = transform.Find("tx");

        //实现按钮事件
        transform.Find("start").GetComponent<Button>().onClick.AddListener(startgame);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void startgame()
    {
        if (ts.text == "开始游戏")
        {
            //切换角色
            StartCoroutine(togame());
        }
    }

    //为了实现切换角色的过程
    private IEnumerator togame()
    {
        ts.text = "正在进入";//游戏文字信息改变
        tx.gameObject.SetActive(true);
        for (int i = 0; i < 4; i++)
        {
            xs(i.ToString());
            // Both arguments are ints, so timer is a whole number from 0 to 9 and each pause lasts
            // 0 to 0.9 seconds.
            float timer = UnityEngine.Random.Range(0, 10);
            yield return new WaitForSeconds(timer * 0.1f);
        }
        SceneManager.LoadScene("game");//跳转到游戏界面
    }

    private void xs(string na)
    {
        // Hiding a portrait's zhezhao child reveals it; the children are named 0 to 3.
        tx.Find(na + "/zhezhao").gameObject.SetActive(false);
    }
}
