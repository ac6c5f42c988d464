/*
 * Keeps a debug readout of heap use, system memory and a frame rate that is measured once per
 * second, drawn with IMGUI only while SystemData's debug flag is on. Awake records system memory
 * once and keeps the object alive across scene loads. Update counts frames, and OnGUI samples heap
 * use each time it draws. Instance finds the scene's object lazily.
 */
using UnityEngine;

public class StatusMonitor : MonoBehaviour
{
    float MaxMemory;
    float UseMemory;
    int FrameCount = 0;
    float FrameTime = 0;
    float FrameRate = 0;

    static StatusMonitor instance;

    /// <summary>
    /// Looks the object up in the scene on first use and caches it, and returns null if there is
    /// none.
    /// </summary>
    public static StatusMonitor Instance {
        get {
            if ( instance == null ) {
                instance = (StatusMonitor)FindObjectOfType( typeof( StatusMonitor ) );
            }
            return instance;
        }
    }


    void Awake()
    {
        setMaxMemory();
        DontDestroyOnLoad(this);
    }

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
        setFrameRate();
	}


	void FixedUpdate ()
    {

	}

    void LateUpdate()
    {

    }


    public void setMaxMemory()
    {
        // SystemInfo already reports this in megabytes, so unlike heap size it needs no
        // conversion.
        MaxMemory = SystemInfo.systemMemorySize;
    }

    public void setUseMemory()
    {
        UseMemory = (float)Profiler.usedHeapSize;
        // Bytes to megabytes, so 52,428,800 bytes gives 50.
        UseMemory = UseMemory / 1024 / 1024;
    }

    public void setFrameRate()
    {
        FrameTime += Time.deltaTime;
        FrameCount= FrameCount + 1;
        // Counts frames until at least one second has passed, then publishes that count; 61 frames
        // in 1.01 s shows 61 until the next window ends.
        if(FrameTime >= 1){
            FrameRate = FrameCount;
            FrameCount = 0;
            FrameTime = 0;
        }
    }


    void OnGUI()
    {
        if(SystemData.Instance.m_bDebugFlag)
        {
            setUseMemory();

            string statusText = string.Empty;

            // The built format string is 0.000, giving three decimals; the frame rate below gets
            // one.
            statusText += "Memory : " + UseMemory.ToString(string.Format("0.{0}", new string('0', int.Parse("3")))) + " (MB)\n";
            statusText += "MaxMemory : " + MaxMemory.ToString(string.Format("0.{0}", new string('0', int.Parse("3")))) + " (MB)\n";
            statusText += "UpdateFps : " + FrameRate.ToString(string.Format("0.{0}", new string('0', int.Parse("1")))) + "\n";

            // The area starts 15 px from the left and 30 px above the vertical middle of the
            // screen.
            GUILayout.BeginArea(new Rect(15, Screen.height/2-30, Screen.width, Screen.height));
            GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();
            GUILayout.Label(statusText, GUILayout.Width(Screen.width));
            GUILayout.FlexibleSpace();
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }

}
