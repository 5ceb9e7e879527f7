/*
 * Switches between screen prefabs, each a BaseScene loaded from Resources at Prefabs/Scenes/ plus
 * its type name and instantiated under this object. GoToScene waits a frame, shows or creates the
 * target, then destroys every other BaseScene. The popup methods add a scene without removing
 * others. Lookups use FindObjectOfType, so each scene type is expected to have one instance.
 */
using System.Collections;
using UnityEngine;

public class Scenes : MonoBehaviour
{
    public void Init()
    {
        DisableAllScenes();
    }

    public void GoToScene<T>() where T : BaseScene
    {
        // The switch runs in a coroutine and finishes frames after this call returns.
        StartCoroutine(DisableAndGoToScene<T>());
    }

    IEnumerator DisableAndGoToScene<T>() where T : BaseScene
    {
        var isTargetSceneShown = false;
        yield return new WaitForEndOfFrame();
        ShowScene<T>();
        // Polls once per frame until an instance of T exists; ShowScene instantiates
        // synchronously, so this usually ends on the first pass.
        while (!isTargetSceneShown)
        {
            var scene = FindObjectOfType<T>();
            if (scene != null)
            {
                isTargetSceneShown = true;
            }
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        // Removal comes last, so the old scene stays until the new one exists.
        DisableAllScenesExceptScene<T>();
    }

    public void PopupAndShowScene<T>() where T : BaseScene
    {
        StartCoroutine(WaitAndPopupScene<T>());
    }

    public void PopupAndHideScene<T>() where T : BaseScene
    {
        StartCoroutine(WaitAndPopupHiddenScene<T>());
    }

    IEnumerator WaitAndPopupScene<T>() where T : BaseScene
    {
        yield return new WaitForEndOfFrame();
        ShowScene<T>();
    }

    public void CloseScene<T>() where T : BaseScene
    {
        var scene = FindObjectOfType<T>();
        if (scene != null)
        {
            scene.SetViewActive(false);
            // Calling SetViewActive(false) first lets OnViewDisable run before destruction.
            Destroy(scene.gameObject);
        }
    }

    void DisableAllScenes()
    {
        var scenes = FindObjectsOfType<BaseScene>();
        foreach (var scene in scenes)
        {
            // Destroy takes effect after the current Update loop; in ReloadScene, GoToScene's
            // end-of-frame wait lets the old instance go first, so ShowScene creates a fresh one.
            Destroy(scene.gameObject);
        }
    }

    public void ReloadScene<T>() where T : BaseScene
    {
        DisableAllScenes();
        GoToScene<T>();
    }

    void DisableAllScenesExceptScene<T>() where T : BaseScene
    {
        var scenes = FindObjectsOfType<BaseScene>();

        foreach (var scene in scenes)
        {
            // Matches by type name, not type, so a subclass of T with another name is destroyed.
            if (scene.GetType().Name == typeof(T).Name)
                continue;
            Destroy(scene.gameObject);
        }
    }

    void ShowScene<T>() where T : BaseScene
    {
        var instance = FindObjectOfType<T>();
        if (instance == null)
        {
            GameObject go = Instantiate(Resources.Load("Prefabs/Scenes/" + typeof(T).Name),
                transform, false) as GameObject;
            go.name = typeof(T).Name;
            var scene = go.GetComponentInChildren<BaseScene>();
            scene.SetViewActive(true);

            // GetComponentInChildren skips inactive objects; if no active Canvas is found, the
            // camera goes onto m_canvas's Canvas.
            if (go.GetComponentInChildren<Canvas>() == null)
            {
                go.GetComponentInChildren<BaseScene>().m_canvas.GetComponent<Canvas>().worldCamera = Camera.main;
            }
            else
            {
                foreach (var canvas in go.GetComponentsInChildren<Canvas>())
                {
                    canvas.worldCamera = Camera.main;
                }
            }
        }
        else
        {
            instance.SetViewActive(true);
        }
    }

    IEnumerator WaitAndPopupHiddenScene<T>() where T : BaseScene
    {
        yield return new WaitForEndOfFrame();
        var scene = FindObjectOfType<T>();
        if (scene == null)
        {
            GameObject go = Instantiate(Resources.Load("Prefabs/Scenes/" + typeof(T).Name),
                transform, false) as GameObject;
            go.name = typeof(T).Name;

            // Setting the canvas inactive directly means OnViewDisable does not run for a new
            // hidden popup.
            go.GetComponentInChildren<BaseScene>().m_canvas.SetActive(false);

            if (go.GetComponentInChildren<Canvas>() == null)
            {
                go.GetComponentInChildren<BaseScene>().m_canvas.GetComponent<Canvas>().worldCamera = Camera.main;
            }
            else
            {
                foreach (var canvas in go.GetComponentsInChildren<Canvas>())
                {
                    canvas.worldCamera = Camera.main;
                }
            }

        }
        else
        {
            // An existing instance is shown here, not kept hidden.
            scene.SetViewActive(true);
        }
    }


}
