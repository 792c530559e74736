// Stands in for the screen runtime's kernel: its tags, the sender of handlers, and its service
// clients.
using System.Collections.Generic;

namespace Kernel.Tag
{
	public interface ITagProperty
	{
		ScriptVar ValueScript { get; }
	}

	/// <summary>
	/// A script value, joined with another as text.
	/// </summary>
	public class ScriptVar
	{
		private readonly string m_Text;

		private ScriptVar(string text)
		{
			m_Text = text;
		}

		public static explicit operator ScriptVar(string text)
		{
			return new ScriptVar(text);
		}

		public static ScriptVar operator +(ScriptVar left, ScriptVar right)
		{
			return new ScriptVar(left.m_Text + right.m_Text);
		}

		public override string ToString()
		{
			return m_Text;
		}
	}

	public class ScriptTagWrapper
	{
		public string _Name;
	}

	public static class ViewerTagManager
	{
		/// <summary>
		/// The runtime's tag values by name; SVSecurity.Login sets CURRENTUSER.
		/// </summary>
		internal static readonly Dictionary<string, string> Values = new Dictionary<string, string>();

		/// <summary>
		/// The tag named before the ';' of the given text.
		/// </summary>
		public static ITagProperty GetTagProperty(string tag, bool flag)
		{
			return new TagProperty(tag.Split(';')[0]);
		}

		private class TagProperty : ITagProperty
		{
			private readonly string m_Name;

			public TagProperty(string name)
			{
				m_Name = name;
			}

			public ScriptVar ValueScript
			{
				get
				{
					return ScreenTagItem.NormalizeRuntimeCall(m_Name);
				}
			}
		}
	}

	public static class ScreenTagItem
	{
		/// <summary>
		/// The value of the named tag, empty when it has none.
		/// </summary>
		public static ScriptVar NormalizeRuntimeCall(string tag)
		{
			string value;
			return (ScriptVar)(ViewerTagManager.Values.TryGetValue(tag, out value) ? value : "");
		}
	}
}

namespace Kernel.Logic
{
	public interface ILogicalUnit
	{
	}
}

namespace Kernel.AppClient
{
	public static class RunServiceClientHelper
	{
		public static void RunServiceClient(string name)
		{
			PHIFunctionLibrary.SVApplications.Output("Service client started: " + name);
		}
	}
}
