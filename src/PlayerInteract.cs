/*
 * Shows a floating prompt over the player for whichever Interactable was registered last, and
 * forwards the Interact input action to it. Interactables register and unregister through
 * SetInteractable and ClearInteractable. SetText swaps the first <action> placeholder for the
 * player's current key or button binding, as InputFormatText does. When an interaction reports
 * that it is finished, the prompt is cleared.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using System.Text.RegularExpressions;

public class PlayerInteract : MonoBehaviour
{
    [SerializeField] private TextMeshPro OverHeadMsg;
    private Interactable CurrentInteractable;
    private void Update()
    {
        // Copies the camera's forward direction every frame so the text always faces the screen.
        OverHeadMsg.transform.forward = Camera.main.transform.forward;
    }

    public void SetInteractable(Interactable interactable)
    {
        CurrentInteractable = interactable;
        if (interactable != null)
        {
            SetText(interactable.Msg);
            Debug.Log("Current Interactable: " + interactable?.gameObject);
        }
        else
        {
            DeleteText();
        }
    }

    /// <summary>
    /// Clears only if the caller is still the current target, so leaving one interactable's range
    /// does not wipe a newer one that registered in between.
    /// </summary>
    public void ClearInteractable(Interactable interactable)
    {
        if (CurrentInteractable == interactable)
        {
            SetInteractable(null);
        }
    }

    public void SetText(string text)
    {
        string pattern = @"<([^>]+)>";

        Match match = Regex.Match(text, pattern);

        if (match.Success)
        {
            string key = match.Groups[1].Value;
            // Bindings come from the PlayerInput on this same object.
            PlayerInput player = gameObject.GetComponent<PlayerInput>();
            var action = player.actions.FindAction(key);

            if (action != null)
            {
                int bindingIndex = action.GetBindingIndex(player.currentControlScheme);
                string bindingDisplayString = action.GetBindingDisplayString(bindingIndex);
                text = text.Replace("<" + key + ">", bindingDisplayString);
            }
        }



        OverHeadMsg.text = text;
        OverHeadMsg.gameObject.SetActive(true);
    }

    public void DeleteText()
    {
        OverHeadMsg.text = "";
        OverHeadMsg.gameObject.SetActive(false);
    }


    public void Interact(InputAction.CallbackContext callbackContext)
    {
        if (callbackContext.performed)
        {
            Debug.Log("Interact");
            // Interactable.Interact returning true means the interaction is finished, so the
            // reference and the prompt are dropped; returning false keeps both.
            if (CurrentInteractable != null && CurrentInteractable.Interact())
            {
                SetInteractable(null);
            }
        }
    }
}
