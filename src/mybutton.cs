/*
 * Binds a skill button to the player's Character by its parent's name: 0 drops a bomb, 1 fire, 2
 * electric, any other name ice. Each frame it shows the remaining stock for buttons 0, 1 and 3 and
 * draws the cover image: on or off for bombs, and for skills full when out of stock or filled by
 * the share of the 10-second cooldown left. A click runs the bound action.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class mybutton : MonoBehaviour, IPointerClickHandler
{
    private Character main;
    private int cx;
    private UnityEngine.Events.UnityAction action;
    private Image zhezhao;
    private Text gs;

    private void Awake()
    {
        // playermain must already be set; manager.set calls setplayer before setui.
        main = manager.instance.playermain;
        if (transform.parent.name == "0")
        {
            cx = 0;
            action = main.setbom;
            gs = transform.Find("gs").GetComponent<Text>();
        }
        else if (transform.parent.name == "1")
        {
            cx = 1;
            action = main.setfire;
            gs = transform.Find("gs").GetComponent<Text>();
        }
        else if (transform.parent.name == "2")
        {
            cx = 2;
            action = main.setelectric;
        }
        else
        {
            cx = 3;
            action = main.setice;
            gs = transform.Find("gs").GetComponent<Text>();
        }
        zhezhao = transform.Find("skillzhezhao").GetComponent<Image>();
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        setskillcd();
    }
    //技能按钮
    private void setskillcd()
    {
        if (cx == 0)
        {
            gs.text = main.bomcount.ToString();
            if (main.bomcount > 0)
            {
                if (zhezhao.gameObject.activeSelf)
                { zhezhao.gameObject.SetActive(false); }
            }
            else
            {
                if (zhezhao.gameObject.activeSelf == false)
                {
                    zhezhao.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Button 2 has no count text, so only its cooldown covers it.
            if (cx == 1 || cx == 3)
            {
                gs.text = main.farbomcount.ToString();
                if (main.farbomcount <= 0)
                {
                    zhezhao.fillAmount = 1;
                    return;
                }
            }
            //技能的冷却时间
            if (main.SkillCooldowns[cx - 1] > 0)
            {
                // Button cx reads slot cx - 1; 4 seconds left fills 0.4.
                zhezhao.fillAmount = main.SkillCooldowns[cx - 1] / 10;
            }
            else
            {
                zhezhao.fillAmount = 0;
            }
        }
    }

    //实现按钮事件
    public void OnPointerClick(PointerEventData eventData)
    {
        action();
    }
}
