/*
 * Drives one stage through its states. Prepare lays out plates, ball, presoner, items and goal.
 * Replace lets the player drag plates and counts the moves. Go starts the run and launches the
 * ball after the stage delay. Clear and Gameover then score the attempt and show the result view.
 * Answer searching reports each outcome to the stage manager, a winning run replays saved or
 * built-in solutions stage after stage, and autorun starts at once and moves on without a result
 * view; Retry always returns to Prepare.
 */
using UnityEngine;

public class StageState : StatefulObject
{
    [SerializeField]
    private GameObject goal;

    [SerializeField]
    private Stopper stopper;

    [SerializeField]
    private Clock clock;

    [SerializeField]
    private GameObject stage;

    [SerializeField]
    private GameObject resultViewPrefab;

    [SerializeField]
    private GameObject staffRoll;

    private float mGoTime = 0f;
    private float mPlayTime = 0f;

    private ResultViewController mResultView;

    public Ball ball { get; private set; }
    public Presoner presoner { get; private set; }

    public bool isAutorun = false;

    [SerializeField]
    private bool isRepeat = false;

    [HideInInspector]
    public float timeScale;

    [HideInInspector]
    public bool isSearchingAnswer = false;

    [HideInInspector]
    public bool isWinningRun = false;

    /// <summary>
    /// Speed steps that Rapid cycles through in order.
    /// </summary>
    private static readonly float[] Speeds = new float[]
        { 1.0f, 1.5f, 2.0f };

    /// <summary>
    /// Registers the state callbacks before anything sets state; Prepare and Replace run every
    /// frame, Go every fixed step.
    /// </summary>
    private void Awake()
    {
        EnableState(typeof(State));
        AddState(State.Prepare, null, OnPrepare);
        AddState(State.Replace, null, OnReplace);
        AddState(State.Go, OnGo);

        Application.targetFrameRate = 30;

        // Outside the Battle scene, autorun and repeat are switched off and the speed returns to
        // normal.
        if (Application.loadedLevelName != "Battle")
        {
            isAutorun = false;
            timeScale = 1.0f;
            isRepeat = false;
        }
    }

    private void OnPrepare()
    {
        // In answer-search mode the plates are not re-prepared, so the layout already in place is
        // kept.
        if (!isSearchingAnswer)
        {
            int[] savedPlates = null;
            if (isWinningRun)
            {
                int currentStage = StageManager.Instance.currentStage;
                int lastStage = StageManager.Instance.GetLastStage();
                // Walks forward to the first stage that has a saved solution, or that has the
                // built-in answer when it is the last stage. Each skip is written back to
                // StageManager, so IsLastStage checks the stage being tried. Example: current 3,
                // last 5, nothing saved for 3 but a solution for 4, so the stage becomes 4 and its
                // plates are used.
                while (currentStage <= lastStage)
                {
                    savedPlates = Game.Instance.SaveData.History(currentStage);
                    if (savedPlates == null && StageManager.Instance.IsLastStage())
                    {
                        savedPlates = StageManager.Instance.GetAnswer();
                    }
                    if (savedPlates != null)
                    {
                        break;
                    }

                    StageManager.Instance.currentStage = ++currentStage;
                }

                int handCount = Game.Instance.SaveData.HandCount(currentStage);
                DashboardManager.Instance.SetHandCount(handCount, false);
            }

            PlateManager.Instance.Prepare(savedPlates);
        }

        WindowManager.Instance.Prepare();

        // Ball and presoner are rebuilt on every Prepare, so a retry starts from fresh objects.
        if (ball != null)
        {
            Destroy(ball.gameObject);
        }
        ball = Ball.Create(stage.transform);

        if (presoner != null)
        {
            Destroy(presoner.gameObject);
        }
        presoner = Presoner.Create(stage.transform);
        presoner.Init();

        ItemManager.Instance.Prepare();

        goal.transform.localPosition = new Vector3(goal.transform.localPosition.x,
            StageManager.Instance.GetGoalY(), goal.transform.localPosition.z);
        stopper.Init();
        clock.Init();

        mGoTime = 0f;

        // The previous attempt's result view is dropped so the next Clear or Gameover builds a new
        // one.
        if (mResultView != null)
        {
            Destroy(mResultView.gameObject);
            mResultView = null;
        }

        var opening = Opening.Create(transform);
        opening.Show();

        GoNext();
    }

    public void Init()
    {
        state = State.Prepare;
    }

    public void Replace()
    {
        state = State.Replace;

        // The hand count resets only in normal play; a winning run keeps the count loaded from
        // save data in OnPrepare.
        if (!isWinningRun)
        {
            DashboardManager.Instance.SetHandCount(0, true);
        }
    }

    private void OnReplace()
    {
        // Only one input kind is handled per frame: a press wins over a drag, and a drag wins over
        // a release.
        if (InputInterface.isClick())
        {
            var position = Camera.main.ScreenToWorldPoint(InputInterface.position);

            Collider2D target = null;
            // A zero-size area at the pointer finds the colliders under it; the first one named
            // Plate is chosen and other hits are ignored.
            foreach(var collider in Physics2D.OverlapAreaAll(position, position))
            {
                if (collider.name == "Plate")
                {
                    target = collider;
                    break;
                }
            }

            if (target != null)
            {
                PlateManager.Instance.Select(target.gameObject);
            }
            else
            {
                PlateManager.Instance.Unselect();
                SoundFXManager.Play("unselected");
            }
        }
        else if (InputInterface.isMove())
        {
            PlateManager.Instance.Move();
        }
        else if (InputInterface.isClickEnd())
        {
            // A move counts as a hand only when MoveEnd returns true.
            if(PlateManager.Instance.MoveEnd())
            {
                StageManager.Instance.IncrementHandCount();
                SoundFXManager.Play("moved");
            }

        }

        // Autorun and winning runs skip player input and start the run on their first Replace
        // frame.
        if (isAutorun || isWinningRun)
        {
            Go();
        }
    }

    private void OnGo()
    {
        // Refreshed on every Go step, so the Clear and Gameover logs measure time from the last Go
        // step.
        mPlayTime = Time.fixedTime;

        PlateManager.Instance.Unselect();

        // With a 1.5 s delay and 0.02 s steps, the ball launches after about 75 steps, on the
        // first step whose total passes the delay.
        mGoTime += Time.deltaTime;
        if (mGoTime > StageManager.Instance.GetDelay())
        {
            stopper.Bomb();
            ball.Go();
            GoNext();
        }
    }

    public float GetRestDelay()
    {
        // Time left before launch, never negative: with a delay of 2 and 0.5 s waited it gives
        // 1.5, and after launch it stays 0 until the next Prepare.
        return Mathf.Max(0f, StageManager.Instance.GetDelay() - mGoTime);
    }

    public void Go()
    {
        presoner.Go();
        clock.Go();
        ball.Sleep();
        ItemManager.Instance.Go();

        // Everyplay Recording
        if (EveryplayUtil.IsRecordingSupported())
        {
            // Devices reporting 256 MB of system memory or less are flagged as low-memory for
            // recording.
            Everyplay.SharedInstance.SetLowMemoryDevice(
                SystemInfo.systemMemorySize <= 256);
            Everyplay.SharedInstance.StartRecording();
        }

        // DashBoard
        DashboardManager.Instance.Go();

        // The state changes last, after every actor has been started.
        state = State.Go;
    }

    public void Clear()
    {
        // プレソナのクリアフラグが成立しない間は操作を受け付けない
        if (CanGoPreson)
        {
            // Search mode only reports the result to the stage manager, with no score, music or
            // result view.
            if (isSearchingAnswer)
            {
                StageManager.Instance.SearchNext(true);
            }
            else if (isWinningRun)
            {
                ProcessWinningRunWhenResult();
            }
            else
            {
                Debug.Log("Clear:" + (Time.fixedTime - mPlayTime));
                state = State.Clear;
                // Passes the stage, stars, hand count and current plate layout to the game's score
                // update.
                Game.Instance.TryRefreshScore(StageManager.Instance.currentStage,
                    StageManager.Instance.GetStar(), true,
                    StageManager.Instance.handCount, PlateManager.Instance.ToArray());
                MusicManager.Play("fanfare", false);

                if (isAutorun)
                {
                    // Repeat makes autorun replay the same stage; otherwise it advances first.
                    if (!isRepeat)
                    {
                        StageManager.Instance.GoNext();
                    }
                    Retry();
                }
                else
                {
                    // Created once per Prepare under this object's parent, with its local
                    // transform reset and a link back to this state.
                    if (mResultView == null)
                    {
                        GameObject go = Instantiate(resultViewPrefab) as GameObject;
                        go.transform.parent = transform.parent;
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localRotation = Quaternion.identity;
                        go.transform.localScale = Vector3.one;
                        mResultView = go.GetComponent<ResultViewController>();
                        mResultView.stageState = this;
                    }

                    mResultView.Deploy(StageManager.Instance.GetStar());
                }
            }
        }
    }

    public void Gameover()
    {
        // プレソナのクリアフラグが成立しない間（スタートしていない時）は操作を受け付けない
        if (CanGoPreson)
        {
            if (isSearchingAnswer)
            {
                StageManager.Instance.SearchNext(false);
            }
            else if (isWinningRun)
            {
                ProcessWinningRunWhenResult();
            }
            else
            {
                WindowManager.Instance.FlyAllBalloons();
                Debug.Log("Gameover:" + (Time.fixedTime - mPlayTime));
                state = State.Gameover;

                if (mResultView == null)
                {
                    GameObject go = Instantiate(resultViewPrefab) as GameObject;
                    go.transform.parent = transform.parent;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;
                    mResultView = go.GetComponent<ResultViewController>();
                    mResultView.stageState = this;
                }
                mResultView.Deploy(0);

                ball.Die();
                presoner.Stop();

                MusicManager.Play("gameover", false);
            }
        }
    }

    private void ProcessWinningRunWhenResult()
    {
        // A winning run continues after both clears and failures: the last stage ends with the
        // staff roll at normal speed, and any other stage advances and replays.
        if (StageManager.Instance.IsLastStage())
        {
            state = State.WinningRun;
            staffRoll.SetActive(true);
            staffRoll.GetComponent<Animator>().Play("StaffRoll.Play");
            Time.timeScale = 1f;
            GoNext();
        }
        else
        {
            StageManager.Instance.GoNext();
            Retry();
        }

    }

    public void Retry()
    {
        // Ball and presoner are stopped before the state returns to Prepare, which rebuilds them.
        ball.Stop();
        presoner.Stop();
        state = State.Prepare;
    }

    public bool CanGoPreson
    {
        // True only once the run has started, so Clear and Gameover are ignored while preparing
        // and moving plates.
        get { return (State)state == State.Go || (State)state == State.Going; }
    }

    public bool IsClear
    {
        get { return (State)state == State.Clear; }
    }

    public bool IsGameover
    {
        get { return (State)state == State.Gameover; }
    }

    public void Rapid()
    {
        // Steps 1 → 1.5 → 2 → 1; a value not in the list gives index -1 and so wraps to 1.
        int index = System.Array.IndexOf(Speeds, timeScale);
        timeScale = (index + 1 < Speeds.Length) ? Speeds[index + 1] : Speeds[0];
        Time.timeScale = timeScale;

        DashboardManager.Instance.SetRapid(timeScale);
    }

    public void SetSpeed(float v)
    {
        // Unlike Rapid, this leaves the dashboard's speed display unchanged.
        timeScale = v;
        Time.timeScale = timeScale;
    }

    void OnDisable()
    {
        Debug.Log("OnDisable");
        // Disabling the stage ends a winning run, so the next enable starts in normal play.
        isWinningRun = false;
    }
}
