/*
 * Shows a modal message box in three modes. ShowMessage closes itself after one second.
 * ShowWaitBox animates trailing dots until CloseWaitBox is called. ShowMsgBoxQuit shows a confirm
 * button, and closing that box quits the application. The dot count is advanced by a
 * System.Threading.Timer on a pool thread and read on the main thread in Update, which rebuilds
 * the label text.
 */
using UnityEngine;
using System.Threading;

public class CMUiPanelPopupWaitBox : CMUiPanelBehaviour
{
    public UIButton m_ButtonConfirm;
    public UILabel m_LocalLabelMsg;

    protected bool m_bQuitMessage;
    /// <summary>
    /// While true, Update rewrites the label every frame with the current dots.
    /// </summary>
    protected bool m_bWaiting;
    /// <summary>
    /// Cycles from 0 to 7 and is written only by the timer callback.
    /// </summary>
    protected int m_nWaitDotCount;
    protected string m_MsgTxt;

    protected System.Threading.Timer m_WaitingTimer;
        
    private void Awake()
    {
        m_bWaiting = false;
        if (m_WaitingTimer != null)
        {
            m_WaitingTimer.Dispose();
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (m_bWaiting)
        {
            // Label becomes the message, two spaces, then 0 to 7 dots.
            string dotTxt = "  ";
            for (int i = 0; i < m_nWaitDotCount; ++i)
            {
                dotTxt += ".";
            }

            m_LocalLabelMsg.text = m_MsgTxt + dotTxt;
        }
    }

    public void ShowMessage(string msg)
    {
        ShowPopupPage(0, 0);
        m_ButtonConfirm.gameObject.SetActive(false);

        m_LocalLabelMsg.text = msg;

        // Auto-closes after one second; ShowWaitBox and ShowMsgBoxQuit cancel this pending close.
        Invoke("CloseWaitBox", 1.0f);
        m_bWaiting = false;
    }

    public void ShowWaitBox(string msg)
    {
        ShowPopupPage(0, 0);
        m_ButtonConfirm.gameObject.SetActive(false);

        m_LocalLabelMsg.text = msg;

        m_MsgTxt = msg;
        // Disposes any earlier timer so that only one timer advances the dots.
        if (m_WaitingTimer != null) m_WaitingTimer.Dispose();
        m_WaitingTimer = new System.Threading.Timer((state) =>
        {
            m_nWaitDotCount++;
            m_nWaitDotCount = m_nWaitDotCount % 8;
        }, this, 0, 200);

        CancelInvoke("CloseWaitBox");
        m_bWaiting = true;
    }

    public void ShowMsgBoxQuit(string msg)
    {
        ShowPopupPage(0, 0);
        m_ButtonConfirm.gameObject.SetActive(true);

        m_LocalLabelMsg.text = msg;

        // Once set, a later CloseWaitBox call quits the application.
        m_bQuitMessage = true;

        CancelInvoke("CloseWaitBox");
    }

    public void CloseWaitBox()
    {
        // Hiding and clearing the popup registration happen only if the box is still shown.
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
            NcApplicationQuit.inst.SetEventPopupCom(null);
        }

        if (m_bQuitMessage)
        {
            NcApplicationQuit.inst.AppQuit();
        }

        m_bWaiting = false;

        if (m_WaitingTimer != null)
        {
            m_WaitingTimer.Dispose();
        }
    }

    private void OnClickConfirm()
    {
        // Plays the click sound through whichever UI manager exists, the main one first.
        if (CMUiMainManager.inst != null)
        {
            CMUiMainManager.inst.PlayClickSound();
        }
        else if (CMUiGameManager.inst != null)
        {
            CMUiGameManager.inst.PlayClickSound();
        }

        CloseWaitBox();
    }

    protected override void OnAndroidBack()
    {
        OnClickConfirm();

        if (m_WaitingTimer != null)
        {
            m_WaitingTimer.Dispose();
        }
    }
}
