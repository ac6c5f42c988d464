/*
 * Builds an eight-point touch ring and turns a dial sprite as the pointer moves around it, sharing
 * state with JogCollision through static fields. Start places eight copies of the collision prefab
 * in a square ring and spawns the toucher. While the button or touch is held, Update moves the
 * toucher under the pointer so its trigger meets the ring. On release it moves the toucher away
 * and resets the tap state. When JogCollision marks a turn, the dial's sprite frame steps, and
 * other code polls IsChangeIndex to learn whether the menu index moved.
 */
using UnityEngine;

public class JogDialTest : MonoBehaviour {

    public GameObject jogCollision;
    public GameObject toucher;
    public GameObject target;
    public Camera camera;
    /// <summary>
    /// Ring positions 0 to 7 of the latest and the previous contact, written by JogCollision.
    /// </summary>
    public static int sNowPos;
    public static int sBeforePos;
    public static bool sTurnflag = false;
    public static bool sTapflag = false;
    bool turnflag = false;
    public static bool sInputflag = false;
    private Vector2 inputPosition;
    private Vector2 outputPosition;
    private float flickDistance;
    /// <summary>
    /// Number of menu entries; sArrayIndex wraps within 0 to sArrayLength - 1.
    /// </summary>
    public static int sArrayLength = 10;
    public static int sArrayIndex = 0;
    /// <summary>
    /// The index that IsChangeIndex last reported; JogCollision also copies the old index here
    /// before each step.
    /// </summary>
    public static int sArrayBeforeIndex = 0;
    int rot = 2;
    int rotZ = 0;
    int count = 1;

    GameObject[] jogCollisions = new GameObject[8];

    Vector3[] colPositions = new Vector3[8];
    
    private void Start()
    {
        // The points run clockwise from the top-left, so neighbouring indices are neighbouring
        // points and 7 sits next to 0.
        colPositions[0] = new Vector3(-0.33f, 0.33f, 0);
        colPositions[1] = new Vector3(0, 0.33f, 0);
        colPositions[2] = new Vector3(0.33f, 0.33f, 0);
        colPositions[3] = new Vector3(0.33f, 0, 0);
        colPositions[4] = new Vector3(0.33f, -0.33f, 0);
        colPositions[5] = new Vector3(0, -0.33f, 0);
        colPositions[6] = new Vector3(-0.33f, -0.33f, 0);
        colPositions[7] = new Vector3(-0.33f, 0f, 0);

        for (int i = 0; i < jogCollisions.Length; i++)
        {
            //インスタンスを作成する
            jogCollisions[i] = Instantiate(jogCollision) as GameObject;

            jogCollisions[i].name = "jogCollisions_" + i;
            float positionX = colPositions[i].x;
            float positionY = colPositions[i].y;
            float positionZ = colPositions[i].z;

            // The prefab's scale is read before parenting and written back after, because
            // assigning a parent keeps the world transform and would change the local scale.
            float scaleX = jogCollisions[i].transform.localScale.x;
            float scaleY = jogCollisions[i].transform.localScale.y;
            float scaleZ = jogCollisions[i].transform.localScale.z;

            jogCollisions[i].transform.parent = this.gameObject.transform;

            //設置したオブジェクトの座標に位べた位置に移動する
            jogCollisions[i].transform.localPosition = new Vector3(positionX, positionY, positionZ);

            jogCollisions[i].transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
        }
        // Until this line the field holds the prefab; from here on it holds the spawned copy.
        toucher = Instantiate(toucher) as GameObject;
    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0)){
            sInputflag = true;
        }

        // The pointer is tracked every frame while held, and the sprite steps only in frames where
        // JogCollision has set sTurnflag.
        if(sInputflag){
            Vector3 tempPos = camera.ScreenToWorldPoint(Input.mousePosition);

            toucher.transform.position = new Vector3(tempPos.x,tempPos.y, 1);
            if(sTurnflag){
                JogRotationControl();
            }
        }

        if(Input.GetMouseButtonUp(0)){
            sInputflag = false;
            sTapflag = false;
            // Moves the toucher to z 100, away from the ring's local z of 0, until the next press.
            toucher.transform.position = new Vector3(0,0, 100);
        }
    }

    private void RotCube(float distance)
    {
        if (distance < 0)
        {
            rotZ = rotZ - rot;
        }else if(distance > 0){
            rotZ = rotZ + rot;
        }

        if(count >= 30){
            sTurnflag = false;
            count = 0;
        }

        target.transform.rotation = Quaternion.Euler(0f, 0f, rotZ);
        count++;
        
    }

    private void JogRotationControl(){
        int  value = sNowPos - sBeforePos;
        if(value == 1 || value == -7){
            // The sprite name must be Jog_ followed by three digits, since Substring(4,3) reads
            // them; frames 000 to 002 cycle, so a forward step from Jog_002 gives Jog_000.
            int num = int.Parse(target.GetComponent<UISprite>().spriteName.Substring(4,3));
            num +=1;
            if(num > 2){
                num = 0;
            }
            target.GetComponent<UISprite>().spriteName = "Jog_" + num.ToString("D3");
        }else if(value == -1 || value == 7){
            int num = int.Parse(target.GetComponent<UISprite>().spriteName.Substring(4,3));
            num -=1;
            if(num < 0){
                num = 2;
            }
            target.GetComponent<UISprite>().spriteName = "Jog_" + num.ToString("D3");
        }

        // Clearing the flag makes each ring step advance the sprite only once.
        sTurnflag = false;
    }

    /// <summary>
    /// Reports each change only once: it returns true and syncs the two indices, so a second call
    /// with no new step returns false.
    /// </summary>
    public static bool IsChangeIndex(){
        if(sArrayBeforeIndex != sArrayIndex){
            sArrayBeforeIndex = sArrayIndex;
            return true;
        }
        return false;
    }
}
