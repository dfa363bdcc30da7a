/*
 * Maps command names to help topics and registers them with the host. Each HelpFactory reads a
 * tab-separated file of command names and topics when it is built. newCommandHelp builds a
 * CommandHelp, and its Define binds the help file and the topic to that command under the name
 * "C:" plus the command.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using System.Security;
using Library;

namespace ZWLibrary
{
	public class CommandHelp : IHelp
	{
		[DllImport("zwcad.exe", EntryPoint = "zcedSetFunHelp", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		protected static extern int acedSetFunHelp
		(
			string functionName,
			string helpFile,
			string helpTopic,
			int cmd
		);

		private string CmdName;

		public CommandHelp(string cmdName, string path, string topic) : base(path, topic)
		{
			CmdName = cmdName;
		}

		public override void Define()
		{
			string idStr = helpID();
			acedSetFunHelp("C:" + CmdName, helppath(), idStr, 0);
		}
	}


	public class HelpFactory
	{
		/// <summary>
		/// This field is static, so each new factory replaces the table that every other instance
		/// reads.
		/// </summary>
		private static Hashtable _cfg;

		private string _chmpath;

		private string _cfgPath;

		public HelpFactory(string chmpath, string cfgPath)
		{
			_cfgPath = cfgPath;
			_chmpath = chmpath;
			_cfg = new Hashtable();
			LoadCFG(cfgPath);
		}

		/// <summary>
		/// A line holding LINE and 42 separated by one tab maps LINE to 42. Lines without exactly
		/// two fields are skipped. An unreadable file or a duplicate name silently ends loading,
		/// and what was read so far is kept.
		/// </summary>
		private void LoadCFG(string cfgPath)
		{
			try
			{
				string[] array = System.IO.File.ReadAllLines(cfgPath);
				foreach (string lines in array)
				{
					string[] split = lines.Split(new char[] { '\t' });
					bool flag = split.Length == 2;
					if (flag)
					{
						_cfg.Add(split[0], split[1]);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public Library.IHelp newCommandHelp(string commandName)
		{
			return new CommandHelp(commandName, _chmpath, topicId(commandName));
		}

		/// <summary>
		/// A name missing from the file gets an empty topic.
		/// </summary>
		private string topicId(string commandName)
		{
			object obj = _cfg[commandName];
			return (obj != null) ? obj.ToString() : "";
		}
	}
}
