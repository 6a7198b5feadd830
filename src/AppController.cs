/*
 * Base for app controllers: it lazily finds and caches the AppLocateService, and each frame it
 * turns a Home, Escape or Menu key press into a call to the subclass's OnPushBack.
 */
using UnityEngine;
using GameKit;

/// <summary>
/// アプリ共通のコントローラ基底クラス
/// </summary>
public abstract class AppController : GameKit.Controller
{
    #region UnityEditor上で編集
    [SerializeField]
    protected GameObject rootView;
	
    #endregion

    #region プライベートメンバ変数
    AppLocateService appLocate_;
    #endregion

    #region パブリックプロパティ
    public AppLocateService appLocate
    {
        get
        {
            // The service is looked up only on first access; later reads return the cached
            // reference.
            if ( appLocate_ == null )
            {
                appLocate_ = GameKit.ServiceUtil.Service<AppLocateService>();
            }

            return appLocate_;
        }
    }
    #endregion


    #region abstract
    public abstract void OnPushBack();
    #endregion

    void Start()
    {
    }


    public void Update()
    {
        if ( IsTapSystemMenu() )
        {
            OnPushBack();
        }
    }
	
	public static bool IsTapSystemMenu()
	{
        return Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu);
	}
}
