using UnityEngine;
using System.Collections;

/// <summary>
/// Summon digimon controller.
/// </summary>
public class SummonDigimonController : MonoBehaviour
{
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start ()
	{

	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update ()
	{

	}
	
	//////////public\\\\\\\\\\

	/// <summary>
	/// Raises the action event.
	/// </summary>
	public void OnAction ()
	{
		if (Random.Range (0, 2) > 0) {
			SoundManager.Instance.PlayVoice (0);
		} else {
			SoundManager.Instance.PlayVoice (1);
		}
	}

	/// <summary>
	/// Raises the action attack event.
	/// </summary>
	public void OnActionAttack ()
	{
		StartCoroutine (OnAttackAnim ());
	}

	/// <summary>
	/// Raises the attack animation event.
	/// </summary>
	/// <returns>The attack animation.</returns>
	private IEnumerator OnAttackAnim ()
	{
		string[] anim = new string[]{ "attack", "reload", "collection", "damage", "down" };
		string type = anim [Random.Range (0, anim.Length)];
		
		GameManager.Instance.PlayAnimations (this.gameObject, type);
		while (GameManager.Instance.isPlayingAnimations (this.gameObject, type)) {
			yield return new WaitForSeconds (0.0f);
		}
		
		yield return new WaitForSeconds (0.4f);
		GameManager.Instance.PlayAnimations (this.gameObject, "idle");
	}

	/// <summary>
	/// Raises the action idle event.
	/// </summary>
	public void OnActionIdle ()
	{
		GameManager.Instance.PlayAnimations (this.gameObject, "idle");
	}
}
