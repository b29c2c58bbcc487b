/*
 * Static log helpers d, i, w and e, each with an overload that takes a Unity object as console
 * context. Every call builds a LogInfo that formats the message. It then wraps the message with
 * the level, the time of day to milliseconds, the Unity frame count and the calling file and line.
 * The result goes to Unity's console. d calls exist only in builds that define
 * R3_ENABLE_DEBUG_LOG; i is sent as a warning, like w, and e as an error.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using System;
namespace R3
{
	/// <summary>
	/// R3ログ例外クラス
	/// </summary>
    public class LogLevelException : Exception
    {
        /// <summary>
        /// Only passes its message on to Exception.
        /// </summary>
        public LogLevelException(string _message)
            : base(_message)
        {
        }
    }

	/// <summary>
	/// R3ログクラス
    /// DEBUGは、R3_ENABLE_DEBUG_LOGを定義している時のみ表示。
    /// それ以外はとりあえず、logを表示している。
	/// </summary>
	public static class Log
    {
        public enum LogLevel
        {
            DEBUG,
            INFO,
            WARN,
            ERR
        }

        public struct LogInfo
        {
            public string full_format;
            public object[] args;

            public LogInfo(LogLevel _lv, string _format,params object[] _args)
            {
                // Frame 1 is the caller of the constructor, the Log method d/i/w/e; frame 2 is the
                // code that called it.
                StackFrame stackFrame = new StackFrame(2, true);

				string line_log;
                // With no arguments the format is used as is, so a plain message containing braces
                // does not make string.Format throw.
                if ( _args != null && _args.Length > 0)
                {
					line_log = string.Format(_format, _args);
                }else
                {
					line_log = _format;
				}

				// The message goes in as argument {3}, not into this format, so any braces it
				// holds are printed, not parsed. File and line come out null and 0 when no debug
				// symbols are present.
				full_format = "[{0} - {1} - (Frame:{2})] : {3}\n({4}:{5})";

				args = new object[] {_lv,
					                DateTime.Now.ToString("HH:mm:ss.fff"),
					                Time.frameCount,
					                line_log,
					                stackFrame.GetFileName(),
					                stackFrame.GetFileLineNumber()
				                };
            }
        }

        /// <summary>
        /// デバッグログ
        /// </summary>
        /// <param name="_format"></param>
        /// <param name="_args"></param>
        [System.Diagnostics.Conditional("R3_ENABLE_DEBUG_LOG")]
        public static void d(string _format, params object[] _args)
        {
            // Because of the Conditional attribute, callers compiled without the symbol drop the
            // whole call, argument evaluation included.
            LogInfo info = new LogInfo(LogLevel.DEBUG, _format, _args);

            UnityEngine.Debug.LogFormat(info.full_format, info.args);
        }

        /// <summary>
        /// デバッグログ
        /// 
        /// </summary>
        /// <param name="_context"></param>
        /// <param name="_format"></param>
        /// <param name="_args"></param>
        [System.Diagnostics.Conditional("R3_ENABLE_DEBUG_LOG")]
        public static void d(UnityEngine.Object _context, string _format, params object[] _args)
        {
            // Every overload builds LogInfo directly, so the caller stays two frames up in each
            // case.
            LogInfo info = new LogInfo(LogLevel.DEBUG, _format, _args);
            UnityEngine.Debug.LogFormat(_context, info.full_format, info.args);
		}

		/// <summary>
		/// 情報ログ
		/// </summary>
		/// <param name="_format"></param>
		/// <param name="_args"></param>
		public static void i(string _format, params object[] _args)
        {
            LogInfo info = new LogInfo(LogLevel.INFO, _format, _args);
            // INFO goes through the warning channel, so only its level tag tells it apart from
            // WARN.
            UnityEngine.Debug.LogWarningFormat(info.full_format, info.args);
		}

		public static void i(UnityEngine.Object _context, string _format, params object[] _args)
        {
            LogInfo info = new LogInfo(LogLevel.INFO, _format, _args);
            UnityEngine.Debug.LogWarningFormat(_context, info.full_format, info.args);
		}

		/// <summary>
		/// 警告ログ
		/// </summary>
		/// <param name="_format"></param>
		/// <param name="_args"></param>
		public static void w(string _format, params object[] _args)
        {
            LogInfo info = new LogInfo(LogLevel.WARN, _format, _args);
            
            UnityEngine.Debug.LogWarningFormat(info.full_format, info.args);
		}

		public static void w(UnityEngine.Object _context, string _format, params object[] _args)
        {
            LogInfo info = new LogInfo(LogLevel.WARN, _format, _args);
            UnityEngine.Debug.LogWarningFormat(_context, info.full_format, info.args);
		}

		/// <summary>
		/// エラーログ
		/// </summary>
		/// <param name="_format"></param>
		/// <param name="_args"></param>
		public static void e(string _format, params object[] _args)
        {
            LogInfo info = new LogInfo(LogLevel.ERR, _format, _args);
            UnityEngine.Debug.LogErrorFormat(info.full_format, info.args);
		}

		public static void e(UnityEngine.Object _context, string _format, params object[] _args)
        {
			LogInfo info = new LogInfo(LogLevel.ERR, _format, _args);
            UnityEngine.Debug.LogErrorFormat(_context, info.full_format, info.args);

        }

    }
}
