/*
 * Switches between controllers that each live in their own additively loaded scene, caching one
 * GameObject per controller name. Start pairs each name with the scene at the same index and
 * switches to the first controller. A switch coroutine loads the scene if needed, then activates
 * the target and asks OnLSWillResume whether to proceed. On yes it stops the other loaded
 * controllers, resumes the target and calls OnLSDestroy on the others; on no it deactivates the
 * target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


namespace GameKit {


public class LocateService : MonoBehaviour 
{

    [SerializeField]
    private List<string> controllerNameList;

    [SerializeField]
    private List<string> sceneNameList;

    [SerializeField]
    private String firstController;

    /// <summary>
    /// Set from the coroutine's first step until endSwitching; while it is set, switchController
    /// drops requests without calling their completion.
    /// </summary>
    public bool isSwitching { get; private set; }
    private AsyncOperation operation;
    
    private object parameterObject;
    private Dictionary<string, string> sceneNameDictionary = new Dictionary<string, string>();
    private Dictionary<string, GameObject> controllerDictionary = new Dictionary<string, GameObject>();
    private Action<bool> switchingCompletion;

    void Start()
    {
        foreach (var controllerName in controllerNameList)
        {
            controllerDictionary.Add(controllerName, null);
            // The two lists must line up by index. A duplicate name makes Add throw, and a shorter
            // scene list throws on indexing.
            sceneNameDictionary.Add(controllerName, sceneNameList[controllerNameList.IndexOf(controllerName)]);
        }

        switchController(firstController, null, _isFirstSwitchingCompletion =>
        {
        });
    }

    void Update()
    {
    }

    /// <summary>
    /// 启动切换
    /// </summary>
    /// <param name="controllerName">Controller name.</param>
    /// <param name="param">Parameter.</param>
    public void switchController(string controllerName, object param, Action<bool> completion)
    {

        if (!isSwitching)
        {

            this.parameterObject = param;
            switchingCompletion = completion;
            // StartCoroutine runs synchronously up to the first yield, so beginSwitching has
            // already set isSwitching when this returns and a second call in the same frame is
            // ignored.
            StartCoroutine("CoroutineEntry", controllerName);
            
        }
    }

    private bool isLoaded(string controllerName)
    {
        bool isLoaded = false;
        // A null entry means the scene has not been loaded yet; names missing from
        // controllerNameList make the indexer throw.
        if (controllerDictionary[controllerName] != null)
        {
            isLoaded = true;
        }
        return isLoaded;
    }

    private IEnumerator CoroutineEntry(string controllerName)
    {

        beginSwitching();

        yield return StartCoroutine("loadController", controllerName);

        // The switch only finishes when the controller invokes this callback; until then
        // isSwitching stays true and other switches are dropped.
        willResumeController(controllerName, isWillResumeComplete =>
        {
            if (isWillResumeComplete)
            {
                // Others get OnLSStop and are deactivated before the target resumes, and
                // OnLSDestroy only afterwards. Their entries stay cached, so switching back skips
                // loading and reuses the same object.
                stopOtherController(controllerName);
                resumeController(controllerName);
                destroyOtherController(controllerName);

                endSwitching(true, controllerName);
            }
            else
            {
                endSwitching(false, controllerName);
            }
        });
    }

    private void initSwitchState()
    {
    }
    private void beginSwitching()
    {
        isSwitching = true;
        initSwitchState();
    }
    private void endSwitching(bool isSwitchingComplete, string controllerName)
    {

        // The completion runs before isSwitching clears, so a switch requested from inside it is
        // ignored.
        switchingCompletion(isSwitchingComplete);

        isSwitching = false;
        initSwitchState();

        if (!isSwitchingComplete)
        {
            // Rollback only deactivates the target; other controllers were not stopped on this
            // path.
            rollBackSwitch(controllerName);
        }
    }

    private void rollBackSwitch(string controllerName)
    {
        GameObject controllerObject = controllerDictionary[controllerName];
        controllerObject.SetActive(false);
    }

    private IEnumerator loadController(string controllerName)
    {
        if (!isLoaded(controllerName))
        {
            string sceneName = sceneNameDictionary[controllerName];

            // Waits for the additive load, then polls each frame until an active object named
            // after the controller exists, since GameObject.Find only returns active objects.
            operation = Application.LoadLevelAdditiveAsync(sceneName);

            while (!operation.isDone)
            {
                yield return null;
            }
            while (GameObject.Find(controllerName) == null)
            {
                yield return null;
            }
            GameObject controllerObject = GameObject.Find(controllerName);
            controllerDictionary[controllerName] = controllerObject;
        }
    }

    private void willResumeController(string controllerName, Action<bool> completeWillResume)
    {
        if (isLoaded(controllerName))
        {
            GameObject controllerObject = controllerDictionary[controllerName];
            Controller controller = controllerObject.GetComponent<Controller>();
            // The target is activated before OnLSWillResume, which receives the parameter stored
            // by switchController.
            controllerObject.SetActive(true);
            controller.OnLSWillResume(parameterObject, completeWillResume);
        }
    }

    private void resumeController(string controllerName)
    {
        if (isLoaded(controllerName))
        {
            GameObject controllerObject = controllerDictionary[controllerName];
            Controller controller = controllerObject.GetComponent<Controller>();
            controller.OnLSResume();
        }
    }

    private void stopOtherController(string controllerName)
    {
        foreach (KeyValuePair<string, GameObject> pair in controllerDictionary)
        {
            //移除与 controllerName 相同的
            if (!pair.Key.Equals(controllerName) && isLoaded(pair.Key))
            {
                GameObject controllerObject = pair.Value;
                Controller controller = controllerObject.GetComponent<Controller>();
                controller.OnLSStop();
                controllerObject.SetActive(false);
            }
        }
    }

    private void destroyOtherController(string controllerName)
    {
        foreach (KeyValuePair<string, GameObject> pair in controllerDictionary)
        {
            //移除与 controllerName 相同的
            if (!pair.Key.Equals(controllerName) && isLoaded(pair.Key))
            {
                GameObject controllerObject = pair.Value;
                Controller controller = controllerObject.GetComponent<Controller>();
                controller.OnLSDestroy();
            }
        }
    }
}

/// <summary>
/// Each controller GameObject must carry a subclass of this; a false result from OnLSWillResume's
/// completion makes LocateService deactivate that controller instead of committing the switch.
/// </summary>
public abstract class Controller : MonoBehaviour
{
    public abstract void OnLSWillResume(object parameterObject, Action<bool> completion);

    public abstract void OnLSResume();

    public abstract void OnLSStop();

    public abstract void OnLSDestroy();
}


}
