/*
 * Forwards every Unity log message received through Application.logMessageReceivedThreaded, from
 * Awake until OnDestroy, to OnLog subscribers, possibly on the thread that logged.
 */
using UnityEngine;

namespace ZalviZo
{
	public class DebugLogDelegator : Singleton<DebugLogDelegator>
	{
		public event System.Action<string, string, LogType> OnLog;

		void Awake()
		{
			Application.logMessageReceivedThreaded += this.LogCallback;
		}

		void OnDestroy()
		{
			Application.logMessageReceivedThreaded -= this.LogCallback;
		}

		private void LogCallback(string condition, string stackTrace, LogType type)
		{
			System.Action<string, string, LogType> onLog = this.OnLog;
			if (onLog != null)
			{
				onLog(condition, stackTrace, type);
			}
		}
	}
}
