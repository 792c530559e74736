/*
 * Drives the change-password screen against the in-memory security stub with xUnit, reaching its
 * controls by name and checking the results through SVSecurity, Label3 and captured console
 * output. Each test gets a new instance, so the constructor resets the static user list to
 * operator and admin and gives the screen a fresh document. Change performs one use of the screen:
 * reopen it, pick a user, fill the old and two new password boxes, and press Button2 while
 * capturing output.
 */
using System;
using System.IO;
using Graphics;
using Graphics.Objects.ScriptObjects;
using PHIFunctionLibrary;
using SmartView.CustomLogic;
using Xunit;

// The runtime's state is static, as the host's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScreenTests
{
	private readonly GDocument m_Document = new GDocument(Path.Combine(AppContext.BaseDirectory, "ScrCFRChangeUserPassTpl01.xml"));
	private readonly ScrCFRChangeUserPassTpl01 m_Screen = new ScrCFRChangeUserPassTpl01();

	public ScreenTests()
	{
		// AllUsers returns a new list, so removing users while looping over it is allowed.
		foreach (var user in SVSecurity.AllUsers())
			SVSecurity.RemoveUser(user);
		SVSecurity.AddUser("operator", "operator", "1234", "Operators");
		SVSecurity.AddUser("admin", "admin", "admin", "Administrators");
		m_Screen.Document = m_Document;
	}

	private T Get<T>(string name)
	{
		return (T)m_Document.getScriptGraphicObjectByName(name);
	}

	/// <summary>
	/// Captures what an action writes to the console; the finally restores the real writer even
	/// when the action throws, so later output is not lost.
	/// </summary>
	private static string Output(Action action)
	{
		var writer = new StringWriter();
		var standard = Console.Out;
		Console.SetOut(writer);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(standard);
		}
		return writer.ToString();
	}

	private string Change(string user, string oldPass, string pass1, string pass2)
	{
		// The tests expect OnOpen to refill ComboBox1 from the current users before one is picked.
		m_Screen.OnOpen(null);
		var users = Get<ComboBox>("ComboBox1");
		users.SelectedIndex = users.Items.IndexOf(user);
		Get<ITextBox>("TextBox3").Text = oldPass;
		Get<ITextBox>("TextBox1").Text = pass1;
		Get<ITextBox>("TextBox2").Text = pass2;
		return Output(() => m_Screen.Button2_MouseUp(null));
	}

	[Fact]
	public void OpeningListsEveryUserAndSelectsTheFirst()
	{
		m_Screen.OnOpen(null);
		var users = Get<ComboBox>("ComboBox1");
		Assert.Equal(new[] { "operator", "admin" }, users.Items);
		Assert.Equal("operator", users.SelectedText);
	}

	[Fact]
	public void Button2ChangesThePassword()
	{
		string output = Change("admin", "admin", "new", "new");
		Assert.Equal(0, SVSecurity.Login("admin", "new"));
		// Login returns 2 for a wrong password, so the old password must no longer work.
		Assert.Equal(2, SVSecurity.Login("admin", "admin"));
		Assert.Equal("Administrators", SVSecurity.GetUserProfile("admin"));
		Assert.Equal("Changing admin pass successfully", Get<ILabel>("Label3").Text);
		Assert.Contains("Event [Security] Changing password successfully: admin", output);
		Assert.All(new[] { "TextBox1", "TextBox2", "TextBox3" }, name => Assert.Equal("", Get<ITextBox>(name).Text));
	}

	[Theory]
	[InlineData("operator", "1234", "abcd", "abcx", "Please re-type passwords")]
	[InlineData("operator", "bad", "abcd", "abcd", "Wrong old pass")]
	[InlineData("nobody", "1234", "abcd", "abcd", "User not found")]
	[InlineData("operator", "1234", "", "", "Changing operator pass failed")]
	public void Button2SaysWhyNot(string user, string oldPass, string pass1, string pass2, string message)
	{
		Change(user, oldPass, pass1, pass2);
		Assert.Equal(message, Get<ILabel>("Label3").Text);
		// Every row must leave operator's password, profile and the user list as the constructor
		// set them.
		Assert.Equal(0, SVSecurity.Login("operator", "1234"));
		Assert.Equal("Operators", SVSecurity.GetUserProfile("operator"));
		Assert.Equivalent(new[] { "operator", "admin" }, SVSecurity.AllUsers());
	}

	[Fact]
	public void CaptionShowsTheCurrentUser()
	{
		SVSecurity.Login("admin", "admin");
		// Login stores admin as the CURRENTUSER tag value, which the caption is expected to show.
		object caption = m_Screen.Func____9636833f_9573_42a7_8772_42b98653c786(m_Screen.GetTags9636833f_9573_42a7_8772_42b98653c786());
		Assert.Equal("Current User: admin", caption.ToString());
	}

	[Fact]
	public void ScreenTagHandlersAreRegisteredOnce()
	{
		int changing = 0;
		int changed = 0;
		void Changing(string screenTag) { changing++; }
		void Changed(string screenTag) { changed++; }
		Action fire = () =>
		{
			// Both handlers are non-public instance methods, so they are reached by reflection and
			// given the tag "#Tag".
			foreach (var name in new[] { "OnScreenTagChanging", "OnScreenTagChanged" })
				typeof(ScrCFRChangeUserPassTpl01).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(m_Screen, new object[] { "#Tag" });
		};
		m_Screen.RegisterOnScreenTagChanging(Changing);
		m_Screen.RegisterOnScreenTagChanging(Changing);
		m_Screen.RegisterOnScreenTagChanged(Changed);
		m_Screen.RegisterOnScreenTagChanged(Changed);
		fire();
		// A handler registered twice must run once, and after it is unregistered it must not run
		// again.
		Assert.Equal((1, 1), (changing, changed));
		m_Screen.UnregisterOnScreenTagChanging(Changing);
		m_Screen.UnregisterOnScreenTagChanged(Changed);
		fire();
		Assert.Equal((1, 1), (changing, changed));
		Assert.Null(m_Screen.getScreenTagValue("#Tag.Member"));
	}

	[Fact]
	public void StartupStartsItsServiceClient()
	{
		// RunServiceClient writes this line, so Startup is expected to start a client named
		// Startup.
		Assert.Contains("Service client started: Startup", Output(() => m_Screen.Startup(null)));
	}
}
