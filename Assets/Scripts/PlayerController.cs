using UnityEngine;

/// <summary>
/// Player controller.
/// </summary>
public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// The m player.
	/// </summary>
	public Player mPlayer;
	
	//////////Method\\\\\\\\\\
	/// <summary>
	/// Sets the player data.
	/// </summary>
	/// <param name="aStr">A string.</param>
	private void SetPlayerData(string[] aStr)
	{
		mPlayer = new Player(aStr);
	}
	
	//////////System\\\\\\\\\\
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
	}
}
