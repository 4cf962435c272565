using UnityEngine;

public class player : MonoBehaviour
{
    public Character main;

    private void Awake()
    {
        main = transform.GetComponent<Character>();
        // Adding this component sets the global player reference the UI reads.
        manager.instance.playermain = main;
        this.gameObject.AddComponent<AudioListener>();//Audio 音效
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        control();
    }

    private void control()
    {
        
    }

    private void LateUpdate()
    {
        //摄像机远离一段距离
        Quaternion qu = Quaternion.Euler(45, 0, 0);
        Camera.main.transform.rotation = qu;
        // Camera sits 10 units back along a 45 degree pitch, raised 2 units above the player.
        Camera.main.transform.position = qu * new Vector3(0, 0, -10) + transform.position + Vector3.up * 2;
    }
}
