using UnityEngine;

//空投的飞机
public class airdrop : MonoBehaviour
{
    private static string[] wupin = { "plane", "shoes", "water", "farpp", "pp" };//掉落的物品

    //每次生成飞机，掉落一个物品
    private void OnEnable()
    {
        GameObject prefab = Resources.Load("item/" + wupin[Random.Range(0, wupin.Length)]) as GameObject;
        // Three units above a cell centre, so Pickup lands exactly on it.
        Vector3 pos = new Vector3(Random.Range(-10, 10) + 0.5f, 3, Random.Range(-10, 10) + 0.5f);
        manager.instance.Spawn(prefab, pos);
        manager.instance.store(gameObject);
    }
}
