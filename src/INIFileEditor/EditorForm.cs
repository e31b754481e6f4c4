/*
 * Runs a Windows Forms editor for INI files, with a section list on the left and a field/value
 * list on the right, both filled from the IniFile object held in _iniFile. Selecting a section
 * sets that object's Section and RefreshFieldList reloads the rows for it. Menu items, context
 * menu entries and toolbar buttons all call a shared set of methods: CreateNewFile, OpenFile,
 * AddNewSection, AddNewField, EditSelectedItem and DeleteSelectedItem. SetMenuStatus works out
 * which commands are enabled from whether a file is open, what is selected and _focusedList. It
 * runs again after each selection change, list focus change and list refresh, and when the File,
 * Edit or context menu pops up. The window position is restored on Load and saved on Closing.
 */
#region Using Directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using LanriLin.Utility;

#endregion

namespace LanriLin.INIFileEditor
{
	/// <summary>
	/// Summary description for EditorForm.
	/// </summary>
	public class EditorForm : System.Windows.Forms.Form
	{
		#region Constant & Data Members

		/// <summary>
		/// Pairs of description|pattern for the open and save dialogs; the first pair, INI files,
		/// is the one selected when a dialog first opens.
		/// </summary>
		private const string FILE_FILTER = @"INI Files (*.ini)|*.ini|Text files (*.txt)|*.txt|All files (*.*)|*.*";
		
		#endregion

		#region Controls

		private System.Windows.Forms.MenuItem menuFileSep1;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuFileNew;
		private System.Windows.Forms.MenuItem menuFileOpen;
		private System.Windows.Forms.MenuItem menuFileClose;
		private System.Windows.Forms.MenuItem menuFileExit;
		private System.Windows.Forms.MainMenu menuMain;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.MenuItem menuEdit;
		private System.Windows.Forms.MenuItem menuEditModify;
		private System.Windows.Forms.MenuItem menuEditSep1;
		private System.Windows.Forms.MenuItem menuEditDelete;
		private System.Windows.Forms.ContextMenu contextMain;
		private System.Windows.Forms.MenuItem menuEditNewField;
		private System.Windows.Forms.MenuItem menuContextNewField;
		private System.Windows.Forms.MenuItem menuContextNewSection;
		private System.Windows.Forms.MenuItem menuContextModify;
		private System.Windows.Forms.MenuItem menuContextDelete;
		private System.Windows.Forms.MenuItem menuEditNewSection;
		private System.Windows.Forms.MenuItem menuContextSep1;
		private System.Windows.Forms.Panel panelToolbar;
		private System.Windows.Forms.ToolBar toolbarMain;
		private System.Windows.Forms.Panel panelLists;
		private System.Windows.Forms.ListView listSections;
		private System.Windows.Forms.Splitter splitter;
		/// <summary>
		/// Sorting is Ascending, so rows are kept in order of field name (column 0) whatever order
		/// they are added in.
		/// </summary>
		private OBListView listFieldsAndValues;
		private System.Windows.Forms.ColumnHeader columnFieldName;
		private System.Windows.Forms.ColumnHeader columnValue;
		private System.Windows.Forms.ToolBarButton toolBarNew;
		private System.Windows.Forms.ToolBarButton toolBarOpen;
		private System.Windows.Forms.ToolBarButton toolBarSep1;
		private System.Windows.Forms.ToolBarButton toolBarNewField;
		private System.Windows.Forms.ToolBarButton toolBarNewSection;
		private System.Windows.Forms.ToolBarButton toolBarModify;
		private System.Windows.Forms.ToolBarButton toolBarDelete;
		private System.Windows.Forms.ImageList imageListMain;
		private System.Windows.Forms.ToolBarButton toolBarSep2;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.Panel panelFieldAndValues;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.ColumnHeader columnSectionName;

		#endregion

		#region Auto Generated Members

		private System.ComponentModel.IContainer components;

		#endregion

		#region Member Variables

		/// <summary>
		/// Null means no file is open; SetMenuStatus reads this to enable Close and New Section,
		/// and menuFileClose_Click resets it to null.
		/// </summary>
		private LanriLin.Utility.IniFile _iniFile = null;
		// The list that last took the focus. Under Mono the form's ActiveControl is instead a
		// clicked list's inner item control, or the toolbar once a button is clicked.
		private System.Windows.Forms.ListView _focusedList = null;

		#endregion

		public EditorForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// True only when called through Dispose(); components owns imageListMain, so disposing
			// it releases the toolbar images.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditorForm));
			this.menuMain = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuFileNew = new System.Windows.Forms.MenuItem();
			this.menuFileOpen = new System.Windows.Forms.MenuItem();
			this.menuFileClose = new System.Windows.Forms.MenuItem();
			this.menuFileSep1 = new System.Windows.Forms.MenuItem();
			this.menuFileExit = new System.Windows.Forms.MenuItem();
			this.menuEdit = new System.Windows.Forms.MenuItem();
			this.menuEditNewSection = new System.Windows.Forms.MenuItem();
			this.menuEditNewField = new System.Windows.Forms.MenuItem();
			this.menuEditModify = new System.Windows.Forms.MenuItem();
			this.menuEditSep1 = new System.Windows.Forms.MenuItem();
			this.menuEditDelete = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.panelMain = new System.Windows.Forms.Panel();
			this.panelLists = new System.Windows.Forms.Panel();
			this.panelFieldAndValues = new System.Windows.Forms.Panel();
			this.listFieldsAndValues = new LanriLin.Utility.OBListView();
			this.columnFieldName = new System.Windows.Forms.ColumnHeader();
			this.columnValue = new System.Windows.Forms.ColumnHeader();
			this.contextMain = new System.Windows.Forms.ContextMenu();
			this.menuContextNewField = new System.Windows.Forms.MenuItem();
			this.menuContextNewSection = new System.Windows.Forms.MenuItem();
			this.menuContextModify = new System.Windows.Forms.MenuItem();
			this.menuContextSep1 = new System.Windows.Forms.MenuItem();
			this.menuContextDelete = new System.Windows.Forms.MenuItem();
			this.splitter = new System.Windows.Forms.Splitter();
			this.listSections = new System.Windows.Forms.ListView();
			this.columnSectionName = new System.Windows.Forms.ColumnHeader();
			this.panelToolbar = new System.Windows.Forms.Panel();
			this.toolbarMain = new System.Windows.Forms.ToolBar();
			this.toolBarNew = new System.Windows.Forms.ToolBarButton();
			this.toolBarOpen = new System.Windows.Forms.ToolBarButton();
			this.toolBarSep1 = new System.Windows.Forms.ToolBarButton();
			this.toolBarNewSection = new System.Windows.Forms.ToolBarButton();
			this.toolBarNewField = new System.Windows.Forms.ToolBarButton();
			this.toolBarModify = new System.Windows.Forms.ToolBarButton();
			this.toolBarSep2 = new System.Windows.Forms.ToolBarButton();
			this.toolBarDelete = new System.Windows.Forms.ToolBarButton();
			this.imageListMain = new System.Windows.Forms.ImageList(this.components);
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			this.panelMain.SuspendLayout();
			this.panelLists.SuspendLayout();
			this.panelFieldAndValues.SuspendLayout();
			this.panelToolbar.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuMain
			// 
			this.menuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFile,
																					 this.menuEdit,
																					 this.menuHelp});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFileNew,
																					 this.menuFileOpen,
																					 this.menuFileClose,
																					 this.menuFileSep1,
																					 this.menuFileExit});
			this.menuFile.Text = "&File";
			this.menuFile.Popup += new System.EventHandler(this.menuFile_Popup);
			// 
			// menuFileNew
			// 
			this.menuFileNew.Index = 0;
			this.menuFileNew.Text = "&New...";
			this.menuFileNew.Click += new System.EventHandler(this.menuFileNew_Click);
			// 
			// menuFileOpen
			// 
			this.menuFileOpen.Index = 1;
			this.menuFileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.menuFileOpen.Text = "&Open...";
			this.menuFileOpen.Click += new System.EventHandler(this.menuFileOpen_Click);
			// 
			// menuFileClose
			// 
			this.menuFileClose.Index = 2;
			this.menuFileClose.Text = "&Close";
			this.menuFileClose.Click += new System.EventHandler(this.menuFileClose_Click);
			// 
			// menuFileSep1
			// 
			this.menuFileSep1.Index = 3;
			this.menuFileSep1.Text = "-";
			// 
			// menuFileExit
			// 
			this.menuFileExit.Index = 4;
			this.menuFileExit.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.menuFileExit.Text = "E&xit";
			this.menuFileExit.Click += new System.EventHandler(this.menuFileExit_Click);
			// 
			// menuEdit
			// 
			this.menuEdit.Index = 1;
			this.menuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuEditNewSection,
																					 this.menuEditNewField,
																					 this.menuEditModify,
																					 this.menuEditSep1,
																					 this.menuEditDelete});
			this.menuEdit.Text = "&Edit";
			this.menuEdit.Popup += new System.EventHandler(this.menuEdit_Popup);
			// 
			// menuEditNewSection
			// 
			this.menuEditNewSection.Index = 0;
			this.menuEditNewSection.Shortcut = System.Windows.Forms.Shortcut.CtrlIns;
			this.menuEditNewSection.Text = "New &Section...";
			this.menuEditNewSection.Click += new System.EventHandler(this.menuEditNewSection_Click);
			// 
			// menuEditNewField
			// 
			this.menuEditNewField.Index = 1;
			this.menuEditNewField.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.menuEditNewField.Text = "New &Field...";
			this.menuEditNewField.Click += new System.EventHandler(this.menuEditNewField_Click);
			// 
			// menuEditModify
			// 
			this.menuEditModify.Index = 2;
			this.menuEditModify.Text = "&Modify...";
			this.menuEditModify.Click += new System.EventHandler(this.menuEditModify_Click);
			// 
			// menuEditSep1
			// 
			this.menuEditSep1.Index = 3;
			this.menuEditSep1.Text = "-";
			// 
			// menuEditDelete
			// 
			this.menuEditDelete.Index = 4;
			this.menuEditDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.menuEditDelete.Text = "&Delete";
			this.menuEditDelete.Click += new System.EventHandler(this.menuEditDelete_Click);
			// 
			// menuHelp
			// 
			this.menuHelp.Index = 2;
			this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuAbout});
			this.menuHelp.Text = "&Help";
			// 
			// menuAbout
			// 
			this.menuAbout.Index = 0;
			this.menuAbout.Text = "About...";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// statusBar
			// 
			this.statusBar.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.statusBar.Location = new System.Drawing.Point(0, 227);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.statusBarPanel1});
			this.statusBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(496, 22);
			this.statusBar.TabIndex = 3;
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel1.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
			this.statusBarPanel1.Icon = ((System.Drawing.Icon)(resources.GetObject("statusBarPanel1.Icon")));
			this.statusBarPanel1.Text = "www.inieditor.example";
			this.statusBarPanel1.Width = 480;
			// 
			// panelMain
			// 
			this.panelMain.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.panelLists,
																					this.panelToolbar});
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(496, 227);
			this.panelMain.TabIndex = 4;
			// 
			// panelLists
			// 
			this.panelLists.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.panelFieldAndValues,
																					 this.splitter,
																					 this.listSections});
			this.panelLists.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelLists.Location = new System.Drawing.Point(0, 25);
			this.panelLists.Name = "panelLists";
			this.panelLists.Size = new System.Drawing.Size(496, 202);
			this.panelLists.TabIndex = 14;
			// 
			// panelFieldAndValues
			// 
			this.panelFieldAndValues.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.listFieldsAndValues});
			this.panelFieldAndValues.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelFieldAndValues.Location = new System.Drawing.Point(187, 0);
			this.panelFieldAndValues.Name = "panelFieldAndValues";
			this.panelFieldAndValues.Size = new System.Drawing.Size(309, 202);
			this.panelFieldAndValues.TabIndex = 17;
			// 
			// listFieldsAndValues
			// 
			this.listFieldsAndValues.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								  this.columnFieldName,
																								  this.columnValue});
			this.listFieldsAndValues.ContextMenu = this.contextMain;
			this.listFieldsAndValues.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listFieldsAndValues.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.listFieldsAndValues.HideSelection = false;
			this.listFieldsAndValues.MultiSelect = false;
			this.listFieldsAndValues.Name = "listFieldsAndValues";
			this.listFieldsAndValues.Size = new System.Drawing.Size(309, 202);
			this.listFieldsAndValues.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listFieldsAndValues.TabIndex = 16;
			this.listFieldsAndValues.View = System.Windows.Forms.View.Details;
			this.listFieldsAndValues.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listFieldsAndValues_KeyDown);
			this.listFieldsAndValues.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listFieldsAndValues_MouseDown);
			this.listFieldsAndValues.DoubleClick += new System.EventHandler(this.listFieldsAndValues_DoubleClick);
			this.listFieldsAndValues.Enter += new System.EventHandler(this.listFieldsAndValues_Enter);
			this.listFieldsAndValues.SelectedIndexChanged += new System.EventHandler(this.listFieldsAndValues_SelectedIndexChanged);
			// 
			// columnFieldName
			// 
			this.columnFieldName.Text = "Field Name";
			this.columnFieldName.Width = 124;
			// 
			// columnValue
			// 
			this.columnValue.Text = "Value";
			this.columnValue.Width = 180;
			// 
			// contextMain
			// 
			this.contextMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuContextNewField,
																						this.menuContextNewSection,
																						this.menuContextModify,
																						this.menuContextSep1,
																						this.menuContextDelete});
			this.contextMain.Popup += new System.EventHandler(this.contextMain_Popup);
			// 
			// menuContextNewField
			// 
			this.menuContextNewField.Index = 0;
			this.menuContextNewField.Text = "New Field...";
			this.menuContextNewField.Click += new System.EventHandler(this.menuContextNewField_Click);
			// 
			// menuContextNewSection
			// 
			this.menuContextNewSection.Index = 1;
			this.menuContextNewSection.Text = "New Section...";
			this.menuContextNewSection.Click += new System.EventHandler(this.menuContextNewSection_Click);
			// 
			// menuContextModify
			// 
			this.menuContextModify.Index = 2;
			this.menuContextModify.Text = "Modify...";
			this.menuContextModify.Click += new System.EventHandler(this.menuContextModify_Click);
			// 
			// menuContextSep1
			// 
			this.menuContextSep1.Index = 3;
			this.menuContextSep1.Text = "-";
			// 
			// menuContextDelete
			// 
			this.menuContextDelete.Index = 4;
			this.menuContextDelete.Text = "Delete";
			this.menuContextDelete.Click += new System.EventHandler(this.menuContextDelete_Click);
			// 
			// splitter
			// 
			this.splitter.Location = new System.Drawing.Point(184, 0);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(3, 202);
			this.splitter.TabIndex = 16;
			this.splitter.TabStop = false;
			// 
			// listSections
			// 
			this.listSections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.columnSectionName});
			this.listSections.ContextMenu = this.contextMain;
			this.listSections.Dock = System.Windows.Forms.DockStyle.Left;
			this.listSections.HideSelection = false;
			this.listSections.MultiSelect = false;
			this.listSections.Name = "listSections";
			this.listSections.Size = new System.Drawing.Size(184, 202);
			this.listSections.TabIndex = 14;
			this.listSections.View = System.Windows.Forms.View.Details;
			this.listSections.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listSections_MouseDown);
			this.listSections.SizeChanged += new System.EventHandler(this.listSections_SizeChanged);
			this.listSections.Enter += new System.EventHandler(this.listSections_Enter);
			this.listSections.SelectedIndexChanged += new System.EventHandler(this.listSections_SelectedIndexChanged);
			// 
			// columnSectionName
			// 
			this.columnSectionName.Text = "Section Name";
			this.columnSectionName.Width = 180;
			// 
			// panelToolbar
			// 
			this.panelToolbar.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.toolbarMain});
			this.panelToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelToolbar.Name = "panelToolbar";
			this.panelToolbar.Size = new System.Drawing.Size(496, 25);
			this.panelToolbar.TabIndex = 13;
			// 
			// toolbarMain
			// 
			this.toolbarMain.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolbarMain.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.toolBarNew,
																						   this.toolBarOpen,
																						   this.toolBarSep1,
																						   this.toolBarNewSection,
																						   this.toolBarNewField,
																						   this.toolBarModify,
																						   this.toolBarSep2,
																						   this.toolBarDelete});
			this.toolbarMain.ButtonSize = new System.Drawing.Size(16, 16);
			this.toolbarMain.DropDownArrows = true;
			this.toolbarMain.ImageList = this.imageListMain;
			this.toolbarMain.Name = "toolbarMain";
			this.toolbarMain.ShowToolTips = true;
			this.toolbarMain.Size = new System.Drawing.Size(496, 25);
			this.toolbarMain.TabIndex = 16;
			this.toolbarMain.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolbarMain_ButtonClick);
			// 
			// toolBarNew
			// 
			this.toolBarNew.ImageIndex = 0;
			this.toolBarNew.Tag = "New";
			this.toolBarNew.ToolTipText = "New...";
			// 
			// toolBarOpen
			// 
			this.toolBarOpen.ImageIndex = 8;
			this.toolBarOpen.Tag = "Open";
			this.toolBarOpen.ToolTipText = "Open...";
			// 
			// toolBarSep1
			// 
			this.toolBarSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarSep1.Tag = "Sep1";
			// 
			// toolBarNewSection
			// 
			this.toolBarNewSection.ImageIndex = 2;
			this.toolBarNewSection.Tag = "NewSection";
			this.toolBarNewSection.ToolTipText = "New Section...";
			// 
			// toolBarNewField
			// 
			this.toolBarNewField.ImageIndex = 3;
			this.toolBarNewField.Tag = "NewField";
			this.toolBarNewField.ToolTipText = "New Field...";
			// 
			// toolBarModify
			// 
			this.toolBarModify.ImageIndex = 6;
			this.toolBarModify.Tag = "Modify";
			this.toolBarModify.ToolTipText = "Modify...";
			// 
			// toolBarSep2
			// 
			this.toolBarSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarSep2.Tag = "Sep2";
			// 
			// toolBarDelete
			// 
			this.toolBarDelete.ImageIndex = 5;
			this.toolBarDelete.Tag = "Delete";
			this.toolBarDelete.ToolTipText = "Delete";
			// 
			// imageListMain
			// 
			this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth16Bit;
			this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListMain.ImageStream")));
			this.imageListMain.TransparentColor = System.Drawing.Color.Empty;
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.FileName = "doc1";
			// 
			// EditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(496, 249);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panelMain,
																		  this.statusBar});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.menuMain;
			this.MinimumSize = new System.Drawing.Size(440, 216);
			this.Name = "EditorForm";
			this.Text = "INIFileEditor";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.EditorForm_Closing);
			this.Load += new System.EventHandler(this.EditorForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			this.panelMain.ResumeLayout(false);
			this.panelLists.ResumeLayout(false);
			this.panelFieldAndValues.ResumeLayout(false);
			this.panelToolbar.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// re-initializes and updates the list of sections
		/// </summary>
		private void RefreshSectionLists()
		{
			// Rebuilds the section list from the file; afterwards nothing is selected.
			string[] names = _iniFile.GetSectionNames();

			// BeginUpdate holds back repainting until EndUpdate, so adding many sections repaints
			// the list once.
			listSections.BeginUpdate();
			listSections.Items.Clear();

			Cursor.Current = Cursors.WaitCursor;

			// add sections
			foreach( string section in names )
				listSections.Items.Add( section );

			listSections.EndUpdate();
			
			// clear fields
			listFieldsAndValues.Items.Clear();

			// The rebuilt list has no selection, so SetMenuStatus disables New Field, Modify and
			// Delete until a section is picked.
			Cursor.Current = Cursors.Default;
			SetMenuStatus();
		}

		/// <summary>
		/// updates the list of fields relevant to the currently selected section
		/// </summary>
		private void RefreshFieldList()
		{
			// Takes no section argument and relies on _iniFile.Section already being set, as
			// listSections_SelectedIndexChanged does before calling here.
			string[] fields = _iniFile.GetFieldNames();
			ListViewItem item;
			string value;

			listFieldsAndValues.BeginUpdate();
			listFieldsAndValues.Items.Clear();

			Cursor.Current = Cursors.WaitCursor;

			foreach( string field in fields )
			{
				value = _iniFile.GetValue( field );
				// Column 0 holds the field name and sub-item 1 the value; EditSelectedItem writes
				// back through SubItems[1] on this layout.
				item = new ListViewItem( new string[]{ field, value } );
				listFieldsAndValues.Items.Add( item );
			}

			listFieldsAndValues.EndUpdate();

			Cursor.Current = Cursors.Default;
			SetMenuStatus();
		}

		/// <summary>
		/// sets the enabled/disabled stated if the menu
		/// items and toolbar buttons
		/// </summary>
		private void SetMenuStatus()
		{
			// Example: focus in the section list with a section selected enables Delete but not
			// Modify, because Modify needs a selected field in the focused field list.
			bool sectionIsSelected = listSections.SelectedItems.Count > 0;
			bool itemIsSelected = listFieldsAndValues.SelectedItems.Count > 0;
			bool iniIsOpen = ( _iniFile != null );
			// Modify is offered only for fields; sections are never edited in place.
			bool editSelectionEnabled = ( listFieldsAndValues.Equals( _focusedList ) ) && itemIsSelected;
			bool deleteSelectionEnabled = ( listSections.Equals( _focusedList ) && sectionIsSelected ) ||
				( listFieldsAndValues.Equals( _focusedList ) && itemIsSelected );

			menuFileNew.Enabled = true;
			menuFileOpen.Enabled = true;
			menuFileClose.Enabled = iniIsOpen;
			menuEditNewField.Enabled = sectionIsSelected;
			menuEditNewSection.Enabled = iniIsOpen;
			menuEditModify.Enabled = editSelectionEnabled;
			menuEditDelete.Enabled = deleteSelectionEnabled;

			menuContextNewField.Enabled = sectionIsSelected;
			menuContextNewSection.Enabled = iniIsOpen;
			menuContextModify.Enabled = editSelectionEnabled;
			menuContextDelete.Enabled = deleteSelectionEnabled;

			toolBarNew.Enabled = true;
			toolBarOpen.Enabled = true;
			toolBarNewSection.Enabled = iniIsOpen;
			toolBarNewField.Enabled = sectionIsSelected;
			toolBarModify.Enabled = editSelectionEnabled;
			toolBarDelete.Enabled = deleteSelectionEnabled;
		}

		/// <summary>
		/// create a new INI file
		/// </summary>
		private void CreateNewFile()
		{
			saveFileDialog.Title = "Create New INI File...";
			saveFileDialog.Filter = FILE_FILTER;
			saveFileDialog.FileName = "NewIniFile.ini";
			// A cancelled dialog keeps the file that is open.
			if( saveFileDialog.ShowDialog() != DialogResult.OK )
				return;
			// The chosen path is handed to a new IniFile, replacing any file that was open; the
			// section and field lists are then rebuilt for it.
			string file = saveFileDialog.FileName;
			
			// create new ini file
			_iniFile = new LanriLin.Utility.IniFile( file );
			
			// update section list
			RefreshSectionLists();

			// update form text
			this.Text = saveFileDialog.FileName + " - " + Application.ProductName;
		}

		/// <summary>
		/// open an existing file
		/// </summary>
		private void OpenFile()
		{
			this.openFileDialog.Title = "Open INI File...";
			this.openFileDialog.Filter = FILE_FILTER;
			// A cancelled dialog keeps the file and the title as they were.
			if( this.openFileDialog.ShowDialog() != DialogResult.OK )
				return;

			// When the chosen path does not exist, the open file and the lists stay as they were,
			// and only the title below changes.
			string file = this.openFileDialog.FileName;
			
			// open an existing and update the form
			if( File.Exists( file ) )
			{
				// Both lists are rebuilt for the new file; RefreshFieldList clears the field rows
				// left over from the previous file.
				_iniFile = new LanriLin.Utility.IniFile( file );
				RefreshSectionLists();
				RefreshFieldList();
			}

			// update form text
			this.Text = this.openFileDialog.FileName + ( this.openFileDialog.FileName.Length > 0 ? " - " : "" ) + Application.ProductName;
		}
		
		/// <summary>
		/// add a new field/value
		/// </summary>
		private void AddNewField()
		{
			// create & excute the add form
			ItemEditForm form = new ItemEditForm( _iniFile );
			// ItemEditForm is given _iniFile; when it succeeds, this method only updates the field
			// list to match.
			ItemEditResult result = form.Execute();
			
			// Names are compared in upper case, so re-adding "PATH" over an existing "Path"
			// removes the old row first and leaves one row for the field.
			if( result.Success )
			{
				// remove field from list if it already exists
				foreach( ListViewItem item in listFieldsAndValues.Items )
					if( item.Text.ToUpper() == result.FieldName.ToUpper() ) 
					{ 
						item.Remove(); 
						break; 
					}

				// add field/value pair to list
				ListViewItem newItem = new ListViewItem( new string[]{ result.FieldName, result.FieldValue } );
				listFieldsAndValues.Items.Add( newItem );
				// ensure new item is seen
				newItem.Selected = true;
				newItem.EnsureVisible();
				// Giving the list focus raises its Enter event, which sets _focusedList, so Modify
				// and Delete become available for the new row.
				listFieldsAndValues.Focus();
			}
		}

		/// <summary>
		/// add a new section
		/// </summary>
		private void AddNewSection()
		{
			// create input box dialog
			InputBoxResult result = InputBox.Show( "Eneter New Section Name:", "New Section", "", null );

			// The name is added to the list only; selecting it raises SelectedIndexChanged, which
			// sets _iniFile.Section and reloads the (empty) field list.
			if( result.OK )
			{
				// add new section and set selected
				ListViewItem newItem = listSections.Items.Add( result.Text );
				newItem.Selected = true;
				newItem.EnsureVisible();
				listSections.Focus();
			}
		}

		/// <summary>
		/// edit selected field
		/// </summary>
		private void EditSelectedItem()
		{
			// Requires a selected field, because SelectedItems[0] throws when none is selected.
			// The Enter-key path checks the count, and the menu and toolbar entries are enabled
			// only while a field is selected in the focused field list.
			ListViewItem itemToEdit = listFieldsAndValues.SelectedItems[ 0 ];
			string fieldName = itemToEdit.Text;
			
			// create & excute the add form
			ItemEditForm form = new ItemEditForm( _iniFile, fieldName );
			ItemEditResult result = form.Execute();

			// The field name is fixed by the row being edited, so only the value column is
			// refreshed.
			if( result.Success )
				// update values only
				itemToEdit.SubItems[ 1 ].Text = result.FieldValue;
		}

		/// <summary>
		/// delete selected section or field
		/// </summary>
		private void DeleteSelectedItem()
		{
			ListView deletedItemsListView = null;

			// Dispatches on the control Name set in InitializeComponent and needs _focusedList to
			// be set; Delete is enabled only while one of the two lists has focus and has a
			// selection.
			switch( _focusedList.Name )
			{
				case "listFieldsAndValues" :
					string field = listFieldsAndValues.SelectedItems[ 0 ].Text;
					if( MessageBox.Show( "Are you sure you wish to delete the field named '" + field + "'?", "Delete Field",
						MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
						if( _iniFile.DeleteField( field ) )
							deletedItemsListView = listFieldsAndValues;
					break;
				case "listSections" :
					string section = listSections.SelectedItems[ 0 ].Text;
					if( MessageBox.Show( "Are you sure you wish to delete the section named '" + section + "'?", "Delete Field",
						MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
						if( _iniFile.DeleteSection( section ) )
							deletedItemsListView = listSections;
					break;
			}

			// Stays null when the user answers No or when the IniFile delete returns false, so the
			// list is left untouched.
			if( deletedItemsListView != null )
			{
				// delete selected item
				ListViewItem itemToDelete = deletedItemsListView.SelectedItems[ 0 ];
				// The index is kept so a neighbour can be selected. Example: with three rows,
				// deleting index 2 leaves lastItemIndex 1 and selects row 1; deleting index 0
				// selects the row that moved into index 0.
				int currIndex = itemToDelete.Index;
				itemToDelete.Remove();

				// ensure item is visible of select list
				int lastItemIndex = deletedItemsListView.Items.Count - 1;
				// Selecting a neighbouring section raises SelectedIndexChanged, which loads that
				// section's fields.
				if( lastItemIndex >= 0 )
					if( currIndex > lastItemIndex )
						deletedItemsListView.Items[ lastItemIndex ].Selected = true;
					else
						deletedItemsListView.Items[ currIndex ].Selected = true;

				// With no section left, no fields can be shown.
				if( listSections.Items.Count == 0 )
					listFieldsAndValues.Items.Clear();
			}
		}

		#region Form Event Handing

		private void listSections_SizeChanged(object sender, System.EventArgs e)
		{
			// Keeps the single section column as wide as the list, 4 pixels narrower, as the
			// splitter resizes it.
			this.listSections.Columns[ 0 ].Width = this.listSections.Width - 4;
		}

		private void listSections_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// if right click
			if( e.Button == MouseButtons.Right )
			{
				// A right click selects the row under the pointer before the context menu opens,
				// so contextMain_Popup sees that row selected. A click on empty space leaves the
				// selection unchanged.
				ListViewItem itemClickedOn = listSections.GetItemAt( e.X, e.Y );
				if( itemClickedOn != null )
				{
					listSections.SelectedItems.Clear();
					itemClickedOn.Selected = true;						
					// Focusing raises Enter, so _focusedList points at the list that was
					// right-clicked.
					listSections.Focus();
				}
			}
		}

		private void listFieldsAndValues_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// if right click
			if( e.Button == MouseButtons.Right )
			{
				// Same right-click selection as the section list, so Modify and Delete in the
				// context menu apply to the row under the pointer.
				ListViewItem itemClickedOn = listFieldsAndValues.GetItemAt( e.X, e.Y );
				if( itemClickedOn != null )
				{
					listFieldsAndValues.SelectedItems.Clear();
					itemClickedOn.Selected = true;
					listFieldsAndValues.Focus();
				}
			}
		}

		private void listSections_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The event also fires when the selection is cleared; with no row selected the fields
			// stay as they are and only the command states are updated.
			if( listSections.SelectedItems.Count > 0 )
			{
				_iniFile.Section = listSections.SelectedItems[ 0 ].Text;
				RefreshFieldList();
			}
			
			SetMenuStatus();
		}

		private void EditorForm_Load(object sender, System.EventArgs e)
		{
			// reload previous window position
			LanriLin.Utility.RegSaveUtil.LoadFormPosition( this );
			this.Text = Application.ProductName;
			listSections.Focus();
		}

		private void listFieldsAndValues_DoubleClick(object sender, System.EventArgs e)
		{
			EditSelectedItem();
		}

		private void listSections_Enter(object sender, System.EventArgs e)
		{
			// Records which list a Modify or Delete command should act on.
			_focusedList = listSections;
			SetMenuStatus();
		}

		private void listFieldsAndValues_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetMenuStatus();
		}

		private void listFieldsAndValues_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter edits the selected field, as a double click does; the count check guards
			// EditSelectedItem's SelectedItems[0].
			if( e.KeyCode == Keys.Enter && listFieldsAndValues.SelectedItems.Count > 0 )
				EditSelectedItem();
		}

		private void listFieldsAndValues_Enter(object sender, System.EventArgs e)
		{
			_focusedList = listFieldsAndValues;
			SetMenuStatus();
		}

		#endregion

		#region Menu and Toolbar Event Handling

		private void menuFile_Popup(object sender, System.EventArgs e)
		{
			SetMenuStatus();
		}

		private void menuFileNew_Click(object sender, System.EventArgs e)
		{
			CreateNewFile();
		}

		private void menuFileOpen_Click(object sender, System.EventArgs e)
		{
			OpenFile();
		}

		private void menuFileClose_Click(object sender, System.EventArgs e)
		{
			listSections.Items.Clear();
			listFieldsAndValues.Items.Clear();
			// With _iniFile null, SetMenuStatus disables Close and New Section; the list
			// selections are gone, so New Field, Modify and Delete are disabled too.
			_iniFile = null;
			SetMenuStatus();
		}

		private void menuFileExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void toolbarMain_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Matches the Tag strings set on the buttons in InitializeComponent; the separator
			// tags Sep1 and Sep2 match no case. Renaming a Tag means changing the case here too.
			switch( e.Button.Tag.ToString() )
			{
				case "New" : 			CreateNewFile();	break;
				case "Open" : 			OpenFile();			break;
				case "NewSection" :		AddNewSection();	break;
				case "NewField" :		AddNewField();		break;
				case "Modify" :			EditSelectedItem(); break;
				case "Delete" :			DeleteSelectedItem(); break;
			}
		}

		/// <summary>
		/// Recomputes the enabled states just before the Edit menu is shown, so they match the
		/// current focus and selection.
		/// </summary>
		private void menuEdit_Popup(object sender, System.EventArgs e)
		{
			SetMenuStatus();
		}

		private void menuEditNewField_Click(object sender, System.EventArgs e)
		{
			AddNewField();
		}

		private void menuEditNewSection_Click(object sender, System.EventArgs e)
		{
			AddNewSection();
		}

		private void menuEditModify_Click(object sender, System.EventArgs e)
		{
			EditSelectedItem();
		}

		private void menuEditDelete_Click(object sender, System.EventArgs e)
		{
			DeleteSelectedItem();
		}

		private void menuAbout_Click( object sender, System.EventArgs e )
		{
			AboutForm f = new AboutForm ();
			f.ShowDialog ();
		}

		/// <summary>
		/// Runs after the MouseDown handlers have moved selection and focus to the right-clicked
		/// row, so the entries reflect that row.
		/// </summary>
		private void contextMain_Popup( object sender, System.EventArgs e )
		{
			SetMenuStatus ();
		}

		private void menuContextNewField_Click(object sender, System.EventArgs e)
		{
			AddNewField();
		}

		private void menuContextNewSection_Click(object sender, System.EventArgs e)
		{
			AddNewSection();
		}

		private void menuContextModify_Click(object sender, System.EventArgs e)
		{
			EditSelectedItem();
		}

		private void menuContextDelete_Click(object sender, System.EventArgs e)
		{
			DeleteSelectedItem();
		}

		#endregion

		/// <summary>
		/// Windows Forms and its common dialogs need a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop until this form closes.
			Application.Run(new EditorForm());
		}

		private void EditorForm_Closing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// remember window position for next time
			LanriLin.Utility.RegSaveUtil.SaveFormPosition( this );
		}

	}
}
