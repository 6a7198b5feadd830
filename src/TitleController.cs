/*
 * Title screen helpers: help pages whose sprites follow the system language, labels for the
 * current and maximum score, a paged help view and a quit confirmation. Both dialogs narrow UI
 * input to their own layer when deployed and close on the system menu tap while active.
 */
using UnityEngine;

public class Contents : MonoBehaviour
{
    private const string ResourceBasePath = "Title/Sprite/Help/";

    private const int MaxContentId = 7;

    private void Start()
    {
        string language;
        // Chinese and English have their own sprite folders; every other language falls back to
        // Japanese.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.English:
                language = Application.systemLanguage.ToString();
                break;
            default:
                language = SystemLanguage.Japanese.ToString();
                break;
        }

        ReplaceSprites(language, "Title");
        ReplaceSprites(language, "Description");
    }

    private void ReplaceSprites(string language, string type)
    {
        Sprite[] sprites = Resources.LoadAll<Sprite>(ResourceBasePath + language + "/" + type);
        print(sprites.Length);
        // Page i takes sprite i-1 for pages 1 to 7, so each folder, such as
        // Title/Sprite/Help/English/Title, must hold at least seven sprites.
        for(int i = 1; i <= MaxContentId; i++)
        {
            var target = transform.Find(string.Format(
                "Page{0}/{1}", i.ToString(), type)).GetComponent<UI2DSprite>();
            target.sprite2D = sprites[i - 1];
            target.MakePixelPerfect();
        }
    }
}

public class CurrentScoreLabel : MonoBehaviour
{
    void OnEnable()
    {
        GetComponent<UINumberLabelController>().SetValue(Game.Instance.SaveData.TotalScore());
    }
}

public class HelpViewController : MonoBehaviour
{
    GameObject[] pages;

    void Awake()
    {
        UIGrid grid = GetComponentsInChildren<UIGrid>(true)[0];
        pages = new GameObject[grid.transform.childCount];

        // Pages are found by name, Page1 to PageN, where N is the grid's child count.
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = grid.transform.FindChild("Page" + (i + 1)).gameObject;
        }
    }

    void Update()
    {
        if (AppController.IsTapSystemMenu() && UIUtil.IsActiveUI(gameObject))
        {
            OnTapCancel();
        }
    }

    int currentPage
    {
        get
        {
            UIGrid grid = GetComponentsInChildren<UIGrid>(true)[0];
            UIScrollView scroll = GetComponentsInChildren<UIScrollView>(true)[0];
            // Rounds the scroll offset to the nearest page: an offset of 1100 with cell width 500
            // gives 2.2 + 0.5 = 2.7, truncated to page 2.
            return (int) ((scroll.GetComponent<UIPanel>().clipOffset.x / grid.cellWidth) + 0.5f);
        }

        set
        {
            UICenterOnChild center = GetComponentsInChildren<UICenterOnChild>(true)[0];
            // Out-of-range pages are clamped, so next on the last page and previous on the first
            // stay where they are.
            center.CenterOn(pages[Mathf.Clamp(value, 0, pages.Length - 1)].transform);
        }
    }

    public void OnTapNextPage()
    {
        currentPage++;
    }

    public void OnTapPreviousPage()
    {
        currentPage--;
    }

    private System.Action mCancelAction;

    public void OnTapCancel()
    {
        // Deploy must have supplied the action first; invoking it while unset throws.
        mCancelAction.Invoke();
    }

    public void Deploy(System.Action cancelAction, bool background)
    {
        transform.FindChild("Background").gameObject.SetActive(background);
        // Only objects on this view's layer receive UI events until another view changes the mask.
        UICamera.eventHandler.eventReceiverMask = (1 << gameObject.layer);
        gameObject.SetActive(true);

        mCancelAction = cancelAction;
    }
}

public class MaxScoreLabel : MonoBehaviour
{
    void OnEnable()
    {
        // A constant, unlike the current score, which comes from save data.
        GetComponent<UINumberLabelController>().SetValue(162);
    }
}

public class QuitConfirmViewController : MonoBehaviour
{
    [HideInInspector]
    public TitleController TitleController;

    public void OnTapCancel()
    {
        gameObject.GetComponent<Animator>().Play("close", 0, 0f);
        TitleController.EnterTop();
    }

    public void OnTapQuit()
    {
        Application.Quit();
    }

    public void Deploy()
    {
        UICamera.eventHandler.eventReceiverMask = (1 << gameObject.layer);
        gameObject.SetActive(true);
        gameObject.GetComponent<Animator>().Play("open", 0, 0f);
    }

    void Update()
    {
        // The back tap cancels only while the animator is in its open state, so it does not fire
        // again once closing has begun.
        if (AppController.IsTapSystemMenu() &&
            gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open") &&
            UIUtil.IsActiveUI(gameObject))
        {
            OnTapCancel();
        }
    }
}
