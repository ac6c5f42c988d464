/*
 * Links one NGUI slider to the BGM, SE or voice volume, chosen by the game object's name. The
 * first slider change after load is treated as setup and overwrites the slider with the saved
 * value from SystemData. Later changes write the value to both SoundManager and SystemData, and
 * play a sample sound for SE and voice. The mute icon shows whenever the value is zero. Two
 * helpers map values to six label steps of 0.2.
 */
using UnityEngine;
using System.Collections.Generic;

public class VolumeSlider : MonoBehaviour {

    public GameObject volLabels;

    public List<UILabel> volObjs = new List<UILabel>();

    float vol;

    bool isSetVol = false;

    public Color OnColor;
    public Color OffColor;
    public GameObject OffIcon;

	void Start () {
        // Collects one UILabel per child of volLabels, in child order, which OnLabelColor's
        // indices follow.
        foreach (Transform child in volLabels.transform) {
            volObjs.Add(child.GetComponent<UILabel>());
        }

	}

	void Update () {
	
	}

    void OnSliderChange(float stepValue){
        if(this.gameObject.name == "BGM_Button"){
             // The first call only loads the saved volume into the slider; stepValue is replaced
             // so the icon and log show the saved value.
             if(!isSetVol){
                stepValue = SystemData.Instance.p_Vol_BGM;
                this.gameObject.GetComponentInChildren<UISlider>().sliderValue = stepValue;
                isSetVol = true;
            }else{
                SoundManager.Instance.volume.BGM = stepValue;
                SystemData.Instance.p_Vol_BGM = stepValue;
            }
             
        }else if(this.gameObject.name == "SE_Button"){
            if(!isSetVol){
               stepValue = SystemData.Instance.p_Vol_SE;
               this.gameObject.GetComponentInChildren<UISlider>().sliderValue = stepValue;
               isSetVol = true;
            }else{
               SoundManager.Instance.volume.SE = stepValue;
               SystemData.Instance.p_Vol_SE = stepValue;
               SoundManager.Instance.PlaySE(SoundData.SE_P_ATTACK);
            }
        }else if(this.gameObject.name == "Voice_Button"){
            if(!isSetVol){
               stepValue = SystemData.Instance.p_Vol_Voice;
               this.gameObject.GetComponentInChildren<UISlider>().sliderValue = stepValue;
               isSetVol = true;
            }else{
               SoundManager.Instance.volume.Voice = stepValue;
               SystemData.Instance.p_Vol_Voice = stepValue;
               SoundManager.Instance.PlayVoice(SoundData.VOICE_DIGIFUSION);
		}
	}

	// Runs on every call, including setup, so the icon matches the saved volume from the start.
	ShowMuteOffIcon(stepValue);
		
        Log.d(this.gameObject.name + " " + stepValue);
    }

    /// <summary>
    /// Maps 0 to 1 onto six label indices: exactly 1 gives 5, 0.8 up to just under 1 gives 4, and
    /// each lower 0.2 band gives one less, so 0.65 gives 3 and anything under 0.2 gives 0.
    /// </summary>
    public int GetIndexByStep(float step){
        if(step == 1){
            return 5;
        }else if(step >= 0.8f){
	        return 4;
	    }else if(step >= 0.6f){
		    return 3;
	    }else if(step >= 0.4f){
		    return 2;
	    }else if(step >= 0.2f){
		    return 1;
	    }else{
            return 0;
        }
    }

    /// <summary>
    /// Reverses GetIndexByStep for indices 0 to 5; any other index gives 0.
    /// </summary>
    public float GetStepByIndex(int index){
        if(index == 0){
            return 0f;
        }else if(index == 1){
            return 0.2f;
        }else if(index == 2){
            return 0.4f;
        }else if(index == 3){
            return 0.6f;
        }else if(index == 4){
            return 0.8f;
        }else if(index == 5){
            return 1f;
        }
        return 0f;
    }

    /// <summary>
    /// Gives the label at index the on colour and dims every other one; an index outside the list
    /// dims them all.
    /// </summary>
    void OnLabelColor(int index){
        for(int i=0; i<volObjs.Count; i++){
            if(i == index){
                volObjs[i].color = OnColor;
            }else{
                volObjs[i].color = OffColor;
            }
        }
    }

    private void ShowMuteOffIcon(float step)
	{
		// Only a value of exactly 0 or below shows the icon; any positive value hides it.
		if (step > 0f) {
			OffIcon.SetActive(false);
		} else {
			OffIcon.SetActive(true);
		}
	}
}
