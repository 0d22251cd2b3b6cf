/*
 * Replaces an action placeholder such as <Jump> in a sibling Text or TextMeshProUGUI label with
 * the key or button bound to that action in the player's current control scheme. Start caches
 * whichever of the two components exist and formats the text once. SetText can be called again
 * later, but after a successful replacement the placeholder is gone, so the text does not change
 * again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class InputFormatText : MonoBehaviour
{
    Text textReg;
    TextMeshProUGUI textTMP;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        if (TryGetComponent(out Text regText))
        {
            textReg = regText;
        }
        if (TryGetComponent(out TextMeshProUGUI tmpText))
        {
            textTMP = tmpText;
        }

        SetText();
    }

    public void SetText()
    {
        string originalText = "";
        // If both components are present, the TextMeshPro text is read last and wins as the
        // source, and both labels then get the same result.
        if (textReg != null)
        {
            originalText = textReg.text;
        }
        if (textTMP != null)
        {
            originalText = textTMP.text;
        }
        string pattern = @"<([^>]+)>";

        // Only the first <...> pair is examined, whatever it holds; it is looked up by name as an
        // input action, and if no action has that name the text is written back unchanged.
        Match match = Regex.Match(originalText, pattern);

        if (match.Success)
        {
            string key = match.Groups[1].Value;
            PlayerInput player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerInput>();
            var action = player.actions.FindAction(key);

            if (action != null)
            {
                int bindingIndex = action.GetBindingIndex(player.currentControlScheme);
                string bindingDisplayString = action.GetBindingDisplayString(bindingIndex);
                // Replace changes every occurrence of that same placeholder, but any different
                // placeholder later in the text is left as typed.
                originalText = originalText.Replace("<" + key + ">", bindingDisplayString);
            }
        }


        if (textReg != null)
        {
            textReg.text = originalText;
        }
        if(textTMP != null)
        {
            textTMP.text = originalText;
        }
    }
}
