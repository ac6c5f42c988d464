/*
 * Stretches the object to the screen's width and height once at start, then has NGUI make its
 * sprite pixel-perfect, which may resize it again.
 */
using UnityEngine; 

public class FitScreen : MonoBehaviour 
{ 
    float width;
    float height;
 
    void Start(){
        width = Const.SCREEN_WIDTH;
        height = Const.SCREEN_HEIGHT;
        Log.d("width " + width + " height " + height);
        transform.localScale = new Vector3(width,height,1);
        this.GetComponent<UISprite>().MakePixelPerfect();
    }
 
    void Update(){
 
    }
}
