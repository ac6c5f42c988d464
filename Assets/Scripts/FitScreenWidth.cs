/*
 * Sets the object's x scale to the screen width at start, keeps its y scale, then makes the sprite
 * pixel-perfect.
 */
using UnityEngine; 

public class FitScreenWidth : MonoBehaviour 
{ 
    float width;
 
    void Start(){
        width = Const.SCREEN_WIDTH;
        transform.localScale = new Vector3(width,transform.localScale.y,1);
        this.GetComponent<UISprite>().MakePixelPerfect();
    }
 
    void Update(){

    }
}
