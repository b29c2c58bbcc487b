/*
 * Runs the result screen after a round. Start spawns the selected girl under _girlStandPos, builds
 * her face model for the current love level, sets the background and hides the formula and the
 * comment balloon. The public On methods each add Time.deltaTime to the shared _time, so their
 * timeouts assume one call per frame. Once a timeout passes, or on a tap or click where IsSkip is
 * checked, a method resets _time, shows or hides the formula or message, and sends GOTO_NEXT to
 * the attached PlayMakerFSM. OnResultEnd loads the next scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameResultController : MonoBehaviour {
    PlayMakerFSM _fsm;

    GameCommon _gameCommon;

    [SerializeField]
    GirlsDefine _girlsDefine;

    GirlModelController _girlModelController;
    GirlBaseController _girlController;
    [SerializeField]
    Transform _girlStandPos;

    [SerializeField]
    BgController _bg;

    [SerializeField]
    GameObject _commentBalloon;

    [SerializeField]
    Text _textComment;

    float _time;

    /// <summary>
    /// Caches the component on first access, so the lookup happens once per instance.
    /// </summary>
    PlayMakerFSM fsm
    {
        get
        {
            if(_fsm == null)
            {
                _fsm = GetComponent<PlayMakerFSM>();
            }
            return _fsm;
        }
    }

    /// <summary>
    /// Found by object name on first use. This throws if no object named GameCommon exists in the
    /// scene.
    /// </summary>
    GameCommon gameCommon
    {
        get
        {
            if(_gameCommon == null)
            {
                GameObject obj = GameObject.Find( "GameCommon" );
                _gameCommon = obj.GetComponent<GameCommon>();
            }
            return _gameCommon;
        }
    }

    void Start()
    {
        // 女の子のモデル作成
        GirlsDefine.GirlData girlData = _girlsDefine.Find( gameCommon.GetGirlIndex() );
        
        Transform prefabGirl = girlData._prefab;
        Transform prefabGirlModel   = girlData._prefabGirlModel;

        // モデル用GameObjectの生成
        Transform girlInst = Instantiate( prefabGirl, _girlStandPos );
        _girlController = girlInst.GetComponent<GirlBaseController>();

        // 女の子の顔のモデル作成
        Transform girlModelInst = Instantiate( prefabGirlModel );
        _girlModelController = girlModelInst.GetComponent<GirlModelController>();
        // The love level looked up for the selected girl picks which face the model shows.
        int loveLv = gameCommon.playerData.GetLoveLevel( gameCommon.GetGirlIndex() );
        _girlModelController.SetLoveLvFace( loveLv );

        _time = 0;
        _bg.Set( gameCommon.GetBgIndex() );

        // The formula stays hidden until OnResultWait fills it in and enables it.
        _girlController.formulaController.Enable( false );
        _commentBalloon.SetActive( false );
    }

    // Update is called once per frame
    void Update () {
    }

    /// <summary>
    /// Returns true only in the frame when the first touch begins or the left mouse button is
    /// pressed.
    /// </summary>
    bool IsSkip()
    {
        bool ret = false;

        // スマホのタッチ入力
        if ( Input.touchCount > 0 ) {
            Touch touch = Input.GetTouch(0);
            if( touch.phase == TouchPhase.Began )
                ret = true;
        }

        // クリック入力
        if ( Input.GetMouseButtonDown(0))
		{
            ret = true;
		}

        return ret;
    }

    public void OnResultWait()
    {
        _time += Time.deltaTime;

        if( IsSkip() || _time > 1.0f )
        {
            // Resetting _time here means the next handler starts timing from zero rather than
            // inheriting leftover time.
            _time = 0;
            // 数式表示
            int question	 = gameCommon.GetQuestionNumber();

            _girlController.formulaController.SetFormula( _girlController.msgGen.MakeFormula( question ) );
            _girlController.formulaController.SetComment( _girlController.msgGen.MakeFormulaComment( question ) );
            _girlController.formulaController.Enable( true );
            fsm.SendEvent( "GOTO_NEXT" );
        }
    }
    public void OnFormula()
    {
        _time += Time.deltaTime;
        // 3秒過ぎたら、もしくはタッチしたら次へ
        if( IsSkip() || _time > 3.0f )
        {
            _girlController.formulaController.Enable( false );

            _time = 0;

            fsm.SendEvent( "GOTO_NEXT" );
        }
    }


    public void OnFormulaWait()
    {
        _time += Time.deltaTime;
        // No skip check here, so this step always waits its full quarter second.
        if( _time > 0.25f )
        {
            // 正答テキスト
            int question = gameCommon.GetQuestionNumber();
            string msg = _girlController.msgGen.MakeResultComment( question, gameCommon.playerData.GetLoveLevel( gameCommon.GetGirlIndex() ) );
            _girlController.messageController.Enable( true );
            _girlController.messageController.SetMessage( msg );

            _time = 0;

            fsm.SendEvent( "GOTO_NEXT" );
        }
    }

    public void OnAnswer()
    {
        _time += Time.deltaTime;
        // 5秒過ぎたら、もしくはタッチしたら次へ
        if( IsSkip() || _time > 5.0f )
        {
            _girlController.messageController.Enable( false );

            _time = 0;

            fsm.SendEvent( "GOTO_NEXT" );
        }
    }

    public void OnResultEnd()
    {
        int totalPlayCount       = gameCommon.playerData.GetTotalPlayCount();
        int playCountAfterReward = gameCommon.playerData.GetPlayCountAfterLastReward();
        // Worked cases: totalPlayCount 1, 3 or 5 always recommends. So does 12 or more plays since
        // the last reward. With 3 to 11 plays since it, Random.value gives about a 10% chance. For
        // example, 4 total plays with 7 since the reward goes to the title unless the roll is 0.1
        // or less.
        bool recommendReward = totalPlayCount == 1 || totalPlayCount == 3 || totalPlayCount == 5
            || playCountAfterReward >= 12 || ( playCountAfterReward >= 3 && Random.value <= 0.1f )
        ;
        if( recommendReward )
        {
            SceneManager.LoadScene( "RecommendReward" );
        }
        else
        {
            // 好感度レベルが0の場合は、好感度をクリアする
            if( 0 >= gameCommon.playerData.GetLoveLevel( gameCommon.GetGirlIndex() ) )
            {
                gameCommon.playerData.ClearLovePoint( gameCommon.GetGirlIndex() );
            }

            SceneManager.LoadScene( "GameTitle" );
        }
    }
}
