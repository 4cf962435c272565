/*
 * Turns a ScrollRect into a four-way joystick for the player's Character. Each drag snaps the
 * handle 50 units along whichever axis moved farther and turns the character that way. While the
 * handle is off center, Update moves the character every frame; releasing recenters the handle and
 * sets the character idle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class myjoystick : ScrollRect
{
    public Character main;

    private void Awake()
    {
        main = manager.instance.playermain;
    }

    //技能摇杆的方法
    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);

        Vector2 newv2 = content.anchoredPosition;//按钮连杆可以拖拽的通道
        Vector2 vec = newv2;

        // Dragging to (30, -40): y is larger and negative, so the handle goes to (0, -50) and the
        // character faces 2. When both axes are equal, the handle stays where it was dragged and
        // the character doesn't turn.
        if (Mathf.Abs(vec.x) > Mathf.Abs(vec.y))//x方向的距离大于y轴方向的距离
        {
            if (vec.x > 0)
            {
                newv2 = new Vector2(50, 0);
                main.rotate(1);//人物向右
            }
            else
            {
                newv2 = new Vector2(-50, 0);
                main.rotate(3);//人物向左
            }
        }
        else if (Mathf.Abs(vec.y) > Mathf.Abs(vec.x))
        {
            if (vec.y > 0)
            {
                newv2 = new Vector2(0, 50);
                main.rotate(0);//人物向上
            }
            else
            {
                newv2 = new Vector2(0, -50);
                main.rotate(2);//人物向下
            }
        }

        this.SetContentAnchoredPosition(newv2);//设置人物向某一个方向
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        //角色动作变成待机状态
        main.idle();
        //改变摇杆的存储状态
        this.SetContentAnchoredPosition(Vector2.zero);
    }

    private void Start()
    {
        
    }
    private void Update()
    {
        if (content.anchoredPosition != Vector2.zero)
        {
            main.move();
        }
    }
}
