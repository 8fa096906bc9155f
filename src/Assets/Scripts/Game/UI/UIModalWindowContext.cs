/*
 * A modal message window shown above default contexts. Show and ShowFormat take loc keys and
 * resolve them with LocDB, while ShowLocalized takes finished texts and pushes the window. OK and
 * Cancel close the window first, then run their callbacks.
 */
using System;
using TMPro;
using UI.Context;
using UnityEngine;

public class UIModalWindowContext : BaseContext
{
    [Header("Texts")]
    public TextMeshProUGUI title;
    public TextMeshProUGUI message;
    public TextMeshProUGUI okCaption;
    public TextMeshProUGUI cancelCaption;

    [Header("Buttons")]
    public GameObject cancelButton;

    private Action m_onOk;
    private Action m_onCancel;

    public override ContextPreferredOrder preferredDisplayOrder
    {
        get { return ContextPreferredOrder.ModalWindow; }
    }

    public static void Show(ContextOwner owner, string titleLocKey, string messageLocKey, string okLocKey, string cancelLocKey = null, Action onOk = null, Action onCancel = null)
    {
        // A null cancelLocKey stays null, which hides the cancel button.
        ShowLocalized(owner, LocDB.Get(titleLocKey), LocDB.Get(messageLocKey), LocDB.Get(okLocKey), cancelLocKey != null ? LocDB.Get(cancelLocKey) : null, onOk, onCancel);
    }

    public static void ShowFormat(ContextOwner owner, string titleLocKey, string messageLocKey, string okLocKey, string cancelLocKey, params object[] args)
    {
        // args fill the placeholders of the localized message; ShowFormat sets no callbacks.
        ShowLocalized(owner, LocDB.Get(titleLocKey), string.Format(LocDB.Get(messageLocKey), args), LocDB.Get(okLocKey), cancelLocKey != null ? LocDB.Get(cancelLocKey) : null, null, null);
    }

    public static UIModalWindowContext ShowLocalized(ContextOwner owner, string title, string message, string ok, string cancel, Action onOk, Action onCancel)
    {
        var window = owner.Push<UIModalWindowContext>();
        window.title.text = title;
        window.message.text = message;
        window.okCaption.text = ok;
        window.cancelCaption.text = cancel;
        // An empty or null cancel text hides the cancel button.
        window.cancelButton.SetActive(!string.IsNullOrEmpty(cancel));
        window.m_onOk = onOk;
        window.m_onCancel = onCancel;
        return window;
    }

    public void OnOkClick()
    {
        // The window is removed before the callback runs, so a window the callback opens is not
        // removed with it.
        Back();
        m_onOk.SafeCall();
    }

    public void OnCancelClick()
    {
        Back();
        m_onCancel.SafeCall();
    }
}
