/*
 * Cycles a UITexture's material through a fixed list of effect textures loaded from Resources,
 * then swaps in a black texture once told to stop. Start stretches the object to the screen size.
 * init must run before ChangeTexture is started as a coroutine, because the coroutine indexes into
 * the list that init fills. SetBGBlack ends the loop on the coroutine's next pass.
 */
using UnityEngine; 
using System; 
using System.Collections; 
using System.Collections.Generic;

public class DFBGAnimation : MonoBehaviour 
{ 
    List<Texture> texs;
    /// <summary>
    /// Resource names under Images/UI/Effect, shown one per frame in this order.
    /// </summary>
    List<string> names = new List<string>(){
        "dez-eff0010",
        "dez-eff0001",
        "dez-eff0002",
        "dez-eff0003",
        "dez-eff0004",
        "dez-eff0005",
        "dez-eff0006",
        "dez-eff0007",
        "dez-eff0008",
        "dez-eff0009",
        "dez-eff0010",
    };
    bool isBlack = false;
    float width;
    float height;
 
    public DFBGAnimation() 
    { 
        texs = new List<Texture>();
    } 

    void Start(){
        width = Const.SCREEN_WIDTH;
        height = Const.SCREEN_HEIGHT;
        Log.d("width " + width + " height " + height);
        transform.localScale = new Vector3(width,height,1);
    }
 
    public void init(){
        // Resetting the flag lets a new ChangeTexture loop run after an earlier SetBGBlack.
        isBlack = false;
        foreach (string name in names)
        {
            Texture tex = Resources.Load("Images/UI/Effect/" + name) as Texture;
            Log.d(tex.name);
            texs.Add(tex);
        }
    }
 
    public IEnumerator ChangeTexture(){
        int index = 0;
        // The flag is only checked between frames, so after SetBGBlack the current frame stays up
        // for up to 0.03 s before black appears.
        while(!isBlack){
            this.GetComponent<UITexture>().material.mainTexture = texs[index];
            index++;
            // Wraps back to 0 after the last texture so the frames loop.
            if(index == texs.Count){
                index = 0;
            }
            yield return new WaitForSeconds(0.03f);
        }
        Texture tex = Resources.Load("Logos/black") as Texture;
        Log.d(tex.name);
        this.GetComponent<UITexture>().material.mainTexture = tex;
    }

    public void SetBGBlack(){
        isBlack = true;
    }

    void Update(){

    }
}
