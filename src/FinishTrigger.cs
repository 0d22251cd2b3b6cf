/*
 * Interactable that shows the win screen through BossLevelManager.FinishGame and destroys itself;
 * with no manager it returns false and remains.
 */
using UnityEngine;

public class FinishTrigger : Interactable
{
	public override bool Interact()
	{
		if (BossLevelManager.Instance != null)
		{
			BossLevelManager.Instance.FinishGame();
			Debug.Log("Finish Game");
		}
		else
		{
			return false;
		}

		Destroy(gameObject);

		return true;
	}
}
