/*
 * Moves the object left once at start by half of how far the screen width exceeds 640.
 */
using UnityEngine; 

public class FitLeft : MonoBehaviour 
{ 
    float width;
 
    void Start(){
        // A screen width of 960 gives (960 - 640) / 2 = 160.
        width = (Const.SCREEN_WIDTH - 640) / 2;
        transform.localPosition = new Vector3(transform.localPosition.x - width, transform.localPosition.y, transform.localPosition.z);
    }
 
    void Update(){
 
    }
}
