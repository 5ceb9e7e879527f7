using UnityEngine;
using System;
using CUDLR;

namespace CUDLR {
	/// `CommandAttributes` are used to mark methods that will be called when a command is executed
	/// Must be marked static
	[System.AttributeUsage(System.AttributeTargets.Method)]
	public class CommandAttribute : System.Attribute
	{
		public delegate void CallbackSimple();
		public delegate void Callback(string[] args);
		public string m_command;
		public string m_help;
		public bool m_runOnMainThread;
		public Callback m_callback;

		/// <summary>
		/// The constructor leaves m_callback null; runOnMainThread defaults to true, so commands
		/// run on the main thread unless told otherwise.
		/// </summary>
		public CommandAttribute(string cmd, string help, bool runOnMainThread = true)
		{
			m_command = cmd;
			m_help = help;
			m_runOnMainThread = runOnMainThread;
		}
	}
}
