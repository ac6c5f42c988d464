/*
 * Turns trigger contacts from the object tagged jogdial into dial positions and menu-index steps,
 * shared through JogDialTest's static fields. Each of the eight collision children takes its ring
 * position from the last character of its name. The first contact of a press only records that
 * position. Later contacts at a new position mark a turn, step the index and play a sound.
 */
using UnityEngine;

public class JogCollision : MonoBehaviour {

	void Start () {
	
	}

	void Update () {

	}

    void OnTriggerEnter(Collider other){
        if(other.tag == "jogdial"){
            // JogDialTest names the children jogCollisions_0 to jogCollisions_7, so the last digit
            // is the ring position.
            int nowPos = int.Parse(this.gameObject.name.Substring(this.gameObject.name.Length-1,1));
            if(!JogDialTest.sTapflag){
                JogDialTest.sBeforePos = nowPos;
                JogDialTest.sNowPos = nowPos;
                JogDialTest.sTapflag = true;
            }else{
                if(JogDialTest.sNowPos != nowPos){
                    JogDialTest.sBeforePos = JogDialTest.sNowPos;
                    JogDialTest.sNowPos = nowPos;
                    JogDialTest.sTurnflag = true;
                    JogIndexControl();
                    SoundManager.Instance.PlaySE(SoundData.SE_JOG);
                }
            }
            Log.d(nowPos + " Now");
        }
   }

    private void JogIndexControl(){
        int value = JogDialTest.sNowPos - JogDialTest.sBeforePos;
        JogDialTest.sArrayBeforeIndex = JogDialTest.sArrayIndex;
        // Positions lie on a ring of eight, so 7 to 0 gives -7 and counts as one step forward, and
        // 0 to 7 gives 7 and counts as one step back. A larger jump leaves the index unchanged,
        // and the index wraps within 0 to sArrayLength - 1.
        if(value == 1 || value == -7){
            if(JogDialTest.sArrayIndex < JogDialTest.sArrayLength-1){
                JogDialTest.sArrayIndex += 1;    
            }else{
                JogDialTest.sArrayIndex = 0;
            }
        }else if(value == -1 || value == 7){
            if(JogDialTest.sArrayIndex > 0){
                JogDialTest.sArrayIndex -= 1;
            }else{
                JogDialTest.sArrayIndex = JogDialTest.sArrayLength-1;
            }
        }
    }
}
