/*
 * Shows a message with no buttons, an OK button, or OK and Cancel buttons, and runs the stored
 * callback for whichever button is clicked. Each ShowMessage overload activates the panel's
 * GameObject, writes the text, shows or hides the two buttons, stores any callbacks and sets
 * IsActive. The click handlers invoke OnOk or OnCancel and then call Hide, which clears IsActive
 * and deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessagePanel : MonoBehaviour
{
    public Text MessageText;

    public Button ButtonOk;
    public Button ButtonCancel;

    public Text ButtonOkText;
    public Text ButtonCancelText;

    public delegate void OnOkDelegate();
    public delegate void OnCancelDelegate();

    public OnOkDelegate OnOk;
    public OnCancelDelegate OnCancel;

    /// <summary>
    /// Set true by every ShowMessage overload and false by Hide, so it follows the panel's own
    /// SetActive state as long as nothing else toggles the GameObject.
    /// </summary>
    public bool IsActive { get; set; }

    /// <summary>
    /// Text-only message: both buttons are hidden, and OnOk and OnCancel keep whatever they held
    /// before.
    /// </summary>
    public void ShowMessage(string message)
    {
        gameObject.SetActive(true);

        // Update Message
        if (MessageText != null)
        {
            MessageText.gameObject.SetActive(true);
            MessageText.text = message;
        }

        // Hide Buttons
        if (ButtonOk != null)
        {
            ButtonOk.gameObject.SetActive(false);
        }
        if (ButtonCancel != null)
        {
            ButtonCancel.gameObject.SetActive(false);
        }

        IsActive = true;
    }

    /// <summary>
    /// Single-button form: okCallback defaults to null, and a null OnOk makes a click only hide the
    /// panel.
    /// </summary>
    public void ShowMessage(string message, string okText, OnOkDelegate okCallback = null)
    {
        gameObject.SetActive(true);

        // Update Message
        if (MessageText != null)
        {
            MessageText.gameObject.SetActive(true);
            MessageText.text = message;
        }

        // Update Ok Button
        if (ButtonOk != null)
        {
            ButtonOk.gameObject.SetActive(true);

            if (ButtonOkText != null)
            {
                ButtonOkText.text = okText;
                // The callback is stored only when ButtonOkText is assigned; without it, OnOk
                // keeps its previous value while the button is still shown.
                OnOk = okCallback;
            }
        }

        // Hide Cancel Button
        if (ButtonCancel != null)
        {
            ButtonCancel.gameObject.SetActive(false);
        }

        IsActive = true;
    }

    public void ShowMessage(string message, 
        string okText, OnOkDelegate okCallback,
        string cancelText, OnCancelDelegate cancelCallback)
    {
        gameObject.SetActive(true);

        // Update Message
        if (MessageText != null)
        {
            MessageText.gameObject.SetActive(true);
            MessageText.text = message;
        }

        // Update Ok Button
        if (ButtonOk != null)
        {
            ButtonOk.gameObject.SetActive(true);

            if (ButtonOkText != null)
            {
                ButtonOkText.text = okText;
                OnOk = okCallback;
            }
        }

        // Update Cancel Button
        if (ButtonCancel != null)
        {
            ButtonCancel.gameObject.SetActive(true);

            if (ButtonCancelText != null)
            {
                ButtonCancelText.text = cancelText;
                // As with OK, OnCancel is replaced only when ButtonCancelText is assigned.
                OnCancel = cancelCallback;
            }
        }

        IsActive = true;
    }

    public void Hide()
    {
        IsActive = false;
        gameObject.SetActive(false);
    }

    public void OnButtonOkClicked()
    {
        if (OnOk != null)
        {
            // The callback runs before Hide, so if it opens another message through ShowMessage,
            // the Hide that follows deactivates that new message too.
            OnOk();
        }
        Hide();
    }
    public void OnButtonCancelClicked()
    {
        if (OnCancel != null)
        {
            OnCancel();
        }
        Hide();
    }
}
