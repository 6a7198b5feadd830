/*
 * Builds the stage select screen. Awake creates a page of nine stage buttons for each group of
 * unlocked stages, plus a row of page indicator buttons. Deploy scrolls to the page holding a
 * given stage and, on the first visit, schedules the help view. No page index is stored:
 * currentPage reads the scroll panel's clip offset and sets the page by centering on it, and tap
 * handlers parse numbers back out of the button names set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;


public class SelectViewController : MonoBehaviour
{
    #region 面倒くさい系メンバ変数
    [HideInInspector] public TitleController TitleController;
    #endregion


    #region UnityEditor上で編集
    [SerializeField] GameObject StageButtonPrfab;
    [SerializeField] GameObject PageButtonPrefab;
    [SerializeField] GameObject HelpViewPrefab;
    #endregion


    #region プライベートメンバ変数
    //ステージセレクト画面を複数持ってスワイプ時に切り替え
    List<GameObject> StageSelectPageObjects = new List<GameObject>();  // ステージセレクトページ一覧
    List<GameObject> PageButtonObjects = new List<GameObject>();        // ページボタン一覧

    HelpViewController mHelpView;
    #endregion


    #region メソッド
    #region タップ時呼び出し
    /* 戻るボタンタップ */
    public void OnTapCancel()
    {
        TitleController.EnterTop();
    }

    /* ステージボタンタップ */
    public void OnTapStage()
    {
        BattleParameter BParam = new BattleParameter();

        // A button named "Stage12" gives stage 12.
        BParam.stage = System.Convert.ToInt32(UIButton.current.name.Replace("Stage", string.Empty));

        // Starts the wipe transition, then asks the locate service to switch to BattleController
        // with the parameter; the completion callback does nothing.
        WipeView.WipeOut();
        GameKit.ServiceUtil.Service<GameKit.LocateService>().switchController(
            "BattleController", // 遷移先のController名
            BParam, // 遷移先Controllerに渡すBattleParameter
            (bool comp) => { });
    }

    /* 次のページへボタン タップ */
    public void OnTapNextPage()
    {
        // Wraps past the last page: with 2 pages, page 1 goes to 0.
        currentPage = (currentPage + 1) % StageSelectPageObjects.Count;
    }

    /* ページボタン タップ */
    void OnTapPageButton()
    {
        var page = System.Convert.ToInt32(UIButton.current.name.Replace("Page", string.Empty));

        currentPage = page;
    }

    /* 前のページへボタン タップ */
    public void OnTapPreviousPage()
    {
        // Adding the count before the modulo keeps the result non-negative: with 2 pages, page 0
        // goes to 1.
        currentPage = (currentPage - 1 + StageSelectPageObjects.Count) % StageSelectPageObjects.Count;
    }
    #endregion


    /// <summary>
    /// Awakes this instance.
    /// </summary>
    void Awake()
    {
        // Nine stages per page, rounded up, so 10 unlocked stages give 2 pages.
        var pageCount = Mathf.CeilToInt(Game.Instance.SaveData.UnlockedStage / 9.0F);
        var grid = GetComponentsInChildren<UIGrid>(true)[0];
        for (int i = 0; i < pageCount; i++) // i -> stagePageIndex
        {
            //StagePageObjectsに格納
            // オブジェクト生成
            var pageObject = new GameObject("Page" + i);
            pageObject.transform.parent = grid.gameObject.transform;
            pageObject.transform.localPosition = new Vector3(grid.cellWidth * i, 0, 0);
            pageObject.transform.localScale = Vector3.one;

            StageSelectPageObjects.Add(pageObject);

            for (int j = 0; j < 9; j++)    // j -> stageButtonIndex
            {
                // Stage numbers start at 1, so slot 0 of page 1 is stage 10.
                int stageIndex = i * 9 + j + 1;

                //オブジェクト生成
                var obj = (GameObject)Instantiate(StageButtonPrfab, Vector3.zero, Quaternion.identity);
                obj.transform.parent = pageObject.transform;
                // Lays the slots out in a 3×3 grid centered on the page: slot 0 sits at (-200,
                // 150), slot 4 at (0, 0) and slot 8 at (200, -150).
                obj.transform.localPosition = new Vector3((j % 3 - 1) * 200, -(j / 3 - 1) * 150, 0.0F);
                obj.transform.localScale = Vector3.one;
                obj.name = "Stage" + stageIndex; // ステージ番号

                // クリア済みステージ用
                if (stageIndex <= Game.Instance.SaveData.UnlockedStage)
                {
                    // Only unlocked stages get the OnTapStage handler; the rest have their
                    // UIButton disabled.
                    obj.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "OnTapStage"));
                }
                else
                {
                    obj.GetComponent<UIButton>().enabled = false;
                }

                for (int k = 0; k < 3; k++)
                {
                    // Activates as many of the first child's three children as the stage's high
                    // score: a score of 2 turns on children 0 and 1, and 0 turns on none.
                    obj.transform.GetChild(0).GetChild(k).gameObject.SetActive(k < Game.Instance.SaveData.HighScore(stageIndex));
                }


                // クリアしていたら数字は通常表記、クリアしていなかったら??って表記
                if (stageIndex <= Game.Instance.SaveData.UnlockedStage)
                {
                    // Pads to two digits, so stage 7 uses "clear_07" and stage 12 uses "clear_12".
                    obj.transform.FindChild("Number").GetComponent<UISprite>().spriteName = "clear_" + stageIndex.ToString().PadLeft(2, '0');
                }
                else
                {
                    obj.transform.FindChild("Number").GetComponent<UISprite>().spriteName = "not_clear";
                }

            }

            //オブジェクト生成
            var obj2 = (GameObject)Instantiate(PageButtonPrefab);
            obj2.transform.parent = this.transform;
            // Centers the indicator row on x = 0 with 64 units between buttons; with 2 pages they
            // sit at -32 and 32.
            obj2.transform.localPosition = new Vector3((i - 0.5F * (pageCount - 1)) * 64, -274, 0.0F);
            obj2.transform.localScale = Vector3.one;
            obj2.name = "Page" + i;
            obj2.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "OnTapPageButton"));
            PageButtonObjects.Add(obj2);
        }
    }

    // ビュー配置
    public void Deploy( int stage )
    {
        gameObject.SetActive( true );
        // Nine stages per page: stage 9 maps to page 0 and stage 10 to page 1.
        currentPage = ( stage - 1 ) / 9;

        // ヘルプは表示されてたら削除しとく
        if( mHelpView != null )
        {
            // Also removes the help view when that view's callback re-enters Deploy.
            Object.Destroy( mHelpView.gameObject );
            mHelpView = null;
        }

        /* 初回時にヘルプ出す */
        if( !Game.FinishedTutorial )
        {
            // 一度呼ばれたらもう呼ばれない
            Game.FinishedTutorial = true;

            // The flag is set before the help appears one second later. When the help view calls
            // back into Deploy with the same stage, the else branch runs and the old help view is
            // destroyed above.
            DelayTask.Request( () =>
            {
                var obj = (GameObject)Instantiate( HelpViewPrefab );
                obj.transform.parent = transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
                NGUITools.AdjustDepth( obj, 1000 );
                mHelpView = obj.GetComponent<HelpViewController>();
                mHelpView.Deploy( () => { Deploy( stage ); }, background : true );
            }, 1.0F );
        }
        else
        {
            // Limits UICamera event receivers to this view's layer; in the tutorial branch this
            // waits for the re-entered Deploy.
            UICamera.eventHandler.eventReceiverMask = 1 << gameObject.layer;
        }
    }
    #endregion


    #region Unity3Dメソッド
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        if (!UIUtil.IsActiveUI(gameObject)) return;

        //現在の位置からスワイプ位置をページ番号へ変換したものに沿って表示ページを変更
        RefreshPageButton();

        if (AppController.IsTapSystemMenu())
        {
            OnTapCancel();
        }
    }
    #endregion // Unity3Dメソッド


    #region private
    /// <summary>
    /// 現在のページ番号
    /// スワイプ終了時のリストのオフセット位置を０ページ目からのオフセットに置き換えたもの
    /// </summary>
    int currentPage
    {
        get
        {
            // Rounds the clip offset to the nearest page: with a cell width of 1000, an offset of
            // 1400 gives 1.9 and so page 1, while 1600 gives 2.1 and so page 2.
            UIGrid Grid = GetComponentsInChildren<UIGrid>(true)[0];
            UIScrollView ScrollView = GetComponentsInChildren<UIScrollView>(true)[0];

            // 次のページ -> ページ幅ぶん直前のページより計算で大きな値となっている
            return (int)(ScrollView.GetComponent<UIPanel>().clipOffset.x / Grid.cellWidth + 0.5f);
        }

        set
        {
            UICenterOnChild Center = GetComponentsInChildren<UICenterOnChild>(true)[0];
            // Scrolls by centering the page object; later reads come from the resulting clip
            // offset.
            Center.CenterOn(StageSelectPageObjects[value].transform);
        }
    }


    //現在のページに合わせてページボタンの表示を更新
    void RefreshPageButton()
    {
        int currentPageNum = currentPage;

        for (var i = 0; i < PageButtonObjects.Count; i++)
        {
            if (i == currentPageNum)
            {
                PageButtonObjects[i].GetComponent<UIButton>().normalSprite = "pointer_on";
            }
            else
            {
                PageButtonObjects[i].GetComponent<UIButton>().normalSprite = "pointer_off";
            }
        }
    }
    #endregion // private

}
