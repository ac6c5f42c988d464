/*
 * Scales the sprite's x and y by the screen height over 960 once at start, then has NGUI make it
 * pixel-perfect.
 */
using UnityEngine; 

public class FitScale : MonoBehaviour 
{ 
    float scale;
 
    void Start(){
        // The 960f literal keeps this a float division, so a height of 1136 gives about 1.18.
        scale = Const.SCREEN_HEIGHT / 960f;
        Log.d("scale " + scale);
        transform.localScale = new Vector3(transform.localScale.x * scale, transform.localScale.y * scale, transform.localScale.z);
        this.GetComponent<UISprite>().MakePixelPerfect();
    }
 
    void Update(){
 
    }
}
