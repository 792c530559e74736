// Does the screen runtime's part: loads the users, opens the change-password screen, and presses
// Button2 for each line of standard input, "user;old password;new password;confirmation".
using System;
using System.IO;
using Graphics;
using Graphics.Objects.ScriptObjects;
using PHIFunctionLibrary;
using SmartView.CustomLogic;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// Evaluates the screen's caption expression on its current tag values; the tests expect
		/// "Current User: " followed by the logged-in user.
		/// </summary>
		private static object Caption(ScrCFRChangeUserPassTpl01 screen)
		{
			return screen.Func____9636833f_9573_42a7_8772_42b98653c786(screen.GetTags9636833f_9573_42a7_8772_42b98653c786());
		}

		public static void Main(string[] args)
		{
			foreach (var line in File.ReadAllLines(args[0]))
			{
				// Lines starting with '#' are skipped; the rest hold name;password;profile, and
				// the name is also used as the full name.
				if(line.StartsWith("#"))
					continue;
				string[] user = line.Split(';');
				// AddUser returns 1 for a name already added or an empty password, which is not
				// checked here, so such a line adds nobody.
				SVSecurity.AddUser(user[0], user[0], user[1], user[2]);
			}

			var document = new GDocument(Path.Combine(AppContext.BaseDirectory, "ScrCFRChangeUserPassTpl01.xml"));
			var screen = new ScrCFRChangeUserPassTpl01();
			screen.Document = document;
			screen.Startup(null);
			screen.OnOpen(null);
			var users = (ComboBox)document.getScriptGraphicObjectByName("ComboBox1");
			Console.WriteLine("Users: " + string.Join(", ", users.Items));
			Console.WriteLine(Caption(screen));

			string input;
			while ((input = Console.ReadLine()) != null)
			{
				string[] fields = input.Split(';');
				// IndexOf gives -1 for a name not in the list, which leaves no selection, so the
				// screen sees an empty user.
				users.SelectedIndex = users.Items.IndexOf(fields[0]);
				((ITextBox)document.getScriptGraphicObjectByName("TextBox3")).Text = fields[1];
				((ITextBox)document.getScriptGraphicObjectByName("TextBox1")).Text = fields[2];
				((ITextBox)document.getScriptGraphicObjectByName("TextBox2")).Text = fields[3];
				// Label3 then holds the outcome message, as the tests check.
				screen.Button2_MouseUp(null);
				Console.WriteLine(((ILabel)document.getScriptGraphicObjectByName("Label3")).Text);
				Console.WriteLine(Caption(screen));
			}
		}
	}
}
