/*
 * Base for screen components whose canvas SetViewActive toggles before calling the matching enable
 * or disable hook.
 */
using UnityEngine;

public abstract class BaseScene : MonoBehaviour
{
	public GameObject m_canvas;

#region virtuals

	public virtual void Init()
    {
    }
#endregion

	protected virtual void OnViewDisable()
	{

	}

	protected virtual void OnViewEnable()
	{

	}

	public void SetViewActive(bool active)
	{
		m_canvas.SetActive(active);
		if (active)
			OnViewEnable();
		else
			OnViewDisable();
	}

}
