/*
 * Shows an integer as sprite digits, right-aligned across the Nums slots. Unused leading slots are
 * hidden, and the whole object shifts left by 50 units for each hidden slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DamageNum : MonoBehaviour {
	public List<GameObject> Nums;
	int damage;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Example: with 5 slots and damage 123, slots 0 and 1 are hidden because 5-3-0 and 5-3-1 are
	/// both positive. Slots 2 to 4 get the digits 1, 2 and 3, using two-digit names such as "_01".
	/// The object then moves by -100. The isDF flag picks the sprite set.
	/// </summary>
	public void SetDamage(int _damage, bool isDF = false){
		string strDamage = _damage.ToString ();
		char[] charDamage = strDamage.ToCharArray ();
		List<int> digit = new List<int> ();
			foreach(char c in charDamage){
			digit.Add(int.Parse(c.ToString()));
		}
		int count = 0;

		for (int i = 0; i < Nums.Count; i++) {
			if(Nums.Count - charDamage.Length - i > 0){
				Nums[i].SetActive(false);
				count++;
			}else{
				if(isDF){
					Nums [i].GetComponent<UISprite> ().spriteName = "DigiFusionNum_" + digit [i - count].ToString ("D2");
				}else{
					Nums [i].GetComponent<UISprite> ().spriteName = "DigitalNum_" + digit [i - count].ToString ("D2");
				}
				setTweenPosition(Nums[i]);
			}
		}
		CustomTransform.addPositionX (this.gameObject, -50 * count, true);
	}

	/// <summary>
	/// Each shown digit springs 0.3 units upward in local space over half a second.
	/// </summary>
	void setTweenPosition(GameObject obj){
		Hashtable ht = new Hashtable ();
		ht.Add ("y", 0.3f);
		ht.Add ("local", true);
		ht.Add ("easetype", iTween.EaseType.spring);
		ht.Add ("time", 0.5f);
		iTween.MoveBy (obj, ht);
	}
}
