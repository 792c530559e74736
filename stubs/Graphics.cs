// Stands in for the screen runtime's graphics: a plain window, a document built from a screen's
// layout file, and in-memory screen objects.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Graphics
{
	public delegate void ScreenTagChangingHandler(string screenTag);

	public delegate void ScreenTagChangedHandler(string screenTag);

	public interface IDocumentLogic
	{
		IGDocumentWrapper Document { set; }
	}

	public interface IGDocumentWrapper
	{
		IGWindow getWindow();
		object getScriptGraphicObjectByName(string name);
	}

	public interface IGWindow
	{
		double Width { get; set; }
		double Height { get; set; }
		double Left { get; set; }
		double Top { get; set; }
		string Title { get; set; }
		void Maximize();
		void Minimize();
		void Restore();
		void Close();
		void Print(string title);
	}

	public class GWindow : IGWindow
	{
		public double Width { get; set; }
		public double Height { get; set; }
		public double Left { get; set; }
		public double Top { get; set; }
		public string Title { get; set; }
		public void Maximize() { }
		public void Minimize() { }
		public void Restore() { }
		public void Close() { }
		public void Print(string title) { }
	}

	/// <summary>
	/// A screen's document: one object per element of its layout file, of the type the element
	/// names, found by its Name attribute.
	/// </summary>
	public class GDocument : IGDocumentWrapper
	{
		private readonly IGWindow m_oWindow = new GWindow();
		private readonly Dictionary<string, object> m_Objects;

		public GDocument(string layoutPath)
		{
			m_Objects = XElement.Load(layoutPath).Elements().ToDictionary(
				element => (string)element.Attribute("Name"),
				element => System.Activator.CreateInstance(typeof(GDocument).Assembly.GetType("Graphics.Objects.ScriptObjects." + element.Name.LocalName, true)));
		}

		public IGWindow getWindow()
		{
			return m_oWindow;
		}

		public object getScriptGraphicObjectByName(string name)
		{
			return m_Objects[name];
		}
	}
}

namespace Graphics.Objects.ScriptObjects
{
	public interface IComboBox
	{
		void RemoveAllItems();
		void InsertItem(string item);
		int SelectedIndex { get; set; }
		string SelectedText { get; }
	}

	public interface ITextBox
	{
		string Text { get; set; }
	}

	public interface ILabel
	{
		string Text { get; set; }
	}

	public interface IButton
	{
	}

	public interface IBitmap
	{
	}

	public class ComboBox : IComboBox
	{
		public readonly List<string> Items = new List<string>();

		public int SelectedIndex { get; set; } = -1;

		/// <summary>
		/// The item at SelectedIndex, empty when there is none.
		/// </summary>
		public string SelectedText
		{
			get
			{
				return SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : "";
			}
		}

		public void RemoveAllItems()
		{
			Items.Clear();
		}

		public void InsertItem(string item)
		{
			Items.Add(item);
		}
	}

	public class TextBox : ITextBox
	{
		public string Text { get; set; } = "";
	}

	public class Label : ILabel
	{
		public string Text { get; set; } = "";
	}

	public class Button : IButton
	{
	}

	public class Bitmap : IBitmap
	{
	}
}
