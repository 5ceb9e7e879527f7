using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The developer menu. A knob opens and closes it; the first opening authorizes the backdoor, which
/// lets the plugins add their titles and buttons (onBackdoorAuthorizedDelegate).
/// </summary>
public class OGBackdoor : BasePlugin
{
    public delegate void OnBackdoorAuthorizedDelegate();

    public OnBackdoorAuthorizedDelegate onBackdoorAuthorizedDelegate;

    const float KnobMargin = 40f;
    const float RowHeight = 60f;

    GameObject m_knob = null;
    Text m_knobText = null;
    GameObject m_menu = null;
    Text m_status = null;
    float m_nextRowY = 0f;
    bool m_isAuthorized = false;

    #region Plugin

    public override void Init()
    {
        // Knob: a Button with a child Text.
        m_knob = NewChild("BackdoorKnob", transform);
        m_knob.AddComponent<Button>().onClick.AddListener(ToggleMenu);
        m_knobText = NewChild("BackdoorKnob Text", m_knob.transform).AddComponent<Text>();
        m_knobText.text = "OG";

        // Menu: closed (inactive) until the knob opens it; rows go down from the top of the screen.
        m_menu = NewChild("BackdoorMenu", transform);
        m_menu.SetActive(false);
        m_nextRowY = Screen.height / 2f - RowHeight;

        m_status = NewRow("BackdoorStatus").AddComponent<Text>();
        m_status.text = string.Empty;

        if (m_logEnabled) Debug.Log("[OGBackdoor].Init: knob created.");

        // Opened once the current frame is over, so that TechMgr has finished its Init and listens to
        // the authorization.
        if (OGKey.OpenBackdoorOnStartup)
        {
            StartCoroutine(OpenOnStartup());
        }
    }

    #endregion

    #region Public API

    public void SetKnobPosition(BackdoorKnobPosition position)
    {
        if (m_knob == null)
            return;

        // The screen's centre is the origin.
        if (position == BackdoorKnobPosition.TopRight)
        {
            m_knob.transform.localPosition = new Vector3(Screen.width / 2f - KnobMargin, Screen.height / 2f - KnobMargin, 0f);
        }
    }

    public void SetKnobTextColor(Color color)
    {
        if (m_knobText == null)
            return;

        m_knobText.color = color;
    }

    public void AddTitle(string text)
    {
        NewRow(text).AddComponent<Text>().text = text;
    }

    /// <summary>
    /// A button object named after its label; clicking it runs action.
    /// </summary>
    public void AddButton(string label, UnityAction action)
    {
        GameObject button = NewRow(label);
        button.AddComponent<Button>().onClick.AddListener(action);
        button.AddComponent<Text>().text = label;

        if (m_logEnabled) Debug.Log("[OGBackdoor].AddButton: " + label);
    }

    public void AddSpacing()
    {
        NewRow("Spacing");
    }

    public void SetStatus(string text)
    {
        m_status.text = text;
        Debug.Log("[OGBackdoor] Status: " + text);
    }

    #endregion

    #region Private Method

    IEnumerator OpenOnStartup()
    {
        yield return null;

        if (!m_menu.activeSelf)
        {
            ToggleMenu();
        }
    }

    void ToggleMenu()
    {
        bool open = !m_menu.activeSelf;
        m_menu.SetActive(open);

        if (m_logEnabled) Debug.Log("[OGBackdoor].ToggleMenu: " + (open ? "opened" : "closed"));

        if (open && !m_isAuthorized)
        {
            Authorize();
        }
    }

    /// <summary>
    /// The first opening: remembered in the stats and announced once.
    /// </summary>
    void Authorize()
    {
        m_isAuthorized = true;

        TechMgr.Stats.db.hasOpenedBackdoor = true;
        TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();

        if (m_logEnabled) Debug.Log("[OGBackdoor].Authorize: backdoor authorized.");

        if (onBackdoorAuthorizedDelegate != null)
        {
            onBackdoorAuthorizedDelegate();
        }
    }

    GameObject NewRow(string name)
    {
        GameObject row = NewChild(name, m_menu.transform);
        row.transform.localPosition = new Vector3(0f, m_nextRowY, 0f);
        m_nextRowY -= RowHeight;
        return row;
    }

    static GameObject NewChild(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    #endregion
}
