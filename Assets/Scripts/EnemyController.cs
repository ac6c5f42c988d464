/*
 * Wraps one Enemy record; SetEnemyAttribute writes into mEnemy, so one of the SetEnemyData
 * overloads has to run first.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour {
	
	public Enemy mEnemy;
	
	void SetEnemyData(string[] aStr)
	{
		mEnemy = new Enemy(aStr);
	}
	
	void SetEnemyData(EnemyStatusData data){
		mEnemy = new Enemy (data);
	}
	
	void SetEnemyAttribute(int _attribute){
		mEnemy.mAttributre = _attribute;
	}
	
	public Enemy GetEnemyData()
	{
		return mEnemy;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
