/*
 * Runs one round of the game with the chosen girl. Start instantiates her balloon prefab under the
 * stand position and her face model, shows the face for her love level and sets the background. It
 * also resets the round's counts and stage in GameCommon and shows the start message. Update
 * leaves the start or success message on a tap or a timeout by calling NextQuestion, which picks
 * the stage from the success count and asks a number. OnPrime and OnNotPrime feed Answer, which
 * acts only while a question is up: a wrong answer saves and loads GameResult, and a right one is
 * counted and gets a short message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The main game: her start message, then one number after another until a wrong answer sends the
/// player to GameResult. Every five right answers move the stage up, to Stage6 at most.
/// </summary>
public class GameMainController : MonoBehaviour {
    [SerializeField] GirlsDefine _girlsDefine;
    [SerializeField] Transform _girlStandPos;
    [SerializeField] BgController _bgController;
    [SerializeField] MaxPrimeNumberController _maxPrimeNumber;

    GirlModelController _girlModelController;
    GirlBaseController _girlController;

    IStage[] _stages = new IStage[] {
        new Stage1(), new Stage2(), new Stage3(), new Stage4(), new Stage5(), new Stage6()
    };

    enum State {
        StartMessage,
        Question,
        Success,
        End,
    }
    State _state;
    float _time;
    int _number;

    GameCommon _gameCommon;

    /// <summary>
    /// GameCommon is found by name on first use and then cached. If there is no active object named
    /// GameCommon, go is null and GetComponent throws.
    /// </summary>
    GameCommon gameCommon {
        get {
            if ( _gameCommon == null ) {
                GameObject go = GameObject.Find("GameCommon");
                _gameCommon = go.GetComponent<GameCommon>();
            }
            return _gameCommon;
        }
    }

    void Start() {
        int girlIndex = gameCommon.GetGirlIndex();
        GirlsDefine.GirlData data = _girlsDefine.Find( girlIndex );
        Transform girl = Instantiate( data._prefab, _girlStandPos );
        _girlController = girl.GetComponent<GirlBaseController>();
        Transform model = Instantiate( data._prefabGirlModel );
        _girlModelController = model.GetComponent<GirlModelController>();
        _girlModelController.SetLoveLvFace( gameCommon.playerData.GetLoveLevel( girlIndex ) );

        _bgController.Set( gameCommon.GetBgIndex() );

        gameCommon.ResetGameCount();
        gameCommon.SetStage( 0 );
        gameCommon.playerData.ResetLastGamePrimeNumbers();
        _maxPrimeNumber.Set( gameCommon.playerData.GetMaxSearchPrimeNumber() );

        _girlController.messageController.Enable( true );
        _girlController.messageController.SetMessage( _girlController.msgGen.MakeStartMessage() );
        _state = State.StartMessage;
        _time = 0;
    }

    void Update() {
        // _time runs in every state: it times the message waits and, during Question, the answer
        // time later passed to SetTrophy.
        _time += Time.deltaTime;
        switch ( _state ) {
            case State.StartMessage:
                // タップ、もしくは2秒で問題へ
                if ( Input.GetMouseButtonDown(0) || _time > 2.0f ) {
                    _girlController.messageController.Enable( false );
                    NextQuestion();
                }
                break;
            case State.Success:
                // タップ、もしくは1秒で次の問題へ
                if ( Input.GetMouseButtonDown(0) || _time > 1.0f ) {
                    _girlController.miniMessageController.Enable( false );
                    NextQuestion();
                }
                break;
        }
    }

    void NextQuestion() {
        // Each stage lasts five right answers and the last stage caps it. For example, 12
        // successes give 12 / 5 = 2, which is Stage3, while 40 give 8, capped to 5, which is
        // Stage6.
        int stage = System.Math.Min( gameCommon.GetSuccessCount() / 5, _stages.Length - 1 );
        gameCommon.SetStage( stage );
        _number = _stages[stage].Get( gameCommon.primeNumbers, _girlController.msgGen );
        _girlController.questionController.SetQuestion( _number );

        int girlIndex = gameCommon.GetGirlIndex();
        gameCommon.playerData.AddQuestionCount( girlIndex );
        // AddQuestionCount counts every question, but RegistQuestion is called only for a prime
        // number asked.
        if ( gameCommon.primeNumbers.IsPrimeNumber( _number ) ) {
            gameCommon.playerData.RegistQuestion( _number );
        }

        _time = 0;
        _state = State.Question;
    }

    public void OnPrime() {
        Answer( true );
    }

    public void OnNotPrime() {
        Answer( false );
    }

    void Answer( bool isPrime ) {
        // Answers are ignored while a message shows or after End, so a second click after a wrong
        // answer does nothing.
        if ( _state != State.Question ) {
            return;
        }

        bool isPrimeNumber = gameCommon.primeNumbers.IsPrimeNumber( _number );
        if ( isPrime != isPrimeNumber ) {
            // 不正解：結果画面へ
            _state = State.End;
            // End is set first, so no further answer or Update step acts. The missed number goes
            // to GameCommon, and the player data is saved before the scene changes.
            gameCommon.SetQuestionNumber( _number );
            gameCommon.playerData.Save();
            SceneManager.LoadScene( "GameResult" );
            return;
        }

        gameCommon.AddSuccessCount();
        gameCommon.playerData.AddCorrectCount( gameCommon.GetGirlIndex() );
        if ( isPrimeNumber ) {
            gameCommon.playerData.RegistPrimeNumber( _number );
        }
        // _time was reset when the question appeared, so the trophy gets the seconds taken to
        // answer.
        _girlController.questionController.SetTrophy( _time );
        _girlController.miniMessageController.Enable( true );
        _girlController.miniMessageController.SetMessage( _girlController.msgGen.MakeSuccessMessage( _number ) );
        _maxPrimeNumber.Set( gameCommon.playerData.GetMaxSearchPrimeNumber() );

        // Reset so that the success message waits up to one second.
        _time = 0;
        _state = State.Success;
    }
}
