/*
 * Runs a scripted event as a queue of commands that share one context of girl, model and
 * message-window controllers. Exec takes an EventBase's list and steps it at once, then Update
 * keeps stepping each frame. Each command gets Init once when it becomes current, then its Exec is
 * polled until it returns true. Commands that end on their first Exec chain within one frame, and
 * one that had to wait ends that frame's step. When the list runs out, the list is dropped and
 * OnCompleted fires.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// One event: a background index (negative lets the scene pick one at random), a girl index into
/// the girl definitions, and commands run in list order.
/// </summary>
public class EventBase
{
	public int bgIndex;
	public int girlIndex;
	public List<IEventCommand>	commandList;
}
/**
 * 更新情報
 */
public class EventContext
{
	/// <summary>
	/// Filled in by the scene before Exec and read by every command, so each must be set before a
	/// command that uses it runs.
	/// </summary>
	public GirlBaseController	girlController;
	public GirlModelController	girlModelController;
	public MessageWindowController	messageWindowController;
}
/**
 *イベントコマンドインタフェイス
 */
public interface IEventCommand
{
	void Init (EventContext context);
	/**
	 * true：コマンド終了
	 */
	bool Exec (EventContext context);
}

/**
 * 娘情報設定コマンド
 */
public class EventCommandGirlFace : IEventCommand
{
	private string	_eye;
	private string	_face;
	private string	_head;

	public EventCommandGirlFace(string e,string f,string h)
	{
		_eye = e;
		_face = f;
		_head = h;
	}

	/// <summary>
	/// Applies eye, face and head in Init, and Exec ends at once, so this command never holds the
	/// queue.
	/// </summary>
	public void Init (EventContext context)
	{
		context.girlModelController.SetEye (_eye,false);
		context.girlModelController.SetFace (_face);
		context.girlModelController.SetHead (_head);
	}
	
	public bool Exec (EventContext context)
	{
		return true;
	}
}

/**
 * 娘メッセージ表示コマンド
 */
public class EventCommandGirlMessage : IEventCommand
{
	private string	_msg;

	public EventCommandGirlMessage(string msg)
	{
		_msg = msg;
	}

	public void Init (EventContext context)
	{
		context.girlController.messageController.Enable (true);
		context.girlController.messageController.SetMessage (_msg);
	}

	/// <summary>
	/// A touch that began this frame on the first finger, or a left mouse press this frame, ends
	/// the command; the balloon is hidden before reporting done.
	/// </summary>
	public bool Exec (EventContext context)
	{
		bool bInput = false;

		// タッチ操作
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Began) {
				bInput = true;
			}
		} 
		// マウス操作
		if (Input.GetMouseButtonDown(0)) {
			bInput = true;
		}

		if (bInput) {
			context.girlController.messageController.Enable (false);
			return true;
		}
		return false;
	}
}
/**
 * 娘表示コマンド
 */
public class EventCommandGirlShow : IEventCommand
{
	private float _time = 0;
	private float _fadeTime = 1.0f;

	public EventCommandGirlShow()
	{
	}

	public void Init (EventContext context)
	{
		_time = 0;
		context.girlController.SetAlpha (0);
		context.girlController.gameObject.SetActive (true);
	}
	
	public bool Exec (EventContext context)
	{
		_time += Time.deltaTime;

		// With the 1-second fade at about 0.0167 s per frame, alpha climbs 0.017, 0.033 and so on;
		// the first frame whose total passes 1 sets alpha to exactly 1 and ends.
		if (_time > _fadeTime) {
			_time = _fadeTime;
			context.girlController.SetAlpha (1);
			return true;
		}

		float alpha = _time / _fadeTime;
		context.girlController.SetAlpha (alpha);
		return false;
	}
}

/**
 * メッセージ表示コマンド
 */
public class EventCommandMessage : IEventCommand
{
	private string	_msg;

	public EventCommandMessage(string msg)
	{
		_msg = msg;
	}

	public void Init (EventContext context)
	{
		context.messageWindowController.Enable (true);
		context.messageWindowController.SetMessage (_msg);
	}

	public bool Exec (EventContext context)
	{
		bool bInput = false;

		// タッチ操作
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Began) {
				bInput = true;
			}
		} 
		// マウス操作
		if (Input.GetMouseButtonDown(0)) {
			bInput = true;
		}

		if (bInput) {
			context.messageWindowController.Enable (false);
			return true;
		}
		return false;
	}
}

/**
 * 時間経過コマンド
 */
public class EventCommandTimerWait : IEventCommand
{
	private float	_waitTime;
	private float	_time;

	public EventCommandTimerWait(float waitTime)
	{
		_waitTime = waitTime;
	}

	public void Init (EventContext context)
	{		
		_time = 0;
	}

	/// <summary>
	/// Counts scaled frame time from Init: a 2-second wait at 60 fps ends after about 120 frames,
	/// and a wait of zero or less ends on the first Exec.
	/// </summary>
	public bool Exec (EventContext context)
	{
		_time += Time.deltaTime;
		if (_time >= _waitTime) {
			return true;
		}
		return false;
	}
}

/**
 * イベント実行
 */
public class EventManager : MonoBehaviour
{
	public delegate void Completed ();

	public EventContext context = new EventContext ();
	public Completed OnCompleted;

	private List<IEventCommand> _commands;
	private int _index;
	private bool _initialized;
	private bool _waited;

	/// <summary>
	/// Starts at once, so an event whose commands all end at once completes inside this call.
	/// </summary>
	public void Exec (EventBase ev)
	{
		_commands = ev.commandList;
		_index = 0;
		_initialized = false;
		Step ();
	}

	void Update ()
	{
		if (_commands != null) {
			Step ();
		}
	}

	private void Step ()
	{
		// For [face, show, message], face inits and ends, and show inits and returns false, so the
		// step stops; when show later ends, it had waited, so message only starts on the next
		// frame.
		while (_index < _commands.Count) {
			IEventCommand command = _commands [_index];
			if (!_initialized) {
				command.Init (context);
				_initialized = true;
				_waited = false;
			}
			if (!command.Exec (context)) {
				_waited = true;
				return;
			}
			_index++;
			_initialized = false;
			// A command that waited ends this frame's step, so the tap that ended it does not end the
			// next one too; commands that end at once run on in the same step.
			if (_waited && _index < _commands.Count) {
				return;
			}
		}
		// Cleared before the callback, so Update stops stepping and a callback that calls Exec
		// again keeps its new list; an empty list reaches here at once.
		_commands = null;
		if (OnCompleted != null) {
			OnCompleted ();
		}
	}
}
