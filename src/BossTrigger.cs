/*
 * Interactable that starts the boss fight through BossLevelManager and then destroys itself so it
 * fires once; with no manager it returns false and remains.
 */
using UnityEngine;

public class BossTrigger : Interactable
{
    public override bool Interact()
    {
        if (BossLevelManager.Instance != null)
        {
            BossLevelManager.Instance.StartBossFight();
            Debug.Log("Start Boss Fight");
        }
        else
        {
            return false;
        }

        Destroy(gameObject);

        return true;
    }
}
