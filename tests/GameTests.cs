/*
 * Plays the game headless through Program.Do, using the same typed commands the example host
 * reads, and checks the results through GameObject.Find, Character fields and manager.instance.
 * Begin seeds UnityEngine.Random and walks through the splash and start screens into the game
 * scene. Game then waits until the characters exist and locks the computer-run ones, so each test
 * places characters, sets stats by hand and advances time with wait. Every test starts from
 * Program.Load, which rebuilds the scene from the first entry of the build order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Read anew at each use, since every game scene builds its own manager object.
    /// </summary>
    private static manager m => manager.instance;

    private static void Do(string line) => Program.Do(line);

    // From the splash through the start screen until the game scene is loaded.
    private static void Begin(int seed)
    {
        // Seeding before Load makes the random choices repeat; the names and numbers expected
        // below hold for seed 1.
        UnityEngine.Random.InitState(seed);
        Program.Load();
        Do("send splash NextLevel");
        // The start scene is in place by the end of the next frame, and the rest of the 0.1 s lets
        // its scripts start before the click.
        Do("wait 0.1");
        Do("click start");
        // Polls one frame at a time, since the start screen loads the game only after its own
        // delay.
        while (Application.loadedLevel != 2)
        { Do("wait 0.02"); }
    }

    // A started game with the AI characters held still; returns the player.
    private static Character Game(int seed = 1)
    {
        Begin(seed);
        // The setup test shows the player is still unset at 0.5 s but set by 1.1 s, so 1.2 s is
        // past it.
        Do("wait 1.2");
        // AiControl.Update returns while ControlLock is above zero, so these characters stand
        // still until a test lowers it.
        Others(m.playermain).ForEach(c => c.ControlLock++);
        return m.playermain;
    }

    private static List<Character> Others(Character me) => m.main.Where(c => c != me).ToList();

    private static void Put(Character c, float x, float z)
    {
        c.transform.position = new Vector3(x, 0, z);
        // pos is set too, because bombs and the AI read the cell from pos, not from the transform.
        c.pos = c.transform.position;
    }

    private static float Fill(string button) => GameObject.Find(button + "/skill/skillzhezhao").GetComponent<Image>().fillAmount;

    private static float Blood(Character c) => c.transform.Find("bloodweizhi/blood/sm").GetComponent<Slider>().value;

    [Fact]
    public void SplashLoadsTheStartScreen()
    {
        Program.Load();
        Do("send splash NextLevel");
        // A load asked for during a frame happens at its end, so one frame suffices.
        Do("wait 0.02");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("开始游戏", GameObject.Find("start/ts").GetComponent<Text>().text);
    }

    [Fact]
    public void StartScreenUncoversThePortraitsThenLoadsTheGame()
    {
        Program.Load();
        Do("send splash NextLevel");
        Do("wait 0.1");
        Do("click start");
        Assert.Equal("正在进入", GameObject.Find("start/ts").GetComponent<Text>().text);
        // Find sees only active objects: the first cover is hidden while the fourth is still
        // shown.
        Assert.Null(GameObject.Find("tx/0/zhezhao"));
        Assert.NotNull(GameObject.Find("tx/3/zhezhao"));
        Do("wait 4");
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void GameSetupMakesFourCharactersPansTheCameraAndGivesOneToThePlayer()
    {
        Begin(1);
        Do("wait 0.5");
        // The camera is built at z -30 and has reached about -25 half a second in.
        Assert.InRange(Camera.main.transform.position.z, -25.1f, -24.9f);
        Assert.Null(m.playermain);
        Do("wait 0.6");
        // Each entry is name, bomcount, farbomcount and bomlong. For example, 萌娃453 means 4 bombs,
        // 5 far bombs and a blast length of 3.
        Assert.Equal("萌娃453 小茜354 小美444 叶叶543", string.Join(" ", m.main.Select(c => c.name + c.bomcount + c.farbomcount + c.bomlong)));
        Assert.All(m.main, c => Assert.Equal(1, Blood(c)));
        Character me = m.playermain;
        Assert.NotNull(me.GetComponent<player>());
        Assert.All(Others(me), c => Assert.NotNull(c.GetComponent<AiControl>()));
        // Euler(45,0,0) turns (0,0,-10) into about (0,7.07,-7.07), so with Vector3.up * 2 the
        // camera sits 7.07 behind and 9.07 above the player.
        Assert.Equal(me.transform.position + Quaternion.Euler(45, 0, 0) * new Vector3(0, 0, -10) + Vector3.up * 2, Camera.main.transform.position);
        Assert.Equal(me.bomcount.ToString(), GameObject.Find("0/skill/gs").GetComponent<Text>().text);
        Assert.Equal(me.farbomcount.ToString(), GameObject.Find("3/skill/gs").GetComponent<Text>().text);
    }

    [Fact]
    public void JoystickTurnsAndWalksThePlayerInsideTheArenaAndAroundWalls()
    {
        Character me = Game();
        Put(me, 0.5f, 0.5f);
        // Drags left, down, up and right give facings 3, 2, 0 and 1.
        foreach ((string drag, int facing) in new[] { ("-100 0", 3), ("0 -100", 2), ("0 100", 0), ("100 0", 1) })
        {
            Do("drag joystick " + drag);
            Assert.Equal(facing, me.Facing);
            Do("release joystick");
        }
        // The wall at x 2.5 stops the walk right on the cell before it, x 1.5.
        m.wallpos.Add(new Vector3(2.5f, 0, 0.5f));
        Do("drag joystick 100 0");
        Do("wait 1");
        Assert.Equal(new Vector3(1.5f, 0, 0.5f), me.pos);
        Do("release joystick");
        Do("drag joystick 0 100");
        Do("wait 4");
        // Walking up for 4 s ends on the last cell, z 9.5, at the arena's edge.
        Assert.InRange(me.transform.position.z, 9.4f, 9.6f);
        Do("release joystick");
        Vector3 stop = me.transform.position;
        Do("wait 0.5");
        Assert.Equal(stop, me.transform.position);
    }

    [Fact]
    public void SkillButtonsShowCountsAndCoversAndCallTheirActions()
    {
        Character me = Game();
        me.bomcount = 0;
        Do("wait 0.02");
        // With no bombs left, the cover lies on the bomb button.
        Assert.NotNull(GameObject.Find("0/skill/skillzhezhao"));
        me.bomcount = 2;
        Do("click 0/skill");
        Do("wait 0.02");
        // Placing a bomb takes one of the two and lifts the cover.
        Assert.Equal("1", GameObject.Find("0/skill/gs").GetComponent<Text>().text);
        Assert.Null(GameObject.Find("0/skill/skillzhezhao"));
        me.farbomcount = 15;
        Do("click 1/skill");
        Do("wait 0.02");
        Assert.InRange(Fill("1"), 0.99f, 1);
        Do("wait 5");
        // About five seconds after use, the cover is half full.
        Assert.InRange(Fill("1"), 0.49f, 0.5f);
        me.farbomcount = 0;
        Do("wait 0.02");
        Assert.Equal(1, Fill("1"));
        Assert.Equal(0, Fill("2"));
    }

    [Fact]
    public void PoolGivesBackTheStoredObjectAndCellsWrap()
    {
        Character me = Game();
        GameObject fire = m.Spawn(m.fire, Vector3.zero);
        m.store(fire);
        Assert.False(fire.activeSelf);
        // After store, a Spawn of the same prefab hands back the very same object, active again
        // and moved.
        Assert.Same(fire, m.Spawn(m.fire, Vector3.up));
        Assert.True(fire.activeSelf);
        Assert.Equal(Vector3.up, fire.transform.position);
        // setpos drops y and snaps to a half-unit cell centre. A point on a border, such as x 1 or
        // z -1, goes to 1.5 and -1.5.
        Assert.Equal(new Vector3(-0.5f, 0, 2.5f), me.setpos(new Vector3(-0.3f, 0.7f, 2.9f)));
        Assert.Equal(new Vector3(1.5f, 0, -1.5f), me.setpos(new Vector3(1, 0, -1)));
        // setfx wraps the index: -1 acts as 3, 5 as 1, and -6 as 2.
        Assert.Equal(Vector3.left, me.setfx(-1));
        Assert.Equal(Vector3.right, me.setfx(5));
        Assert.Equal(Vector3.back, me.setfx(-6));
    }

    [Fact]
    public void BombBlocksItsCellExplodesAfterThreeSecondsAndComesBack()
    {
        Character me = Game();
        List<Character> others = Others(me);
        Put(me, 0.5f, 0.5f);
        Put(others[0], 3.5f, 0.5f);
        Put(others[1], 1.5f, 1.5f);
        int n = me.bomcount;
        Do("click 0/skill");
        // A second click in the same cell places nothing, so one bomb is spent and one cell held.
        Do("click 0/skill");
        Assert.Equal(n - 1, me.bomcount);
        Assert.Equal(new[] { me.pos }, m.OccupiedPositions);
        Do("drag joystick 100 0");
        Do("wait 0.4");
        Do("release joystick");
        // Walking back left stops at x 1.5, because the bomb's cell is blocked.
        Do("drag joystick -100 0");
        Do("wait 1");
        Do("release joystick");
        Assert.Equal(new Vector3(1.5f, 0, 0.5f), me.pos);
        // 2.9 s after placing, the bomb has not gone off. By 3.1 s it has, taking the player from
        // 4 to 3, shown as 3/4 = 0.75.
        Do("wait 1.5");
        Assert.Equal(4, me.Health);
        Do("wait 0.2");
        Assert.Equal(0.75f, Blood(me));
        Assert.Equal(3, others[0].Health);
        // others[1] at (1.5,1.5) stands diagonally to the bomb and is not hit.
        Assert.Equal(4, others[1].Health);
        Assert.Equal(n, me.bomcount);
        Assert.Empty(m.OccupiedPositions);
        me.bomcount = 0;
        Do("click 0/skill");
        Assert.Empty(m.OccupiedPositions);
    }

    [Fact]
    public void BombInABlastJoinsItsGroupAndSpentGroupsGo()
    {
        Character me = Game();
        List<Character> others = Others(me);
        Put(me, 0.5f, 0.5f);
        me.setbom();
        Do("wait 1");
        Put(others[0], 2.5f, 0.5f);
        // others[0]'s bomb lies in the first blast and joins that group; the far bomb forms a
        // second group, hence two.
        others[0].setbom();
        Put(others[1], -5.5f, -5.5f);
        others[1].setbom();
        Assert.Equal(2, m.dangerpos.Count);
        // At 3.02 s the first group, later bomb included, has gone off and been removed. The far
        // group is left with 3 - 2.02 = 0.98 s.
        Do("wait 2.02");
        Assert.Equal(new[] { new Vector3(-5.5f, 0, -5.5f) }, m.OccupiedPositions);
        Assert.Single(m.dangerpos);
        Assert.Contains(new Vector3(-5.5f, 0, -5.5f), m.dangerpos[0]);
        Assert.InRange(m.timer[0], 0.9f, 1);
    }

    [Fact]
    public void BombArmsStopAtTheArenaEdge()
    {
        Character me = Game();
        Put(me, 8.5f, -9.5f);
        me.bomlong = 3;
        me.setbom();
        // Order follows setfx: up 3; right 1, since only 9.5 lies inside; down 0, since -9.5 is
        // already the edge; left 3.
        Assert.Equal(new[] { 3, 1, 0, 3 }, m.ActiveBombs[0].bl);
    }

    [Fact]
    public void SkillsPlaceTheirBombsCoolDownAndAreNotGivenBack()
    {
        Character me = Game();
        Put(me, 0.5f, -7.5f);
        me.farbomcount = 15;
        int n = me.bomcount;
        me.rotate(0);
        Do("click 1/skill");
        Do("wait 0.6");
        Do("click 1/skill");
        // One use takes 5 far bombs and the second click, during the cooldown, takes none: 15 - 5
        // = 10.
        Assert.Equal(10, me.farbomcount);
        Assert.Contains(new Vector3(0.5f, 0, 1.5f), m.OccupiedPositions);
        me.rotate(1);
        Do("click 2/skill");
        Do("wait 0.6");
        Assert.Contains(new Vector3(5.5f, 0, -8.5f), m.OccupiedPositions);
        Assert.Contains(new Vector3(7.5f, 0, -7.5f), m.OccupiedPositions);
        me.rotate(3);
        Do("click 3/skill");
        Do("wait 0.6");
        Assert.Contains(new Vector3(-4.5f, 0, -9.5f), m.OccupiedPositions);
        // Three skills of five bombs each: 15 cells, with every far bomb spent.
        Assert.Equal(15, m.OccupiedPositions.Count);
        Assert.Equal(0, me.farbomcount);
        Do("wait 3");
        Assert.Empty(m.OccupiedPositions);
        // Skill bombs are not given back to bomcount when they explode.
        Assert.Equal(n, me.bomcount);
    }

    [Fact]
    public void HitShowsTheShieldWoundedIsNotHitAgainAndThePlaneTakesAHit()
    {
        Character me = Game();
        Character o = Others(me)[0], p = Others(me)[1];
        Put(o, 0.5f, 0.5f);
        o.bomlong = 1;
        o.setbom();
        Do("wait 0.5");
        // p's blast of length 3 reaches down to o's cell, so both bombs go off together 3 s after
        // the first.
        Put(p, 0.5f, 3.5f);
        p.bomlong = 3;
        p.setbom();
        Do("wait 2.55");
        GameObject shield = o.transform.Find("wdqg(Clone)").gameObject;
        // o stands in both blasts yet loses only one point, and its shield shows.
        Assert.Equal(3, o.Health);
        Assert.True(shield.activeSelf);
        Do("wait 0.5");
        Assert.Equal(3, o.Health);
        Do("wait 0.6");
        // The shield is gone 1.1 s later.
        Assert.False(shield.activeSelf);
        o.plane.SetActive(true);
        o.setbom();
        Do("wait 3.05");
        // With the plane active, a blast costs the plane instead of health.
        Assert.Equal(3, o.Health);
        Assert.False(o.plane.activeSelf);
    }

    [Fact]
    public void PlayerDiesIntoAGhostAndRevives()
    {
        Character me = Game();
        Put(me, 0.5f, 0.5f);
        me.Health = 1;
        me.setbom();
        Do("wait 3.05");
        Assert.DoesNotContain(me, m.main);
        Do("wait 3");
        GameObject corpse = GameObject.Find(me.name + "(Clone)");
        Assert.Equal(me.transform.position, corpse.transform.position);
        // After 3 s a corpse copy stands on the spot, the body is faded to alpha 0.25, and the end
        // button is shown.
        Assert.Equal(0.25f, me.transform.Find("body").GetComponent<Renderer>().materials[0].color.a);
        Assert.NotNull(GameObject.Find("结束"));
        // SendMessage converts the typed 4 to Revive's parameter type.
        Do("send " + me.name + " Revive 4");
        Assert.Contains(me, m.main);
        Assert.Equal(4, me.Health);
        Assert.False(corpse.activeSelf);
        Do("wait 0.02");
        Assert.Equal(1, Blood(me));
    }

    [Fact]
    public void LastOneStandingWinsTheDeadStayStillAndTheEndLeadsToANewGame()
    {
        Character me = Game();
        List<Character> others = Others(me);
        for (int i = 0; i < 3; i++)
        {
            Put(others[i], 0.5f + i, 0.5f);
            // Three characters side by side with one point each; every bomblong at seed 1 is at
            // least 3, so all are in reach of others[0]'s bomb.
            others[i].Health = 1;
        }
        Put(me, -5.5f, -5.5f);
        others[0].setbom();
        Do("wait 3.05");
        Assert.Empty(m.main);
        Assert.True(others.All(c => c.Health == 0));
        others.ForEach(c => c.ControlLock = 0);
        Do("wait 2");
        // Dead characters stay where they fell even when unlocked.
        Assert.Equal(new Vector3(2.5f, 0, 0.5f), others[2].transform.position);
        Assert.Empty(m.OccupiedPositions);
        Assert.NotNull(GameObject.Find("胜利"));
        Do("wait 10");
        // Ten seconds after the win, no pickup is left.
        Assert.Empty(m.PickupPositions);
        // The end button leads back to the start scene, whose button starts a new game.
        Do("click 结束");
        Do("wait 0.1");
        Assert.Equal(1, Application.loadedLevel);
        Do("click start");
        Do("wait 4");
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void AiMatchWithAnIdlePlayerEndsWithOneWinner()
    {
        Begin(4);
        // 600 s is 30000 frames of 0.02 s.
        Do("wait 600");
        Assert.Empty(m.main);
        Assert.True(GameObject.Find("胜利") != null || GameObject.Find("失败") != null);
    }

    [Fact]
    public void AiBombsACharacterInLineAndStepsOutOfTheBlast()
    {
        Character me = Game();
        Character ai = Others(me)[0], target = Others(me)[1];
        Put(ai, 0.5f, 0.5f);
        Put(target, 2.5f, 0.5f);
        ai.ControlLock = 0;
        Do("wait 0.02");
        // Within one frame the AI has bombed the target two cells away in line.
        Assert.Contains(new Vector3(0.5f, 0, 0.5f), m.OccupiedPositions);
        Do("wait 3.1");
        Assert.Equal(3, target.Health);
        // The AI stepped out of its own blast: the target is hit and the AI is unhurt.
        Assert.Equal(4, ai.Health);
    }

    [Fact]
    public void AiInDangerStepsToTheFreeNeighbourOutOfDanger()
    {
        Character me = Game(2);
        Character ai = Others(me)[0], other = Others(me)[1];
        Put(other, 0.5f, 0.5f);
        other.bomlong = 5;
        other.setbom();
        Put(other, -5.5f, -5.5f);
        m.wallpos.Add(new Vector3(-0.5f, 0, 3.5f));
        m.PickupPositions.Clear();
        // At (0.5,3.5) the AI is three cells above a bomb of length 5. Up and down stay in the
        // blast and left is walled, so right is the one safe free step.
        Put(ai, 0.5f, 3.5f);
        ai.ControlLock = 0;
        Do("wait 0.2");
        Assert.Equal(new Vector3(1.5f, 0, 3.5f), ai.pos);
    }

    [Fact]
    public void AirdropsFallOntoCellsAndPickupsApplyWithCapsOrVanish()
    {
        Character me = Game();
        Assert.Equal(4, m.PickupPositions.Count);
        // Every pickup lies on a cell centre, which setpos leaves unchanged.
        Assert.All(m.PickupPositions, p => Assert.Equal(me.setpos(p), p));
        Put(me, 0.5f, 0.5f);
        GameObject pp = m.Spawn(Resources.Load("item/pp") as GameObject, new Vector3(2.5f, 3, 0.5f));
        int n = me.bomcount;
        Do("drag joystick 100 0");
        Do("wait 0.6");
        Do("release joystick");
        // Walking over the pp pickup gives one bomb and hides the pickup.
        Assert.Equal(n + 1, me.bomcount);
        Assert.False(pp.activeSelf);
        me.bomlong = 4;
        me.farbomcount = 14;
        me.bomcount = 14;
        foreach (string item in new[] { "plane", "shoes", "water", "water", "farpp", "farpp", "pp", "pp" })
        {
            m.Spawn(Resources.Load("item/" + item) as GameObject, me.pos + Vector3.up * 3);
            Do("wait 0.02");
        }
        Assert.True(me.plane.activeSelf);
        Assert.Equal(8, me.speed);
        Assert.Equal(6, me.juspeed);
        // After two of each item, bomlong stops at 5 and both counts at 15, starting from 4, 14
        // and 14.
        Assert.Equal("5 15 15", me.bomlong + " " + me.farbomcount + " " + me.bomcount);
        GameObject left = m.Spawn(Resources.Load("item/water") as GameObject, new Vector3(-7.5f, 3, 6.5f));
        Do("wait 10.02");
        // A pickup left alone is gone after about 10 s, and its cell leaves PickupPositions.
        Assert.False(left.activeSelf);
        Assert.DoesNotContain(new Vector3(-7.5f, 0, 6.5f), m.PickupPositions);
    }
}
