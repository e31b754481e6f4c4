/*
 * UI tests that run a real EditorForm in its own message loop and drive it the way a user would.
 * WithEditor starts the form with Application.Run and runs the test body from the form's Shown
 * event. Dialogs opened by the body are answered by WhenOpen, which uses a WinForms timer to poll
 * for a new visible window with a given caption. A modal dialog blocks the body, so each WhenOpen
 * must be registered before the action that opens its window. Private controls and handlers are
 * reached through reflection in Get and Call, and failures inside event handlers are stored and
 * rethrown after the loop ends.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using LanriLin.Utility;
using Xunit;

// Each test runs a window of its own; one window at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace LanriLin.INIFileEditor.Tests
{
	/// <summary>
	/// The editor's commands on a shown EditorForm, its dialogs answered as a user would.
	/// </summary>
	public class EditorFormTests : IDisposable
	{
		// the product name that the program reads from its own assembly
		private const string PRODUCT = "INIFileEditor";
		/// <summary>
		/// Main lists zeta before alpha, so the tests can tell file order apart from the list
		/// sorted by name. The blank line and the final newline show which edits rewrite the file.
		/// </summary>
		private const string SAMPLE = "; comment\n[Main]\nzeta=26\nalpha=1\n\n[Other]\nkey=value\n";

		/// <summary>
		/// Each test instance gets its own random temp folder, which Dispose deletes with
		/// everything in it.
		/// </summary>
		private readonly string _folder = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
		private readonly string _path;
		private EditorForm _form;
		private ListView _sections;
		private ListView _fields;

		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts from a fresh copy of
		/// SAMPLE.
		/// </summary>
		public EditorFormTests()
		{
			Directory.CreateDirectory( _folder );
			_path = Path.Combine( _folder, "a.ini" );
			File.WriteAllText( _path, SAMPLE );
		}

		public void Dispose()
		{
			Directory.Delete( _folder, true );
		}

		[Fact]
		public void StartShowsTheProductNameIconsAndToolbarImages()
		{
			WithEditor( () =>
			{
				Assert.Equal( PRODUCT, _form.Text );
				Assert.NotNull( _form.Icon );
				Assert.True( Get<ImageList>( "imageListMain" ).Images.Count >= 9 );
			} );
		}

		[Fact]
		public void ExitSavesThePositionThatTheNextStartRestores()
		{
			// This test runs two editors in turn: the first moves the form and exits, and the
			// second must start at the same point.
			Point where = new Point( 123, 87 );
			WithEditor( () =>
			{
				_form.Location = where;
				Get<MenuItem>( "menuFileExit" ).PerformClick();
			} );
			WithEditor( () => Assert.Equal( where, _form.Location ) );
		}

		[Fact]
		public void NewCreatesTheNamedFileEmpty()
		{
			string path = Path.Combine( _folder, "new.ini" );
			WithEditor( () =>
			{
				// a cancelled dialog keeps the file that was open
				Open();
				// The answer is registered before the click, because the click blocks inside the
				// modal dialog until the timer answers it.
				WhenOpen( "Create New INI File...", dialog => Click( dialog, "Cancel" ) );
				Get<MenuItem>( "menuFileNew" ).PerformClick();
				Assert.Equal( new[] { "Main", "Other" }, Texts( _sections ) );

				WhenOpen( "Create New INI File...", dialog => FileName( dialog, path ) );
				Get<MenuItem>( "menuFileNew" ).PerformClick();
				// new.ini did not exist before; after New it exists, it is empty, and its path
				// appears in the title.
				Assert.Equal( "", File.ReadAllText( path ) );
				Assert.Equal( path + " - " + PRODUCT, _form.Text );
				Assert.Empty( _sections.Items );
			} );
		}

		[Fact]
		public void OpenListsTheSectionsAndPickingOneListsItsFieldsByName()
		{
			WithEditor( () =>
			{
				Open();
				Assert.Equal( _path + " - " + PRODUCT, _form.Text );
				Assert.Equal( new[] { "Main", "Other" }, Texts( _sections ) );
				// Selecting a section fills the field list at once. Fields are sorted by name, so
				// alpha comes first even though zeta comes first in the file.
				_sections.Items[ 0 ].Selected = true;
				Assert.Equal( new[] { "alpha", "zeta" }, Texts( _fields ) );
				// Row 1 is zeta, and its second column holds the value.
				Assert.Equal( "26", _fields.Items[ 1 ].SubItems[ 1 ].Text );

				// a cancelled dialog keeps the file that was open
				WhenOpen( "Open INI File...", dialog => Click( dialog, "Cancel" ) );
				Get<MenuItem>( "menuFileOpen" ).PerformClick();
				Assert.Equal( new[] { "Main", "Other" }, Texts( _sections ) );
			} );
		}

		[Fact]
		public void CloseEmptiesBothListsAndDisablesTheFileCommands()
		{
			WithEditor( () =>
			{
				Open();
				_sections.Items[ 0 ].Selected = true;
				Get<MenuItem>( "menuFileClose" ).PerformClick();
				Assert.Empty( _sections.Items );
				Assert.Empty( _fields.Items );
				Assert.False( Get<MenuItem>( "menuFileClose" ).Enabled );
				Assert.False( Get<ToolBarButton>( "toolBarNewSection" ).Enabled );
				Assert.False( Get<ToolBarButton>( "toolBarNewField" ).Enabled );
			} );
		}

		[Fact]
		public void NewSectionIsListedSelectedAndWrittenWithItsFirstField()
		{
			WithEditor( () =>
			{
				Open();
				// Cancelling the input box adds nothing, so the list still has two sections.
				WhenOpen( "New Section", box => Click( box, "Cancel" ) );
				// Call invokes the private handler directly, as the menu or toolbar would.
				Call( "AddNewSection" );
				Assert.Equal( 2, _sections.Items.Count );

				WhenOpen( "New Section", box => { Type( box, "textResponse", "Third" ); Click( box, "OK" ); } );
				Call( "AddNewSection" );
				Assert.Equal( "Third", _sections.SelectedItems[ 0 ].Text );
				AnswerField( "color", "blue" );
				Call( "AddNewField" );
				// Once the field is added, [Third] and its field follow Other's last line, and the
				// file no longer ends in a newline.
				Assert.EndsWith( "key=value\n[Third]\ncolor=blue", File.ReadAllText( _path ) );
			} );
		}

		[Fact]
		public void InputBoxValidatorCancelKeepsTheBoxOpen()
		{
			// The outer answer runs on a timer tick while InputBox.Show is blocked in its modal
			// loop.
			bool openAfterOK = false;
			WhenOpen( "Name", box =>
			{
				Type( box, "textResponse", "x" );
				// The validator's message box has the same caption as the box. It is registered
				// only after the box has been found, so it matches the message that the OK click
				// opens.
				WhenOpen( "Name", message => Click( message, "OK" ) );
				Click( box, "OK" );
				// The box is still visible because the validator cancelled the OK.
				openAfterOK = box.Visible;
				// Cancel closes the box, so Show returns with OK false.
				Click( box, "Cancel" );
			} );
			// This validator rejects every text, so only Cancel can close the box.
			InputBoxResult result = InputBox.Show( "Name:", "Name", "", delegate( object sender, InputBoxValidatingArgs e )
			{
				e.Cancel = true;
				e.Message = "taken";
			} );
			Assert.True( openAfterOK );
			Assert.False( result.OK );
		}

		[Fact]
		public void NewFieldIsWrittenIntoTheSectionAndSelected()
		{
			WithEditor( () =>
			{
				Open();
				_sections.Items[ 0 ].Selected = true;
				WhenOpen( "Field", dialog => Click( dialog, "Cancel" ) );
				Call( "AddNewField" );
				// After a cancel the file is exactly as written in the constructor.
				Assert.Equal( SAMPLE, File.ReadAllText( _path ) );

				AnswerField( "beta", "2" );
				Call( "AddNewField" );
				// beta goes after Main's last field and before [Other]. Once the file is
				// rewritten, the blank line and the final newline are gone.
				Assert.Equal( "; comment\n[Main]\nzeta=26\nalpha=1\nbeta=2\n[Other]\nkey=value", File.ReadAllText( _path ) );
				// The list is sorted again by name, and the new row is the selected one.
				Assert.Equal( new[] { "alpha", "beta", "zeta" }, Texts( _fields ) );
				Assert.Equal( "beta", _fields.SelectedItems[ 0 ].Text );
			} );
		}

		[Fact]
		public void ModifyWritesTheNewValueAndUpdatesTheRow()
		{
			WithEditor( () =>
			{
				Open();
				_sections.Items[ 0 ].Selected = true;
				// In the sorted list, Items[1] is zeta.
				_fields.Items[ 1 ].Selected = true;
				WhenOpen( "Field", dialog => Click( dialog, "Cancel" ) );
				Call( "EditSelectedItem" );
				Assert.Equal( SAMPLE, File.ReadAllText( _path ) );

				string shown = null;
				WhenOpen( "Field", dialog =>
				{
					// The value is read before typing, to check that the dialog preloaded the
					// stored value.
					shown = Text( dialog, "textFieldValue" );
					Type( dialog, "textFieldValue", "27" );
					Click( dialog, "OK" );
				} );
				Call( "EditSelectedItem" );
				Assert.Equal( "26", shown );
				Assert.Equal( "; comment\n[Main]\nzeta=27\nalpha=1\n[Other]\nkey=value", File.ReadAllText( _path ) );
				Assert.Equal( "27", _fields.Items[ 1 ].SubItems[ 1 ].Text );
			} );
		}

		[Fact]
		public void ModifyAndDeleteFollowTheFocusedList()
		{
			WithEditor( () =>
			{
				Open();
				// Whether Modify and Delete are enabled depends on the focused list: a section can
				// be deleted but not modified.
				_sections.Focus();
				_sections.Items[ 0 ].Selected = true;
				Assert.False( Get<MenuItem>( "menuEditModify" ).Enabled );
				Assert.True( Get<MenuItem>( "menuEditDelete" ).Enabled );

				_fields.Focus();
				_fields.Items[ 0 ].Selected = true;
				// a click on the toolbar takes the focus under Mono
				Get<ToolBar>( "toolbarMain" ).Focus();
				// The popup handler is called by hand to refresh the enabled states while the
				// toolbar holds the focus. The test expects them to follow the field list, the
				// last list that was focused.
				Call( "menuEdit_Popup", null, EventArgs.Empty );
				Assert.True( Get<MenuItem>( "menuEditModify" ).Enabled );
				Assert.True( Get<ToolBarButton>( "toolBarDelete" ).Enabled );

				_sections.Focus();
				// Focusing the section list again is expected to disable Modify on the toolbar and
				// keep Delete in the context menu, without calling the popup handler.
				Assert.False( Get<ToolBarButton>( "toolBarModify" ).Enabled );
				Assert.True( Get<MenuItem>( "menuContextDelete" ).Enabled );
			} );
		}

		[Fact]
		public void DeleteRemovesTheFieldAfterYesAndNothingAfterNo()
		{
			WithEditor( () =>
			{
				Open();
				_sections.Items[ 0 ].Selected = true;
				_fields.Focus();
				_fields.Items[ 0 ].Selected = true;
				// The focus moves to the toolbar as a real click would move it, before the toolbar
				// handler runs.
				Get<ToolBar>( "toolbarMain" ).Focus();
				// Deleting a field asks for confirmation first; No must leave the file unchanged.
				WhenOpen( "Delete Field", box => Click( box, "No" ) );
				ClickToolBar( "toolBarDelete" );
				Assert.Equal( SAMPLE, File.ReadAllText( _path ) );

				WhenOpen( "Delete Field", box => Click( box, "Yes" ) );
				ClickToolBar( "toolBarDelete" );
				Assert.Equal( "; comment\n[Main]\nzeta=26\n[Other]\nkey=value", File.ReadAllText( _path ) );
				Assert.Equal( new[] { "zeta" }, Texts( _fields ) );
				// After the delete, the remaining row is selected.
				Assert.True( _fields.Items[ 0 ].Selected );
			} );
		}

		[Fact]
		public void DeleteRemovesTheSectionWithItsFields()
		{
			WithEditor( () =>
			{
				Open();
				_sections.Focus();
				_sections.Items[ 0 ].Selected = true;
				// Deleting a section is confirmed in a box with the same Delete Field caption.
				WhenOpen( "Delete Field", box => Click( box, "Yes" ) );
				Get<MenuItem>( "menuEditDelete" ).PerformClick();
				// Main's header, its fields and the blank line after them are removed. The rest,
				// including the final newline, is kept.
				Assert.Equal( "; comment\n[Other]\nkey=value\n", File.ReadAllText( _path ) );
				Assert.Equal( new[] { "Other" }, Texts( _sections ) );
				Assert.True( _sections.Items[ 0 ].Selected );
			} );
		}

		[Fact]
		public void AboutShowsTheProductAndClosesOnItsButton()
		{
			WithEditor( () =>
			{
				string shown = null;
				WhenOpen( "About", about => { shown = Text( about, "labelProduct" ); Click( about, "OK" ); } );
				Get<MenuItem>( "menuAbout" ).PerformClick();
				// The label starts with the product name and a space, followed by the version.
				Assert.StartsWith( PRODUCT + " ", shown );
			} );
		}

		[Fact]
		public void TheFieldListsLastColumnFillsItsWidthAfterAResize()
		{
			WithEditor( () =>
			{
				_form.Width += 100;
				// DoEvents lets the resize be handled before the widths are compared. The second
				// column should take all the width the first column leaves.
				Application.DoEvents();
				Assert.Equal( _fields.ClientSize.Width - _fields.Columns[ 0 ].Width, _fields.Columns[ 1 ].Width );
			} );
		}

		#region What a user does

		/// <summary>
		/// Holds the first exception from the body or an answer. These run inside the message loop,
		/// not on the test's own call stack.
		/// </summary>
		private static Exception _failure;
		/// <summary>
		/// The timers started by WhenOpen, kept so WithEditor can dispose any that never matched a
		/// window.
		/// </summary>
		private static readonly ArrayList _waiting = new ArrayList();

		/// <summary>
		/// starts an EditorForm as Main does and runs body once it is shown
		/// </summary>
		private void WithEditor( Action body )
		{
			// The lists are fetched right after construction, before the form is shown.
			_form = new EditorForm();
			_sections = Get<ListView>( "listSections" );
			_fields = Get<ListView>( "listFieldsAndValues" );
			// The body runs once the form is shown, so the dialogs it opens have an owner window
			// and a running message loop.
			_form.Shown += delegate
			{
				try { body(); }
				catch( Exception e ) { _failure = _failure ?? e; }
				// The body may already have closed the form, as the exit test does.
				if( !_form.IsDisposed )
					_form.Close();
			};
			// This blocks until the form closes; timers that are still waiting fire inside this
			// loop.
			Application.Run( _form );
			// A WhenOpen whose window never appeared leaves its timer running. Disposing it here
			// keeps it from answering a window in a later test.
			foreach( Timer timer in _waiting )
				timer.Dispose();
			_waiting.Clear();
			// The failure is rethrown only after cleanup, so a failing test still leaves no timers
			// behind.
			Rethrow();
		}

		private static void Rethrow()
		{
			// The field is cleared before throwing, so a failure is reported once and does not
			// carry into the next test.
			Exception failure = _failure;
			_failure = null;
			if( failure != null )
				ExceptionDispatchInfo.Capture( failure ).Throw();
		}

		/// <summary>
		/// answers the next window with this caption that opens
		/// </summary>
		private static void WhenOpen( string caption, Action<Form> answer )
		{
			// The count is taken now, so only a window opened after this call can match.
			int before = Application.OpenForms.Count;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				// Only the most recently opened form is checked. Until it is visible and has the
				// caption, the tick returns and polling goes on.
				Form newest = Application.OpenForms.Count > before ? Application.OpenForms[ Application.OpenForms.Count - 1 ] : null;
				if( newest == null || newest.Text != caption || !newest.Visible )
					return;
				// The timer is stopped before answering, because the answer may block in a nested
				// modal loop while more ticks arrive.
				timer.Stop();
				try { answer( newest ); }
				catch( Exception e ) { _failure = _failure ?? e; newest.Close(); }
			};
			_waiting.Add( timer );
			timer.Start();
		}

		private void Open()
		{
			WhenOpen( "Open INI File...", dialog => FileName( dialog, _path ) );
			ClickToolBar( "toolBarOpen" );
		}

		private static void AnswerField( string name, string value )
		{
			WhenOpen( "Field", dialog =>
			{
				Type( dialog, "textFieldName", name );
				Type( dialog, "textFieldValue", value );
				Click( dialog, "OK" );
			} );
		}

		private static void FileName( Form dialog, string path )
		{
			// The path goes into the editable drop-down combo box only; other combo boxes are left
			// alone.
			foreach( Control control in dialog.Controls )
				if( control is ComboBox && ( (ComboBox)control ).DropDownStyle == ComboBoxStyle.DropDown )
					control.Text = path;
			// The confirm button is Open when the caption starts with Open, and Save otherwise.
			Click( dialog, dialog.Text.StartsWith( "Open" ) ? "Open" : "Save" );
		}

		private static void Click( Form form, string text )
		{
			foreach( Control control in form.Controls )
				if( control is Button && control.Text.Replace( "&", "" ) == text )
				{
					( (Button)control ).PerformClick();
					return;
				}
			throw new InvalidOperationException( "no button " + text + " on " + form.Text );
		}

		private static void Type( Form form, string name, string text )
		{
			// Find also searches nested controls. The first match is used, and a name that is not
			// found throws on the empty array.
			form.Controls.Find( name, true )[ 0 ].Text = text;
		}

		private static string Text( Form form, string name )
		{
			return form.Controls.Find( name, true )[ 0 ].Text;
		}

		private void ClickToolBar( string name )
		{
			// Calls the toolbar handler directly with the named button in the event args, as a
			// real click would deliver it.
			Call( "toolbarMain_ButtonClick", null, new ToolBarButtonClickEventArgs( Get<ToolBarButton>( name ) ) );
		}

		private T Get<T>( string name )
		{
			// Reads a private instance field of the form by name; a missing name fails on the null
			// FieldInfo.
			return (T)typeof( EditorForm ).GetField( name, BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( _form );
		}

		private void Call( string name, params object[] args )
		{
			try { typeof( EditorForm ).GetMethod( name, BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( _form, args ); }
			catch( TargetInvocationException e ) { ExceptionDispatchInfo.Capture( e.InnerException ).Throw(); }
		}

		private static string[] Texts( ListView list )
		{
			string[] texts = new string[ list.Items.Count ];
			for( int i = 0; i < texts.Length; i++ )
				texts[ i ] = list.Items[ i ].Text;
			return texts;
		}

		#endregion
	}
}
