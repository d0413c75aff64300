/*
 * Sends log messages to the Unity console and appends them to a per-day file under the app's
 * persistent data path, and exposes a shared logger wired to that target.
 */
using System;
using System.IO;

using UnityEngine;

namespace TELRELIN.Debug.Loggers
{
	public class LogTargetUnityClient : ILogTarget
	{
		private readonly string LogsDirectoryPath = Application.persistentDataPath + "/logs/";

		public LogTargetUnityClient()
		{

		}

		#region ILogTargetMembers

		/// <summary>
		/// Notices go only to the file; warnings and errors also reach the Unity console.
		/// </summary>
		public void Notice(string message)
		{
			this.AddToConsole(message, "Notice");
			this.Write(message, "Notice");
		}

		public void Warning(string message)
		{
			UnityEngine.Debug.LogWarning(message);
			this.AddToConsole(message, "Warning");
			this.Write(message, "Warning");
		}

		public void Error(string message)
		{
			UnityEngine.Debug.LogError(message);
			this.AddToConsole(message, "Error");
			this.Write(message, "Error");
		}
		#endregion

		private void AddToConsole(string message, string type)
		{ }

		/// <summary>
		/// Creates the logs folder if it is missing and reopens the file in append mode for every
		/// message, writing one line prefixed by the level. The file name is the current date as
		/// yyyyMMdd plus .log.
		/// </summary>
		private void Write(string message, string type)
		{
			if (!Directory.Exists(LogsDirectoryPath))
			{
				Directory.CreateDirectory(LogsDirectoryPath);
			}
			using (StreamWriter writer = new StreamWriter(LogsDirectoryPath + DateTime.Now.ToString("yyyyMMdd") + ".log", true))
			{
				writer.WriteLine("[" + type + "] " + message);
			}
		}
	}

	public class UnityLogger
	{
		/// <summary>
		/// The static initializer registers this target on Logger.Instance the first time
		/// UnityLogger is used.
		/// </summary>
		private static readonly Logger logger = InitializeLogger();

		private static Logger InitializeLogger()
		{
			Logger.Instance.Initialize(new LogTargetUnityClient());
			return Logger.Instance;
		}

		public static Logger Instance
		{
			get
			{
				return logger;
			}
		}
	}
}
