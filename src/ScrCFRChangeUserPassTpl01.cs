/*
 * Lets an operator change a user's password on a screen. OnOpen fills the combo box with every
 * user, and Button2_MouseUp checks the old password through Login, then removes and re-adds the
 * account with the new password and the profile read beforehand, reporting the result in Label3
 * and through security events. The Document setter must run before either handler, since both read
 * the controls it looks up by name. The screen-tag members resolve tag expressions and keep each
 * of the two events free of duplicate handlers. The generated trio at the end builds a "Current
 * User" text from the CURRENTUSER tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PHIFunctionLibrary;
using PHIFunctionLibrary.Libs;
using Graphics;
using Graphics.Objects.ScriptObjects;

namespace SmartView.CustomLogic
{
	public class ScrCFRChangeUserPassTpl01 : IDocumentLogic
	{

		#region Script Main
		/// <summary>
		/// Static, so every instance shares one window and each Document assignment replaces it for
		/// all; the static window helpers below dereference it and need a Document set first.
		/// </summary>
		private static IGWindow m_oWindow;
		private IComboBox m_ComboBox1;
		private ITextBox m_TextBox3;
		private ITextBox m_TextBox2;
		private ITextBox m_TextBox1;
		private IButton m_Button2;
		private IButton m_Button1;
		private ILabel m_Label4;
		private ILabel m_Label2;
		private ILabel m_Label6;
		private ILabel m_Label5;
		private IBitmap m_Image1;
		private ILabel m_Label3;
		private ILabel m_Label1;

		public IGDocumentWrapper Document
		{
			// Each control is looked up by its name in the document and cast to the interface its
			// field expects.
			set{
				m_oWindow = value.getWindow();
				m_ComboBox1 = (IComboBox)value.getScriptGraphicObjectByName("ComboBox1");
				m_TextBox3 = (ITextBox)value.getScriptGraphicObjectByName("TextBox3");
				m_TextBox2 = (ITextBox)value.getScriptGraphicObjectByName("TextBox2");
				m_TextBox1 = (ITextBox)value.getScriptGraphicObjectByName("TextBox1");
				m_Button2 = (IButton)value.getScriptGraphicObjectByName("Button2");
				m_Button1 = (IButton)value.getScriptGraphicObjectByName("Button1");
				m_Label4 = (ILabel)value.getScriptGraphicObjectByName("Label4");
				m_Label2 = (ILabel)value.getScriptGraphicObjectByName("Label2");
				m_Label6 = (ILabel)value.getScriptGraphicObjectByName("Label6");
				m_Label5 = (ILabel)value.getScriptGraphicObjectByName("Label5");
				m_Image1 = (IBitmap)value.getScriptGraphicObjectByName("Image1");
				m_Label3 = (ILabel)value.getScriptGraphicObjectByName("Label3");
				m_Label1 = (ILabel)value.getScriptGraphicObjectByName("Label1");
			}
		}

		private static IGWindow Window
		{
			get
			{
				return m_oWindow;
			}
		}

		private static double Width
		{
			get
			{
				return m_oWindow.Width;
			}
			set
			{
				m_oWindow.Width = value;
			}
		}

		private static double Height
		{
			get
			{
				return m_oWindow.Height;
			}
			set
			{
				m_oWindow.Height = value;
			}
		}

		private static double Left
		{
			get
			{
				return m_oWindow.Left;
			}
			set
			{
				m_oWindow.Left = value;
			}
		}

		private static double Top
		{
			get
			{
				return m_oWindow.Top;
			}
			set
			{
				m_oWindow.Top = value;
			}
		}

		private static string Title
		{
			get
			{
				return m_oWindow.Title;
			}
			set
			{
				m_oWindow.Title = value;
			}
		}

		private static void Maximize()
		{
			m_oWindow.Maximize();
		}

		private static void Minimize()
		{
			m_oWindow.Minimize();
		}

		private static void Restore()
		{
			m_oWindow.Restore();
		}

		private static void Close()
		{
			m_oWindow.Close();
		}

		private static void Print(string title)
		{
			m_oWindow.Print(title);
		}

		private IComboBox ComboBox1
		{
			get
			{
				return m_ComboBox1;
			}
		}

		private ITextBox TextBox3
		{
			get
			{
				return m_TextBox3;
			}
		}

		private ITextBox TextBox2
		{
			get
			{
				return m_TextBox2;
			}
		}

		private ITextBox TextBox1
		{
			get
			{
				return m_TextBox1;
			}
		}

		private IButton Button2
		{
			get
			{
				return m_Button2;
			}
		}

		private IButton Button1
		{
			get
			{
				return m_Button1;
			}
		}

		private ILabel Label4
		{
			get
			{
				return m_Label4;
			}
		}

		private ILabel Label2
		{
			get
			{
				return m_Label2;
			}
		}

		private ILabel Label6
		{
			get
			{
				return m_Label6;
			}
		}

		private ILabel Label5
		{
			get
			{
				return m_Label5;
			}
		}

		IBitmap Image1
		{
			get
			{
				return m_Image1;
			}
		}

		private ILabel Label3
		{
			get
			{
				return m_Label3;
			}
		}

		private ILabel Label1
		{
			get
			{
				return m_Label1;
			}
		}
		#endregion Script Main

		#region Screen Tag
		public void setScreenTag(string varName, Kernel.Tag.ScriptTagWrapper tag)
		{
		}

		public Kernel.Tag.ScriptTagWrapper getScreenTag(string varName)
		{
			return null;
		}

		/// <summary>
		/// Splits the expression on '.', strips '#' from the first part and looks that tag up,
		/// keeps the tail of its _Name and re-appends the other parts. For example, "#Pump.Speed"
		/// looks up "Pump"; if its _Name were "Area/Pump", the result is "Pump.Speed" before
		/// normalizing. Any exception yields null.
		/// </summary>
		public object getScreenTagValue(string screenTagExpr)
		{
			string[] parts;
			try
			{
				parts = new[] { screenTagExpr };
				// Without a dot, the one-element array is kept, so parts[0] is the whole
				// expression.
				if(screenTagExpr.Contains('.')) parts = screenTagExpr.Split('.');

				string name = this.getScreenTag(parts[0].Replace("#", ""))._Name;

				// Keeps only the text after the last '/', so "Plant/Area/Pump1" becomes "Pump1"; a
				// name with no '/' stays whole.
				string result = name.Split('/').Last();

				// Checks for more parts as IEC tag name with '.'
				if(parts.Length > 1)
				{
					for (int i = 1; i < parts.Length; i++)
					{
						result = result + '.' + parts[i];
					}
				}

				return Kernel.Tag.ScreenTagItem.NormalizeRuntimeCall(result);
				
			}
			catch { return null; }
		}

		// ScreenTagChanging
		public event ScreenTagChangingHandler ScreenTagChanging;

		/// <summary>
		/// Any entry with the same method and target is removed before adding, so registering a
		/// handler twice still leaves it firing once.
		/// </summary>
		public void RegisterOnScreenTagChanging(ScreenTagChangingHandler handler)
		{
			if(this.ScreenTagChanging == null)
				this.ScreenTagChanging += handler;
			else
			{
				this.UnregisterOnScreenTagChanging(handler);
				this.ScreenTagChanging += handler;
			}
		}

		public void UnregisterOnScreenTagChanging(ScreenTagChangingHandler handler)
		{
			if(this.ScreenTagChanging != null)
			{
				// The loop walks the array from GetInvocationList rather than the live event, so
				// removing entries inside it is allowed. Entries are matched by Method and Target,
				// so a newly built delegate for the same method on the same object still matches.
				foreach (var handlerItem in this.ScreenTagChanging.GetInvocationList())
				{
					if(handlerItem.Method == handler.Method && handlerItem.Target == handler.Target)
						this.ScreenTagChanging -= (ScreenTagChangingHandler)handlerItem;
				}
			}
		}

		/// <summary>
		/// Raises only when a handler is attached, since invoking a null event would throw.
		/// </summary>
		private void OnScreenTagChanging(string screenTag)
		{
			if(this.ScreenTagChanging != null)
				this.ScreenTagChanging(screenTag);
		}

		// ScreenTagChanged
		public event ScreenTagChangedHandler ScreenTagChanged;

		/// <summary>
		/// Same de-duplication as RegisterOnScreenTagChanging, for the changed event.
		/// </summary>
		public void RegisterOnScreenTagChanged(ScreenTagChangedHandler handler)
		{
			if(this.ScreenTagChanged == null)
				this.ScreenTagChanged += handler;
			else
			{
				this.UnregisterOnScreenTagChanged(handler);
				this.ScreenTagChanged += handler;
			}
		}

		public void UnregisterOnScreenTagChanged(ScreenTagChangedHandler handler)
		{
			if(this.ScreenTagChanged != null)
			{
				foreach (var handlerItem in this.ScreenTagChanged.GetInvocationList())
				{
					if(handlerItem.Method == handler.Method && handlerItem.Target == handler.Target)
						this.ScreenTagChanged -= (ScreenTagChangedHandler)handlerItem;
				}
			}
		}

		private void OnScreenTagChanged(string screenTag)
		{
			if(this.ScreenTagChanged != null)
				this.ScreenTagChanged(screenTag);
		}
		#endregion Screen Tag


		/// <summary>
		/// Entries are inserted in the order AllUsers returns them, and the first is preselected.
		/// </summary>
		public void OnOpen(Kernel.Logic.ILogicalUnit sender)
		{
			List<string> userList = SVSecurity.AllUsers();
			
			ComboBox1.RemoveAllItems();

			foreach (var item in userList)
			{
				ComboBox1.InsertItem(item);
			}
			ComboBox1.SelectedIndex = 0;
		}

		public void Button2_MouseUp(Kernel.Logic.ILogicalUnit sender)
		{
			string UserName = ComboBox1.SelectedText;
			string OldPass = TextBox3.Text;
			string Pass1 = TextBox1.Text;
			string Pass2 = TextBox2.Text;
			
			SVApplications.Output("Changing: "+UserName+" pass");

			// Read before any change because the account is removed below and re-created with this
			// profile.
			string lastProfile = SVSecurity.GetUserProfile(UserName);
			
			// The branches below treat 0 as success, 1 as user not found and 2 as wrong old
			// password.
			int ret = SVSecurity.Login(UserName, OldPass);
			SVApplications.Output("Ret: "+ret.ToString());
			// Example: ret 2 with Pass1 "a" and Pass2 "b" goes to the else branch, where the label
			// first gets "Please re-type passwords" and is then overwritten with "Wrong old pass".
			// With ret 0 and mismatched entries, only the re-type message is shown.
			if(ret == 0 && Pass1 == Pass2)
			{
				// The account is removed and added again rather than edited, carrying the profile
				// read before Login. If RemoveUser succeeds and AddUser fails, the account is
				// re-created with its old password.
				var ret1 = SVSecurity.RemoveUser(UserName);
				SVApplications.Sleep(300);
				var ret2 = SVSecurity.AddUser(UserName, UserName, Pass1, lastProfile);
				if(ret1 == 0 && ret2 != 0)
					SVSecurity.AddUser(UserName, UserName, OldPass, lastProfile);
				SVApplications.Output("Rets 1 e 2: "+ret1.ToString()+" - "+ret2.ToString());
				
				// Success is reported only when both calls succeeded.
				if(ret1 == 0 && ret2 == 0)
				{
					Label3.Text = "Changing "+UserName+" pass successfully";
					SVEvent.Send("Security", "Changing password successfully: "+UserName+" - Profile: "+lastProfile);
				
					SVApplications.Sleep(300);
					// Logs the user in again, now with the new password.
					SVSecurity.Login(UserName, Pass1);
				}
				else
				{
					Label3.Text = "Changing "+UserName+" pass failed";
					SVEvent.Send("Security", "Changing password failed: "+UserName+" - Profile: "+lastProfile);
				}
			}
			else
			{
				if(Pass1 != Pass2) 
					Label3.Text = "Please re-type passwords";
				if(ret == 2) 
				{
					Label3.Text = "Wrong old pass";
					SVEvent.Send("Security", "Changing password failed (Wrong old pass): "+UserName+" - Profile: "+lastProfile);
				}
				if(ret == 1) 
				{
					Label3.Text = "User not found";
					SVEvent.Send("Security", "Changing password failed (User not found): "+UserName+" - Profile: "+lastProfile);
				}
			}
			// All three password boxes are cleared on every path, so a new attempt needs every
			// password typed again.
			TextBox1.Text = "";
			TextBox2.Text = "";
			TextBox3.Text = "";	
		}


		// Script global
		public object Func____9636833f_9573_42a7_8772_42b98653c786(Kernel.Tag.ITagProperty[] Dynamic_Tag_Var_For_Script)
		{
			// Casting the literal to ScriptVar makes '+' the ScriptVar operator. Index 0 is the
			// single CURRENTUSER property returned by the matching GetTags method.
			return (Kernel.Tag.ScriptVar)"Current User: " + Dynamic_Tag_Var_For_Script[0].ValueScript;
		}

		public Kernel.Tag.ITagProperty[] GetTags9636833f_9573_42a7_8772_42b98653c786()
		{
			return new Kernel.Tag.ITagProperty[] { Kernel.Tag.ViewerTagManager.GetTagProperty("CURRENTUSER;0",true) };
		}

		public Kernel.Tag.ITagProperty[] GetScreenTags9636833f_9573_42a7_8772_42b98653c786()
		{
			// The expression uses no screen tags, so the list is empty.
			return new Kernel.Tag.ITagProperty[] { };
		}
		
		
		public void Startup(Kernel.Logic.ILogicalUnit sender)
		{
			Kernel.AppClient.RunServiceClientHelper.RunServiceClient("Startup");
		}
	}
}
