// Stands in for the screen runtime's function library: user security, output log and event log,
// kept in memory and written to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PHIFunctionLibrary.Libs;

namespace PHIFunctionLibrary.Libs
{
	public class SVUser
	{
		public string Name;
		public string FullName;
		public string Password;
		public string Profile;
	}
}

namespace PHIFunctionLibrary
{
	public static class SVSecurity
	{
		private static readonly List<SVUser> m_Users = new List<SVUser>();

		private static SVUser Find(string user)
		{
			return m_Users.FirstOrDefault(item => item.Name == user);
		}

		public static List<string> AllUsers()
		{
			return m_Users.Select(item => item.Name).ToList();
		}

		public static string GetUserProfile(string user)
		{
			SVUser found = Find(user);
			return found == null ? "" : found.Profile;
		}

		/// <summary>
		/// 0 when name and password match, and that user becomes the current user; 1 when there
		/// is no such user; 2 when the password is wrong.
		/// </summary>
		public static int Login(string user, string password)
		{
			SVUser found = Find(user);
			if(found == null)
				return 1;
			if(found.Password != password)
				return 2;
			Kernel.Tag.ViewerTagManager.Values["CURRENTUSER"] = user;
			return 0;
		}

		public static int RemoveUser(string user)
		{
			return m_Users.Remove(Find(user)) ? 0 : 1;
		}

		/// <summary>
		/// 0 when the user is added; 1 when the name is taken or the password is empty.
		/// </summary>
		public static int AddUser(string user, string fullName, string password, string profile)
		{
			if(Find(user) != null || password == "")
				return 1;
			m_Users.Add(new SVUser { Name = user, FullName = fullName, Password = password, Profile = profile });
			return 0;
		}
	}

	public static class SVApplications
	{
		public static void Output(string text)
		{
			Console.WriteLine(text);
		}

		public static void Sleep(int milliseconds)
		{
			Thread.Sleep(milliseconds);
		}
	}

	public static class SVEvent
	{
		public static void Send(string category, string message)
		{
			Console.WriteLine("Event [" + category + "] " + message);
		}
	}
}
