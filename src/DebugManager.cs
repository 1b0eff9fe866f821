/*
 * Captures Unity errors and exceptions into an in-memory UTF-8 log and uploads it to the log
 * server. Awake registers LogHandler as the global log callback. Each error appends its message
 * and indented stack lines through the FileHandler singleton. Once five errors have been counted,
 * or the buffer exceeds 10 KB, SendLogToServer starts a coroutine that posts the whole buffer. A
 * successful upload re-creates the buffer, and OnDestroy releases it and unregisters the callback.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;

public class DebugManager : Singleton<DebugManager> 
{
	class FileHandler
	{
		static FileHandler m_Instance = null;
		MemoryStream m_memStream = null;
		StreamWriter m_streamWriter = null;

		int m_sendLogCount = 0;

		public FileHandler()
		{
			Init();
		}

		public static FileHandler Instance
		{ 
			get
			{ 
				if(m_Instance == null)
					m_Instance = new FileHandler();
				return m_Instance;
			}
		}

		public long LogSize
		{
			get
			{
				return m_memStream == null ? 0 : m_memStream.Length;
			}
		}

		void Init()
		{
			// Any previous streams are released before fresh ones are opened. Dispose also clears
			// the shared instance, so the next Instance access constructs a new handler.
			Dispose();
			m_memStream = new MemoryStream();
			m_streamWriter = new StreamWriter(m_memStream, new UTF8Encoding(true));
			// AutoFlush pushes every WriteLine into the memory stream at once, so LogSize and
			// ToArray see it without an explicit Flush.
			m_streamWriter.AutoFlush = true;
		}

		public void WriteLog(string s)
		{
			m_streamWriter.WriteLine(s);
		}


		public IEnumerator SendLogFileToServer()
		{
			if(string.IsNullOrEmpty(ServerManager.s_logServerUrl))
				yield break;
			// Posts the raw bytes of the whole buffer. When the URL is null or empty nothing is
			// sent, and the buffer keeps growing.
			WWW www = new WWW(ServerManager.s_logServerUrl, m_memStream.ToArray());
			yield return www;
			// a warning, so that a failed send does not count towards the next one
			if(!string.IsNullOrEmpty(www.error))
				Debug.LogWarning("[DebugManager] Sending the log failed: " + www.error);
			else
				Init();
		}


		public void Dispose()
		{
			if(m_memStream != null)
			{
				m_memStream.Dispose();
				m_memStream.Close();
				m_memStream = null;
			}
			
			if(m_streamWriter != null)
			{
				m_streamWriter.Dispose();
				m_streamWriter.Close();
				m_streamWriter = null;
			}
			m_Instance = null;
		}
	}

	FpsCounter _fpsCounter;
	public FpsCounter fpsCounter
	{
		get 
		{
			if(_fpsCounter == null)
				_fpsCounter = GetComponent<FpsCounter>();
			return _fpsCounter;
		}
	}

	const int k_max_error_count = 5;
	/// <summary>
	/// 10 * 1024 = 10240 bytes.
	/// </summary>
	const int k_max_log_size = 1024 * 10;
	int _errorCount = 0;
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		Application.RegisterLogCallback(LogHandler);

	}

	public void SendLogToServer()
	{
		StartCoroutine(FileHandler.Instance.SendLogFileToServer());
	}

	protected void OnDestroy()
	{
		FileHandler.Instance.Dispose();
		Application.RegisterLogCallback(null);
	}

	private void LogHandler(string logString, string stackTrace, LogType logType)
	{
		if(logType == LogType.Error || logType == LogType.Exception)
		{
			_errorCount++;
			StringBuilder builder = new StringBuilder();
			// Example: an exception "X" with stack lines a and b is stored as
			// "X\nStackTrace(Exception):\n\ta\n\tb\n".
			builder.Append(string.Format("{0}\nStackTrace({1}):\n", logString, logType.ToString()));
			string[] stacks = stackTrace.Split('\n');
			foreach(var s in stacks)
				builder.Append(string.Format("\t{0}\n", s));
			FileHandler.Instance.WriteLog(builder.ToString());
		}
		// Checked for every log message, not only for errors. The counter resets as soon as an
		// upload starts, whatever its outcome.
		if(_errorCount >= k_max_error_count || FileHandler.Instance.LogSize > k_max_log_size)
		{
            SendLogToServer();
			_errorCount = 0;
		}
	}
}
