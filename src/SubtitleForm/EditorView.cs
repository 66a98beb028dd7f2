using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Subtitle;
using NCommon;
using NSubtitles;
using StudentLocalization;

namespace SubtitleForm
{
	/// <summary>
	/// Dialog for editing subtitle and image rows shown over a played video. Annotations holds the
	/// rows in display order. From Load until closing it always holds at least one row, and
	/// ActiveAnnotation is the highlighted one.
	/// </summary>
	public class EditorView : System.Windows.Forms.Form
	{
		Constants CONSTANT = new Constants();
		Subtitle.Client m_Model;
		ArrayList Annotations = new ArrayList();
		/// <summary>
		/// Guard against the header and row check boxes entering each other's handlers.
		/// </summary>
		bool m_Updating;
		/// <summary>
		/// Dirty flag. It is cleared when the rows are handed to m_eSubtitlesReady or when the user
		/// agrees to discard them.
		/// </summary>
		bool m_SavingNeeded;
		Annotation ActiveAnnotation = null;
		ToolTip ttip = new ToolTip();
		Font m_SelectedFont = null;
		private System.Windows.Forms.Panel pnlBottom;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.TabControl tabCtrl;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Button btnSetSubtitle;
		private System.Windows.Forms.Button btnClearSelected;
		private System.Windows.Forms.Button btnAddFileText;
		private System.Windows.Forms.Panel pnlTitle;
		private System.Windows.Forms.Label lblStart;
		private System.Windows.Forms.CheckBox chkSubtitleTitle;
		private System.Windows.Forms.Label lblPlay;
		private System.Windows.Forms.Label lblEnd;
		private System.Windows.Forms.Panel pnlAnnotationsBG;
		private System.Windows.Forms.Panel pnlCaption;
		private System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.GroupBox gbSeparator;
		private System.Windows.Forms.Label lblSeparator;
		private System.Windows.Forms.GroupBox gbFont;
		private System.Windows.Forms.Button btnFont;
		private System.Windows.Forms.Label lblFont;
		private System.Windows.Forms.TextBox txtSeparator;
		private Panel pnlAnnotations;
		private Button btnDelete;
		private Label lblStatus;
        private System.Windows.Forms.Timer tmrStatus;
        private FontDialog dlgFont;
        private Button btnSaveFileText;        
        private Localization LOCAL = new Localization();
        private string m_Culture = "en";
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The applied separator list used for import; txtSeparator may hold unsaved edits.
        /// </summary>
        private string m_Delimiters = "";

        /// <summary>
        /// Constructor
        /// </summary>
        public EditorView(Subtitle.Client a_Model)
		{
			InitializeComponent();
			m_Model = a_Model;		
		}
		
		#region Event Handlers

		#region View event handlers

		private void EditorView_Load(object sender, System.EventArgs e)
		{	
			//set some colors before localization
			this.BackColor = Color.FromArgb(255, 240, 240, 240);
									
			//set caption size and position
			pnlCaption.Height = (60);																		
			pnlCaption.Width = this.Width;
			pnlCaption.Location = new Point(0, 0);	
			pnlCaption.BackColor = CONSTANT.COLOR_BOTTOM_BG;
			pnlCaption.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);			
			
			//hide caption items until position with localized size is set
			lblCaption.Visible = false;
			lblInfo.Visible = false;
			lblCaption.Location = new Point(15, 15);
			lblInfo.Location = new Point(lblCaption.Left + 11, lblCaption.Top + lblCaption.Height + 5);		
					
			//set bottom size and position
			pnlBottom.Height = (45);
			pnlBottom.Width = this.Width;
			pnlBottom.Location = new Point(0, this.Height - pnlBottom.Height - 35);
			pnlBottom.BackColor = CONSTANT.COLOR_BOTTOM_BG;
			pnlBottom.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			
			//set subtitlesview size and position
			tabCtrl.Location   = new Point(10, pnlCaption.Height + 10);
			tabCtrl.Size       = new Size(this.Width - 35, pnlBottom.Top - 20 - tabCtrl.Top);
			tabCtrl.Anchor	   = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);			
			tabCtrl.SelectedIndex = 0;

			//set 1 page button size and position
			btnAddFileText.Location = new Point(10, 30);
			btnAddFileText.Image = new Bitmap(GetEmbeddedResource("openHS.png"));
			btnAddFileText.Width = 40;
			
			btnClearSelected.Width = 40;
			btnClearSelected.Location = new Point(btnAddFileText.Left + btnAddFileText.Width + 45, btnAddFileText.Top);
			btnClearSelected.Image = new Bitmap(GetEmbeddedResource("DocumentHS.png"));

			btnDelete.Width = btnClearSelected.Width;
			btnDelete.Location = new Point(btnClearSelected.Left + btnClearSelected.Width, btnClearSelected.Top);
			btnDelete.Image = new Bitmap(GetEmbeddedResource("DeleteHS.png"));

			btnSetSubtitle.Width = 150;
			btnSetSubtitle.Location = new Point(btnSetSubtitle.Parent.Width - CONSTANT.COLWIDTH_DURATION - CONSTANT.COLWIDTH_PLAY - CONSTANT.COLWIDTH_START - 3, btnAddFileText.Top);
			btnSetSubtitle.Width = CONSTANT.COLWIDTH_DURATION + CONSTANT.COLWIDTH_START;			
			btnSetSubtitle.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			btnSetSubtitle.Click += new EventHandler(btnSetSubtitle_Click);

			btnSaveFileText.Location = new Point(50, 30);
			btnSaveFileText.Width = 40;
			btnSaveFileText.Image = new Bitmap(GetEmbeddedResource("saveHS.png"));
			btnSaveFileText.Text = "";

			//set 1 page labelpanel size and position
			pnlTitle.Size = new Size(pnlTitle.Parent.Width - 10, CONSTANT.VIEW_HEIGHT);
			pnlTitle.Location = new Point(5, btnAddFileText.Top + btnAddFileText.Height + 15);
			pnlTitle.BackColor = CONSTANT.COLOR_BOTTOM_BG;
			pnlTitle.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);

			//set 1 page checkbox and labels
			chkSubtitleTitle.Location = new Point(5, (chkSubtitleTitle.Parent.Height - chkSubtitleTitle.Height) / 2);
			chkSubtitleTitle.TabStop = false;
			chkSubtitleTitle.CheckedChanged += new EventHandler(chkSubtitleTitle_CheckedChanged);

			lblPlay.Width = CONSTANT.COLWIDTH_PLAY;
			lblPlay.Location = new Point(lblPlay.Parent.Width - CONSTANT.COLWIDTH_PLAY, chkSubtitleTitle.Top);
			lblPlay.Anchor = (AnchorStyles.Top | AnchorStyles.Right);

			lblEnd.Width = CONSTANT.COLWIDTH_DURATION;
			lblEnd.Location = new Point(lblPlay.Left - CONSTANT.COLWIDTH_DURATION + 3, chkSubtitleTitle.Top);
			lblEnd.Anchor = lblPlay.Anchor;

			lblStart.Width = CONSTANT.COLWIDTH_START;
			lblStart.Location = new Point(lblEnd.Left - CONSTANT.COLWIDTH_START - 1, chkSubtitleTitle.Top);
			lblStart.Anchor = lblPlay.Anchor;

			//set 1 page viewable area size
			pnlAnnotationsBG.Size = new Size(pnlTitle.Width, pnlAnnotationsBG.Parent.Height - pnlTitle.Top - pnlTitle.Height - 10);
			pnlAnnotationsBG.Location = new Point(pnlTitle.Left, pnlTitle.Top + pnlTitle.Height + 3);
			pnlAnnotationsBG.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			pnlAnnotationsBG.SizeChanged += new EventHandler(pnlAnnotations_SizeChanged);
			
			//set 1 page scrollable panel size
			pnlAnnotations.Size = new Size(pnlAnnotationsBG.Width, CONSTANT.VIEW_HEIGHT); 
			pnlAnnotations.Location = new Point(0, 0);
			pnlAnnotations.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);			

			//set 2 page positions
			btnApply.Visible = false;
			btnOK.Visible = false;

			btnOK.Location = new Point(btnOK.Parent.Width - btnOK.Width - 20, (btnOK.Parent.Height - btnOK.Height) / 2);			
			btnOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			btnOK.Click += new EventHandler(btnOK_Click);			

			btnApply.Location = new Point(btnOK.Left - btnApply.Width - 10, btnOK.Top);			
			btnApply.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			
			lblStatus.Text = "";
			lblStatus.Location = new Point(10, (lblStatus.Parent.Height - lblStatus.Height) / 2);
			
			//init localizations
			LOCAL.Init("StudyLocalization", System.Windows.Forms.Application.StartupPath);

            // LoadLocalizations leaves txtSeparator and lblFont alone; both are filled below.
            CultureChanged(m_Model.Culture);

			//show form, no sizing smaller than this
			this.MinimumSize = new Size(520, 370);
			
			//create first default annotation for changing subtitles
			CreateStartupAnnotation();

			//get separator list from settings
			m_Delimiters = Settings.GetSeparatorString();
			if (m_Delimiters == null)
			{	//if null, use default separator list
				m_Delimiters = CONSTANT.DefaultSeparators;
			}
			txtSeparator.Text = m_Delimiters;
			// Hooked after the text is set, so filling the box does not set m_SavingNeeded.
			txtSeparator.TextChanged += new EventHandler(txtSeparator_TextChanged);			

			//get default font
			m_SelectedFont = Settings.GetFont();
			lblFont.Text = m_SelectedFont.Name + " " + m_SelectedFont.Size.ToString();
			
			//GUI elements at right places
			txtSeparator.Location = new Point(btnFont.Left, lblFont.Top);
			txtSeparator.Width = btnFont.Width;
						
			//init delegates
			m_Model.m_PlayerInterface.OnAnnotationListComplete += new delegateAnnotationListComplete(m_PlayerInterface_OnAnnotationListComplete);
			m_Model.m_PlayerInterface.OnPlayerPositionChanged += new delegatePlayerPositionChanged(m_PlayerInterface_OnPlayerPositionChanged);
			m_Model.m_PlayerInterface.OnAnnotationsUpdated += new delegateAnnotationsUpdated(m_PlayerInterface_OnAnnotationsUpdated);


			//start processing to player
			EnableGUI(false);
			WriteStatus(LOCAL.GetString("statusLoading", "Loading subtitles, please wait..."), false, false);
			m_Model.m_PlayerInterface.QuerySubtitleAnnotations();

			//view is ready
			Trace.WriteLine("SubtitleEditor: View loaded");

			//this timer hack let's user to click on btnSetSubtitle only 2 times a second
			//this way user can't wear out internal annotation update process :-)
			m_SetSubtitleEnableTimer = new System.Windows.Forms.Timer();
			m_SetSubtitleEnableTimer.Interval = 500;
			m_SetSubtitleEnableTimer.Tick += new EventHandler(m_SetSubtitleEnableTimer_Tick);

			//apply default font to annotation views
			ChangeFontToAnnotations(m_SelectedFont);
		}

		/// <summary>
		/// Skips the question when the form is closed through Close(true). The player events are
		/// detached before the views are disposed, so callbacks no longer reach this form.
		/// </summary>
		private void EditorView_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{	//form closing requested
			if (m_SavingNeeded && m_bDiscardChanges == false)
			{	//changes done, ask permission for closing
				if (MessageBox.Show(LOCAL.GetString("dlgContentChanged", "Subtitle contents or options has been changed. Would you like to close the editor and discard the changes?"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
				{	//not closing
					e.Cancel = true;
					return;
				}
				else
				{	//closing and quit from editor without saving
					m_SavingNeeded = false;
				}
			}
			
			//we don't want anymore events
			Trace.WriteLine("SubtitleEditor: Closing view...");
			// Removing a new delegate works because delegates compare by target and method.
			m_Model.m_PlayerInterface.OnAnnotationListComplete -= new delegateAnnotationListComplete(m_PlayerInterface_OnAnnotationListComplete);
			m_Model.m_PlayerInterface.OnPlayerPositionChanged -= new delegatePlayerPositionChanged(m_PlayerInterface_OnPlayerPositionChanged);
			m_Model.m_PlayerInterface.OnAnnotationsUpdated -= new delegateAnnotationsUpdated(m_PlayerInterface_OnAnnotationsUpdated);
			
			//dispose all annotation views
			RemoveAllAnnotations();
			
			//and clear panels
			pnlAnnotations.Controls.Clear();
			pnlAnnotationsBG.Controls.Clear();
			pnlAnnotations = null;
			pnlAnnotationsBG = null;
		}
		private void EditorView_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{	//form disposed
			Trace.WriteLine("SubtitleEditor: View closed");
		}

		private void EditorView_LocationChanged(object sender, EventArgs e)
		{	//hack - annotation view size changes if scrollbar enabled or disabled - not smart solution
			int left = this.Location.X, top = this.Location.Y;
			this.Location = new Point(left, top);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{	//continue with changes and close
			// The views get the selected font first, because ApplyChanges builds each row's RTF
			// from its view's font.
			ChangeFontToAnnotations(m_SelectedFont);
			ApplyChanges();
			this.Close();
		}
		
		private void btnApply_Click(object sender, EventArgs e)
		{	//keep editing
			ChangeFontToAnnotations(m_SelectedFont);
			ApplyChanges();
		}

		private System.Windows.Forms.Timer m_SetSubtitleEnableTimer;
		private void m_SetSubtitleEnableTimer_Tick(object sender, System.EventArgs e)
		{	//timer event, set this before please

			//this timer hack prevents user to click on btnSetSubtitle 
			//faster than twice a second.
			//this way user can let annotation view sorting algorithm work
			//faster than changing annotation timings really happens.
			m_SetSubtitleEnableTimer.Stop();
			btnSetSubtitle.Enabled = true;
		}

		/// <summary>
		/// Stamps the player position as the active row's start and as the previous row's end, so
		/// consecutive rows run back to back. It then moves to the next row, appending an empty one
		/// after the last. For example, a click at 12500 ms sets both this start and the previous
		/// end to that time.
		/// </summary>
		private void btnSetSubtitle_Click(object sender, EventArgs e)
		{	//button clicked
			//keep reference to current position
			long position = m_PlayerPos;

			//keep reference to currently activated annotation 
			Annotation anno = ActiveAnnotation;

			//disable button for 500ms
			btnSetSubtitle.Enabled = false;
			
			//take current position and set it to start
			anno.View.txtStart.Focus();			
			anno.View.txtStart.Text = anno.View.longTimetoString(position);			
			m_SavingNeeded = true;
						
			if (anno.Index > 0)
			{	//set end time of the previous annotation to current position
				Annotation preAnno = (Annotation)Annotations[anno.Index - 1];
				preAnno.View.txtEnd.Text = preAnno.View.longTimetoString(position);
			}
			
			if (anno.Index < Annotations.Count-1)	
			{	//activate next annotation
				Annotation nextAnno = (Annotation)Annotations[anno.Index + 1];				
				HighLightAnnotation(nextAnno);
			}
			else	
			{	//create new annotation next line and activate
				Annotation newanno = CreateNewAnnotation();
				newanno.Text = "";
				CreateAnnotationView(newanno);
				// Inserted right after the stamped row; LocateAnnotationViews then renumbers the
				// rows before the highlight.
				Annotations.Insert(anno.Index + 1, newanno);
				LocateAnnotationViews();
				HighLightAnnotation(newanno);
			}						
			ActiveAnnotation.View.txtText.Focus();

			//start timer hack prevents to set another annotation for 500ms
			//this allows annotation views to sort and locate themselves
			m_SetSubtitleEnableTimer.Start();
		}

		private void btnClearSelected_Click(object sender, System.EventArgs e)
		{	//clear selected
			ClearCheckedAnnotations();
			WriteStatus(LOCAL.GetString("statusContentsCleared", "Subtitle contents cleared"), false, true);
		}


		private void btnDelete_Click(object sender, System.EventArgs e)
		{	//remove selected			
			RemoveCheckedAnnotations();
			WriteStatus(LOCAL.GetString("statusSubtitlesRemoved", "Subtitles removed"), false, true);
		}

		/// <summary>
		/// Moves the header labels and the Set Subtitle button so they follow the row columns
		/// whether or not the vertical scrollbar takes width. The scrolling branch uses 18 px less
		/// than the normal -3 for the button.
		/// </summary>
		private void pnlAnnotations_SizeChanged(object sender, System.EventArgs e)
		{	//resize annotationsview width
			if (pnlAnnotationsBG.VerticalScroll.Visible == true)
			{	//move to left 15 px
				lblPlay.Location = new Point(lblPlay.Parent.Width - CONSTANT.COLWIDTH_PLAY - 15, chkSubtitleTitle.Top);
				lblEnd.Location = new Point(lblPlay.Left - CONSTANT.COLWIDTH_DURATION, chkSubtitleTitle.Top);
				lblStart.Location = new Point(lblEnd.Left - CONSTANT.COLWIDTH_START - 1, chkSubtitleTitle.Top);				
				btnSetSubtitle.Location = new Point(btnSetSubtitle.Parent.Width - CONSTANT.COLWIDTH_DURATION - CONSTANT.COLWIDTH_PLAY - CONSTANT.COLWIDTH_START - 18, btnAddFileText.Top);				
			}
			else
			{	//move back to right, 15 px
				lblPlay.Location = new Point(lblPlay.Parent.Width - CONSTANT.COLWIDTH_PLAY, chkSubtitleTitle.Top);
				lblEnd.Location = new Point(lblPlay.Left - CONSTANT.COLWIDTH_DURATION + 3, chkSubtitleTitle.Top);
				lblStart.Location = new Point(lblEnd.Left - CONSTANT.COLWIDTH_START - 1, chkSubtitleTitle.Top);				
				btnSetSubtitle.Location = new Point(btnSetSubtitle.Parent.Width - CONSTANT.COLWIDTH_DURATION - CONSTANT.COLWIDTH_PLAY - CONSTANT.COLWIDTH_START - 3, btnAddFileText.Top);			
			}
		}

		/// <summary>
		/// m_Updating stops each row's CheckedChanged from recomputing the header while all rows
		/// are set. Clear and Delete are enabled only when the header ends up checked.
		/// </summary>
		private void chkSubtitleTitle_CheckedChanged(object sender, System.EventArgs e)
		{	//checked means check all, unchecked means uncheck all
			if (m_Updating == true)
				return;
			
			m_Updating = true;
			foreach (Annotation anno in Annotations)
			{
				anno.View.CheckBoxSelect.Checked = chkSubtitleTitle.Checked;
			}
			
			if (chkSubtitleTitle.CheckState == CheckState.Unchecked)
			{
				btnClearSelected.Enabled = false;
			}
			else
			{
				btnClearSelected.Enabled = true;
			}
			
			btnDelete.Enabled = btnClearSelected.Enabled;			
			m_Updating = false;
		}

		private void tmrStatus_Tick(object sender, EventArgs e)
		{
			tmrStatus.Enabled = false;
			lblStatus.Text = "";
		}

		private void btnFont_Click(object sender, EventArgs e)
		{	//select fond
			dlgFont = new FontDialog();
			dlgFont.Font = m_SelectedFont;			

			// Only OK marks a change; the views get m_SelectedFont either way.
			if (dlgFont.ShowDialog() == DialogResult.OK)
			{
				m_SelectedFont = dlgFont.Font;
				lblFont.Text = m_SelectedFont.Name + " " + m_SelectedFont.Size.ToString();

				m_SavingNeeded = true;
			}

			//apply selected font to all annotation views
			ChangeFontToAnnotations(m_SelectedFont);
		}

		/// <summary>
		/// Imported rows are inserted at the active row's index, pushing the active row and the
		/// rows after it below the import. The first imported row is highlighted. The folder is
		/// stored even if parsing fails.
		/// </summary>
		private void btnAddFileText_Click(object sender, EventArgs e)
		{	//add texts from selected text file
			FileInfo fi = this.SelectTextFile(false);
			if (fi == null)
			{	//file selection canceled by user				
				WriteStatus(LOCAL.GetString("statusAddFromFileCanceled", "Adding texts from file canceled"), false, true);
				return;
			}
			
			//file found and is going to be parsed
			WriteStatus(LOCAL.GetString("statusAddingFromFile", "Adding texts from file, please wait..."), false, true);
			EnableGUI(false);
			Settings.SaveSubtitleFolder(fi.DirectoryName);
			
			// .srt files keep their times; other files become text-only rows split by the
			// separator list.
			if (fi.Extension.Equals(".srt", StringComparison.InvariantCultureIgnoreCase))
			{	//add srt-file contents to currently focused annotation and after it
				int source = ActiveAnnotation.Index;
				int target = ActiveAnnotation.Index;

				CSubtitles lSubtitles = new CSubtitles(fi.FullName);				
				for (int i = 0; i < lSubtitles.Count; i++)
				{
					NSubtitles.Subtitle lsubtitle = lSubtitles[i];
					Annotation anno = CreateNewAnnotation();
					anno.Text = lsubtitle.Text;
					anno.Index = source;
					anno.StartPos = lsubtitle.Begin.Time;
					// For example, 00:00:01.000 to 00:00:03.500 gives 2500 ms.
					anno.Duration = lsubtitle.End.Time - lsubtitle.Begin.Time;
					
					CreateAnnotationView(anno);
					Annotations.Insert(anno.Index, anno);
										
					//add next annotations after just inserted one
					source++;
				}

				LocateAnnotationViews();
				HighLightAnnotation(target);
				EnableGUI(true);
			}
			else
			{	//add plain text contents line by line, depending on separator list
				bool result = AddTextsFromFileToActiveAnnotation(fi);
				EnableGUI(true);
				if (result == false)
				{	
					WriteStatus(LOCAL.GetString("statusAddFromFileFailed", "Adding texts from file failed"), true, true);
					return;
				}
			}
			// Reached only when the import succeeded.
			m_SavingNeeded = true;
		}

		private void btnSaveFileText_Click(object sender, EventArgs e)
		{	//export current contents to srt-file or plain text-file
			FileInfo fi = this.SelectTextFile(true);
			if (fi == null)
			{	//file selection canceled by user				
				return;
			}

			// Only rows with text are exported, so image-only rows are left out. The times are
			// read from the view text boxes.
			CSubtitles lSubtitles = new CSubtitles();

			foreach (Annotation anno in Annotations)
			{	//add annotations in a row to a CSubtitles object
				if (anno.Text.Length > 0)
				{
					lSubtitles.Add(TimeStringToLong(anno.View.txtStart.Text), TimeStringToLong(anno.View.txtEnd.Text), anno.Text);
				}
			}

			if (fi.Extension.Equals(".srt", StringComparison.InvariantCultureIgnoreCase))
			{	//save to srt-file
				lSubtitles.ExportToSubRipFile(fi.FullName);
			}
			else
			{	//save contents to plain text file
				// StreamWriter writes UTF-8 without a byte order mark. Only the texts are written,
				// one per line, without times.
				TextWriter tw = new StreamWriter(fi.FullName);
				for (int i = 0; i < lSubtitles.Count; i++)
				{
					tw.WriteLine(lSubtitles[i].Text);
				}
				tw.Close();
			}
		}
	
		private void txtSeparator_TextChanged(object sender, EventArgs e)
		{	//separator list string has been changed
			if (VerifyDelimiterInput() == false)	
			{	//mark separator list string with error color
				txtSeparator.BackColor = Color.Pink;
			}
			else
			{	//separator list string OK
				txtSeparator.BackColor = SystemColors.Window;
			}
			m_SavingNeeded = true;
		}
		#endregion

		#region AnnotationView event handlers
		/// <summary>
		/// Recomputes the header from all rows. None checked gives Unchecked and disables Clear and
		/// Delete; all checked gives Checked; anything else gives Indeterminate. m_Updating keeps
		/// the header change from entering chkSubtitleTitle_CheckedChanged, which would set every
		/// row. ClearCheckedAnnotations calls this with null arguments.
		/// </summary>
		private void CheckBoxSelect_CheckedChanged(object sender, System.EventArgs e)
		{	//check checkbox in a row or uncheck it all
			if (m_Updating == true)
				return;

			m_Updating = true;
			int chkCounter = 0;
			
			foreach (Annotation anno in Annotations)
			{	//count number of checked subtitle annotation views
				if (anno.View.CheckBoxSelect.Checked == true)
					chkCounter++;					
			}

			//Since checked and unchecked annotation views are different, 
			//we'll need means to remove and clear them.
			this.btnClearSelected.Enabled = true;

			//show indeterminate mode when one or more of subtitle annotation views are unchecked
			chkSubtitleTitle.CheckState = CheckState.Indeterminate;

			if (chkCounter == 0)
			{	//nothing is checked
				chkSubtitleTitle.CheckState = CheckState.Unchecked;
				this.btnClearSelected.Enabled = false;
			}
			if (chkCounter == Annotations.Count)
			{	//everything is checked
				chkSubtitleTitle.CheckState = CheckState.Checked;
			}
			this.btnDelete.Enabled = this.btnClearSelected.Enabled;
			m_Updating = false;
		}

		/// <summary>
		/// Handles editing keys forwarded from a row's text box. Rows are found by Index, so Index
		/// must match the list position; LocateAnnotationViews restores this after every insert or
		/// removal.
		/// </summary>
		private void view_Delegate_KeyDown_Handler(System.Windows.Forms.Keys key, string text, Annotation anno)
		{	//process events in TextBox
			Annotation newanno;
			
			switch (key)
			{
				case Keys.Return:
				{	//new annotation must be created
					newanno = CreateNewAnnotation();
					newanno.Text = text;

					this.CreateAnnotationView(newanno);
					// The new row goes right below the current one and receives the passed text.
					Annotations.Insert(anno.Index + 1, newanno);
					LocateAnnotationViews();
					HighLightAnnotation(newanno);
					
					//new annotation and text postion in start
					newanno.View.TextSelectionStart = 0;
					break;
				}
				case Keys.Back:
				{
					if (anno.Index > 0)
					{	//modes text to previous annotation
						newanno = (Annotation)Annotations[anno.Index - 1];
						// The passed text is appended to the previous row, and the caret is put at
						// the join. For example, "Hello" plus " world" puts it at 5.
						newanno.View.txtText.Text = newanno.View.txtText.Text + text;
						newanno.View.TextSelectionStart = newanno.View.txtText.Text.Length - text.Length;

						// A row holding an image is kept with empty text, so Backspace never drops
						// an image.
						if (anno.Image == null)
						{
							// The row is removed before LocateAnnotationViews, so the remaining
							// indexes close the gap.
							Annotations.RemoveAt(anno.Index);
							anno.View.Dispose();
							anno = null;
							LocateAnnotationViews();
							this.HighLightAnnotation(newanno);
						}
						else
						{	//keep this annotation since there is an image in it
							anno.View.txtText.Text = "";
						}
					}
					break;
				}
				case Keys.Delete:
				{
					// Joins the next row's text onto this one. For example, "ab" and "cd" give
					// "abcd" with the caret at 4 - 2 = 2. The last row has nothing to join.
					if (anno.Index < Annotations.Count -1)
					{	//moves next annotation to current one
						Annotation nextanno = (Annotation)Annotations[anno.Index + 1];
						string newstr = anno.View.txtText.Text + nextanno.Text;
						int newpos = nextanno.Text.Length;

						// An image row below is kept with its text cleared; only its text moves
						// up.
						if (nextanno.Image == null)
						{	//plain text to remove
							Annotations.RemoveAt(nextanno.Index);
							nextanno.View.Dispose();
							nextanno = null;
							LocateAnnotationViews();
							HighLightAnnotation(anno);
						}
						else
						{	//there is image - don't remove annotation view
							nextanno.View.txtText.Text = "";
						}
						
						anno.View.txtText.Text = newstr;
						anno.View.TextSelectionStart = newstr.Length - newpos;
					}
					break;
				}
				case Keys.Left:
				{	//same as arrow up but cursor postion stays in the end of text, not at the same position
					if (anno.Index > 0)
					{	//move to previous annotation
						newanno = (Annotation)Annotations[anno.Index - 1];
						HighLightAnnotation(newanno);
						newanno.View.TextSelectionStart = newanno.View.txtText.Text.Length;
					}
					break;
				}
				case Keys.Up:
				{	//if next line doesn't have enought characters
					//cursor position stays in the end of text
					if (anno.Index > 0)
					{	//move up to previous annotation
						newanno = (Annotation)Annotations[anno.Index - 1];
						HighLightAnnotation(newanno);
						newanno.View.TextSelectionStart = anno.View.TextSelectionStart;
					}
					break;
				}
				case Keys.Right:
				case Keys.Down:
				{	//same as arrow up but moves down to the next annotation
					if (anno.Index < Annotations.Count -1)
					{	//move to next annotation
						newanno = (Annotation)Annotations[anno.Index + 1];
						HighLightAnnotation(newanno);
						newanno.View.TextSelectionStart = anno.View.TextSelectionStart;
					}
					break;
				}
				default:
				{
					break;
				}
			}
		}
		private void view_Delegate_GotFocus_Handler(Annotation anno)
		{	//annotation view is activated, highlight 
			HighLightAnnotation(anno);
		}

		/// <summary>
		/// Image.FromFile keeps the file locked until the image is disposed. m_SavingNeeded is set
		/// even when loading fails.
		/// </summary>
		private void view_Delegate_AddImage_Handler(Annotation anno)
		{	//add image
			FileInfo fi = SelectImageFile();
			if (fi == null)
				return;

			Settings.SaveImageFolder(fi.DirectoryName);
			try
			{	//load image file
				anno.Image = Image.FromFile(fi.FullName);
				anno.ImageFile = fi;

				anno.View.ImageChanged();
				WriteStatus(LOCAL.GetString("statusImageAdded", "Image added"), false, true);
			}
			catch (Exception ee)
			{	//catch annoying bugs
				Trace.WriteLine("SubtitleEditor: Image from file caused exception: " + ee.Message);
				WriteStatus(LOCAL.GetString("statusImageAddingFailed", "Adding image failed"), true, true);
			}
			m_SavingNeeded = true;
		}

		private void view_Delegate_RemoveImage_Handler(Annotation anno)
		{	//remove image
			WriteStatus(LOCAL.GetString("statusImageRemoved", "Image removed"), false, true);
			m_SavingNeeded = true;
		}

		/// <summary>
		/// Plays from the row's start and sets the stop point to its end. An end of 00:00:00.000
		/// gives 0, so playback then goes on past the row.
		/// </summary>
		private void view_Delegate_PlayAnnotation_Handler(Annotation anno)
		{	//play one subtitle
			long WarpToPos = TimeStringToLong(anno.View.txtStart.Text);
			m_PlayerStopPos = TimeStringToLong(anno.View.txtEnd.Text);
			m_Model.m_PlayerInterface.PlayerPlay(WarpToPos);
		}

		private void view_Delegate_ContentChanged_Handler()
		{	//on Textbox changed			
			m_SavingNeeded = true;
		}

		#endregion
		#region Player Interface event handlers

		private delegate void Delegate_PlayerInterface_OnAnnotationListComplete(List<IPlayerAnnotation> annotations);
		/// <summary>
		/// Runs on the UI thread. Loaded rows are inserted at the active row's index, so rows
		/// already shown are pushed below them. The highlight then goes to the row now at the old
		/// index, which is the first loaded row when any arrived.
		/// </summary>
		private void m_PlayerInterface_OnAnnotationListComplete2(List<IPlayerAnnotation> annotations)
		{	//query complete
			WriteStatus(LOCAL.GetString("statusLoading", "Loading subtitles, please wait..."), false, false);
			m_PlayerAnnotations = annotations;

			//keep currently active annotation index and highlight
			int activeanno = this.ActiveAnnotation.Index;

			//create temporary annotation list			
			List<Annotation> tmpAnnotations = CreateAnnotationList(annotations);

			//sort annotation list by start time, bubble sort
			SortAnnotationList(tmpAnnotations);

			//check that subtitles and images with same settings are together, and merge them
			MergeImagesToMatchingSubtitles(tmpAnnotations);

			//create all removeable annotation views
			CreateAnnotationViews(tmpAnnotations, this.ActiveAnnotation.Index);

			//locate and highlight
			LocateAnnotationViews();
			HighLightAnnotation(activeanno);

			EnableGUI(true);
			WriteStatus("", false, true);

			// The editor stays hidden until the first list arrives: the tab control starts
			// invisible, and Load hides the buttons and the caption.
			tabCtrl.Visible = true;			
			btnApply.Visible = true;
			btnOK.Visible = true;
			lblCaption.Visible = true;
			lblInfo.Visible = true;
		}

		private void CreateAnnotationViews(List<Annotation> tmpAnnotations, int index)
		{
			for (int i = 0; i < tmpAnnotations.Count; i++)
			{	//create annotation views and add annotations to a list

				//add new annotations after currently selected one
				tmpAnnotations[i].Index = index++;
				
				CreateAnnotationView(tmpAnnotations[i]);
				Annotations.Insert(tmpAnnotations[i].Index, tmpAnnotations[i]);				
			}

		}

		/// <summary>
		/// Only neighbours are compared, so this relies on SortAnnotationList having put equal
		/// start times together. When two neighbours share start and duration and one holds an
		/// image, the image moves onto the other and the image entry is dropped. This leaves one
		/// row with both text and image.
		/// </summary>
		private void MergeImagesToMatchingSubtitles(List<Annotation> tmpAnnotations)
		{	//check that subtitles and images with same settings are together, and merge them
			for (int i = 0; i < tmpAnnotations.Count - 1; i++)
			{	//check start time and duration for each time
				if ((tmpAnnotations[i].StartPos == tmpAnnotations[i + 1].StartPos) && (tmpAnnotations[i].Duration == tmpAnnotations[i + 1].Duration))
				{
					if (tmpAnnotations[i].Image != null)
					{	//remove this one
						tmpAnnotations[i + 1].Image = tmpAnnotations[i].Image;
						tmpAnnotations[i + 1].ImageFile = tmpAnnotations[i].ImageFile;
						tmpAnnotations.RemoveAt(i);
					}
					else if (tmpAnnotations[i + 1].Image != null)
					{	//remove next one
						tmpAnnotations[i].Image = tmpAnnotations[i + 1].Image;
						tmpAnnotations[i].ImageFile = tmpAnnotations[i + 1].ImageFile;
						tmpAnnotations.RemoveAt(i + 1);
					}
				}				
			}
		}
	
		/// <summary>
		/// Swaps only on a strictly greater start, so entries with equal start keep the player's
		/// order.
		/// </summary>
		private void SortAnnotationList(List<Annotation> tmpAnnotations)
		{	//sort annotation list by start time, bubble sort
			bool isSorted = false;
			while (isSorted == false)
			{
				isSorted = true;
				for (int i = 0; i < tmpAnnotations.Count - 1; i++)
				{
					if (tmpAnnotations[i].StartPos > tmpAnnotations[i + 1].StartPos)
					{
						Annotation tmpswap = tmpAnnotations[i + 1];
						tmpAnnotations[i + 1] = tmpAnnotations[i];
						tmpAnnotations[i] = tmpswap;
						isSorted = false;
					}
				}
			}
		}

		/// <summary>
		/// Image entries whose file is missing on disk are dropped. Each subtitle becomes its own
		/// row. Texts arrive as RTF and are turned into plain text by the hidden RichTextBox, while
		/// the RTF is kept in Rtf. A duration is end minus begin.
		/// </summary>
		private List<Annotation> CreateAnnotationList(List<IPlayerAnnotation> annotations)
		{	//create temporary annotation list, load texts from rtf-data		
			List<Annotation> resultAnnotations = new List<Annotation>();
			foreach (IPlayerAnnotation annotation in annotations)
			{
				switch (annotation.iType)
				{
					case TAnnotationType.EImage:
					{	//image, create new annotation view when list is sorted and merged
						Annotation tmpAnno = CreateNewAnnotation();
						this.txtRtfConverter.Rtf = annotation.iData;
						tmpAnno.Rtf = annotation.iData;
						tmpAnno.Text = this.txtRtfConverter.Text;

						tmpAnno.StartPos = annotation.iStartPos;
						tmpAnno.Duration = annotation.iPeriod;
						
						FileInfo iFile = new FileInfo(annotation.iFilename);
						if (iFile.Exists == true)
						{
							tmpAnno.ImageFile = iFile;
							tmpAnno.Image = new Bitmap(iFile.FullName);
							resultAnnotations.Add(tmpAnno);
						}
						break;
					}
					case TAnnotationType.ESubtitles:
					{	//subtitles, create annotation views for each subtitle set and copy reference to original subtitles object
						for (int i = 0; i < annotation.iSubtitles.Count; i++)
						{
							NSubtitles.Subtitle lsubtitle = annotation.iSubtitles[i];
							Annotation tmpAnno = CreateNewAnnotation();

							this.txtRtfConverter.Rtf = lsubtitle.Text;
							tmpAnno.Rtf = lsubtitle.Text;
							tmpAnno.Text = this.txtRtfConverter.Text;
							tmpAnno.StartPos = lsubtitle.Begin.Time;
							tmpAnno.Duration = lsubtitle.End.Time - lsubtitle.Begin.Time;

							resultAnnotations.Add(tmpAnno);
						}
						break;
					}
					default:
						//other annotation types are skipped
						break;
				}
			}
			return resultAnnotations;
		}

		/// <summary>
		/// Always marshalled with BeginInvoke, so the list is processed later on the UI thread.
		/// BeginInvoke needs the form's handle to exist.
		/// </summary>
		private void m_PlayerInterface_OnAnnotationListComplete(List<IPlayerAnnotation> annotations)
		{	//player found annotations
			Trace.WriteLine("m_PlayerInterface_OnAnnotationListComplete with thread " + Thread.CurrentThread.Name);
			this.BeginInvoke(new Delegate_PlayerInterface_OnAnnotationListComplete(m_PlayerInterface_OnAnnotationListComplete2), new object[] { annotations });
		}
        
		private delegate void Delegate_m_PlayerInterface_OnAnnotationsUpdated();
		/// <summary>
		/// Marshalled only when called off the UI thread.
		/// </summary>
		private void m_PlayerInterface_OnAnnotationsUpdated()
		{	//player reported, updates complete
			if (this.InvokeRequired)
			{	//make invoke
				BeginInvoke(new Delegate_m_PlayerInterface_OnAnnotationsUpdated(m_PlayerInterface_OnAnnotationsUpdated2));
				return;
			}
			
			m_PlayerInterface_OnAnnotationsUpdated2();
		}

		/// <summary>
		/// This is what enables the GUI again after ApplyChanges.
		/// </summary>
		private void m_PlayerInterface_OnAnnotationsUpdated2()
		{	//player reported, updates complete
			EnableGUI(true);
			WriteStatus(LOCAL.GetString("statusChangesSaved", "Changes saved"), false, true);
		}
		
		/// <summary>
		/// Touches no controls, so it runs on the calling thread. Clearing m_PlayerStopPos before
		/// PlayerStop makes the stop happen once. A stop position of 0 means there is no stop
		/// point.
		/// </summary>
		private void m_PlayerInterface_OnPlayerPositionChanged(Int64 currentPos)
		{	//player reports position changes while playing
			m_PlayerPos = currentPos;
			if (m_PlayerStopPos != 0 && m_PlayerPos >= m_PlayerStopPos)
			{	//annotation ended, stop playing
				m_PlayerStopPos = 0;
				m_Model.m_PlayerInterface.PlayerStop();
			}
		}

		#endregion

		#endregion
		#region Private

		/// <summary>
		/// Returns the first embedded resource whose name ends with the given file name, or null
		/// when none does.
		/// </summary>
		private Stream GetEmbeddedResource(string a_ResourceName)
		{	//load embedded resource file from application dll
			string[] resNames = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames();
			for (int i = 0; i < resNames.Length; i++)
			{
				if (resNames[i].EndsWith(a_ResourceName))
				{
					return System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resNames[i]);
				}
			}
			return null;
		}

		private void EnableGUI(bool enable)
		{	//enable or disable gui
			tabCtrl.Enabled = enable;
			btnApply.Enabled = enable;
			btnOK.Enabled = enable;
		}

		/// <summary>
		/// Save changes to player and settings
		/// </summary>
	    private void ApplyChanges()
	    {	//Apply changes		    
		    // Stores the separators and font in settings and hands all rows to m_eSubtitlesReady.
		    // Without unsaved changes it only shows the saved status and raises no event. The GUI
		    // disabled below is enabled again by the player's OnAnnotationsUpdated.
		    if (m_SavingNeeded == false)
		    {	//nothing changed, no saving needed
				WriteStatus(LOCAL.GetString("statusChangesSaved", "Changes saved"), false, true);
                return;
			}
            
            bool canceled = false;
		    m_Model.m_PlayerInterface.PlayerStop();
		    if (VerifyDelimiterInput() == false)
		    {	//unacceptable separator charactes
			    // Yes keeps the previously stored separators and m_Delimiters, and saving goes on.
			    // No stops saving, so nothing is stored or handed on.
			    if (ShowDelimiterError() == DialogResult.Yes)
			    {	//start saving changes without saving separator characters
				    canceled = true;
			    }
			    else
			    {
				    return;
			    }
		    }
	 		if (!canceled)
		    {	//save new separator list settings to registry
			    Settings.SaveSeparatorString(txtSeparator.Text);
			    m_Delimiters = txtSeparator.Text;
		    }

            Settings.SaveFont(this.m_SelectedFont);
            WriteStatus(LOCAL.GetString("statusSavingChanges", "Saving changes, please wait..."), false, false);
		    this.EnableGUI(false);

            // m_SavingNeeded is cleared only after the list has been passed to a subscriber.
            if (this.m_eSubtitlesReady != null)
		    {	//create new annotation holding subtitles
			    // All text rows go into this one container annotation. It is added after the image
			    // annotations, and only when it holds at least one subtitle.
			    CPlayerAnnotation subtitleAnno = new CPlayerAnnotation();		    		            
			    
                CSubtitles tmpSubtitles = new CSubtitles();
                subtitleAnno.iType = TAnnotationType.ESubtitles;
			    subtitleAnno.iStartPos = 0;
			    subtitleAnno.iPeriod = -1;		    
			    subtitleAnno.iFilename = string.Empty;
			    subtitleAnno.iLabel = string.Empty;
			    subtitleAnno.iData = string.Empty;
			    subtitleAnno.iGuiSlot = 0;
			    subtitleAnno.iSubtitles = tmpSubtitles;
			    subtitleAnno.iAVQTrackType = NCommon.TAVQTrackType.ENone;

				List<IPlayerAnnotation> saveAnnotations = new List<IPlayerAnnotation>();

			    foreach (Annotation anno in Annotations)
			    {	//make subtitles object
				    // A row with empty text adds no subtitle but still adds its image below.
				    if (anno.Text.Length > 0)
				    {	//skip empty rows while subtitling
					    // The trim is written back to the row, so trailing line breaks and spaces
					    // also leave the edited text.
					    anno.Text = anno.Text.TrimEnd(new char[] { '\r', '\n', ' ' });
					    
					    // The font is set before the text, so the RTF produced carries the row's
					    // screenFont. OK and Apply push m_SelectedFont to every view before
					    // calling this.
					    this.txtRtfConverter.Font = anno.View.screenFont;
					    this.txtRtfConverter.Text = anno.Text;

					    long startTime = TimeStringToLong(anno.View.txtStart.Text);
					    long endTime = TimeStringToLong(anno.View.txtEnd.Text);
					    // An end of 00:00:00.000 means no end was set, and the subtitle then lasts
					    // 3000 ms. For example, a start of 5000 gives an end of 8000.
					    if (endTime == 0)
					    {	//temp hack for setting a default duration
						    endTime = startTime + 3000;
					    }
					    subtitleAnno.iSubtitles.Add(startTime, endTime, this.txtRtfConverter.Rtf);
				    }

				    if (anno.ImageFile != null)
				    {	//add image annotation to list
					    CPlayerAnnotation imageAnno = new CPlayerAnnotation();
					    imageAnno.iStartPos = TimeStringToLong(anno.View.txtStart.Text);
					    // Images use the same default: the period is end minus start, or 3000 ms
					    // when no end is set. For example, 00:00:02.000 to 00:00:06.500 gives
					    // 4500.
					    if (TimeStringToLong(anno.View.txtEnd.Text) == 0)
					    {	//temp hack for setting a default duration
						    imageAnno.iPeriod = 3000;
					    }
					    else
					    {
						    imageAnno.iPeriod = TimeStringToLong(anno.View.txtEnd.Text) - TimeStringToLong(anno.View.txtStart.Text);
					    }
					    imageAnno.iFilename = anno.ImageFile.FullName;
					    imageAnno.iType = TAnnotationType.EImage;
					    imageAnno.iAVQTrackType = NCommon.TAVQTrackType.ENone;

					    // The row keeps a reference to the image annotation it was saved as.
					    anno.PlayerAnnotation = imageAnno;
					    saveAnnotations.Add(imageAnno);
				    }
			    }
			    if(subtitleAnno.iSubtitles.Count>0)
			    {
				    saveAnnotations.Add(subtitleAnno);					
			    }
                this.m_eSubtitlesReady(saveAnnotations);			    
			    m_SavingNeeded = false;
			    }
        }

		/// <summary>
		/// Convert TimeStamp string to a  long timestamp
		/// </summary>
		/// <param name="uistring">String to be converted. One of the "11:22:33.445" formats</param>
		/// <returns>Result long value</returns>
		public static long TimeStringToLong(string uistring)
		{	//time string must have form: 00:00:00.000
		    // Spaces count as zeros, and a short string is padded on the right with '0'. So
		    // "00:01" becomes "00:010000000" and yields 60000 ms. Only the digits at the fixed
		    // offsets 0, 3, 6 and 9 are read; the characters between them are never checked. A
		    // string still longer than 12 characters after this yields 0.
		    uistring = uistring.Replace(" ", "0");
		    if (uistring.Length < 12)
		    {	//pad right missing zeros
			    uistring = uistring.PadRight(12, '0');
		    }
		    if (uistring == null)
		    {
			    return 0;
		    }
		    if (uistring.Length != 12)
		    {
			    return 0;
		    }
		    // Val drops non-digits inside each field, so "0x" reads as 0 and "1a" reads as 1.
		    int hour = Val(uistring.Substring(0, 2));
		    int minute = Val(uistring.Substring(3, 2));
		    int second = Val(uistring.Substring(6, 2));
		    int millisecond = Val(uistring.Substring(9, 3));
		    // Example: "01:02:03.450" gives (3600 + 120 + 3) * 1000 + 450 = 3723450 ms. Fields are
		    // not range checked, so "00:75:00.000" gives 4500000.
		    return (hour * 3600 + minute * 60 + second) * 1000 + millisecond;
		}

		private DialogResult ShowDelimiterError()
		{	//show illegal character message
			return MessageBox.Show(LOCAL.GetString("dlgUnacceptableChars", "There are unacceptable separator characters! Would you like to continue without saving separator characters?"), LOCAL.GetString("dlgInvalidInput", "Invalid input"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

		private void ChangeFontToAnnotations(Font fnt)
		{	//change font for each annotation
			foreach (Annotation anno in Annotations)
			{
			    anno.View.screenFont = fnt;
			}
		}
		
		/// <summary>
		/// Creates, places and highlights an empty row with the caret at its start. Used at Load
		/// and when a deletion empties the list.
		/// </summary>
		private Annotation CreateStartupAnnotation()
		{	//create default annotation for starting to subtitle
			Annotation newanno = CreateNewAnnotation();
			CreateAnnotationView(newanno);
			
			Annotations.Add(newanno);
			LocateAnnotationViews();
			HighLightAnnotation(newanno);
			
			newanno.View.TextSelectionStart = 0;
			return newanno;
		}

		private void CreateAnnotationView(Annotation anno)
		{	//create a new annotation view for annotation and activive it
			AnnotationView view = new AnnotationView();
			view.Create(anno);

			//add delegates
			view.Delegate_KeyDown_Handler += new AnnotationView.Delegate_KeyDown(view_Delegate_KeyDown_Handler);
			view.Delegate_GotFocus_Handler += new AnnotationView.Delegate_GotFocus(view_Delegate_GotFocus_Handler);
			view.CheckBoxSelect.CheckedChanged += new EventHandler(CheckBoxSelect_CheckedChanged);
			view.Delegate_AddImage_Handler += new AnnotationView.Delegate_AddImage(view_Delegate_AddImage_Handler);
			view.Delegate_RemoveImage_Handler += new AnnotationView.Delegate_RemoveImage(view_Delegate_RemoveImage_Handler);
            view.Delegate_PlayAnnotation_Handler += new AnnotationView.Delegate_PlayAnnotation(view_Delegate_PlayAnnotation_Handler);
			view.Delegate_ContentChanged_Handler += new AnnotationView.Delegate_ContentChanged(view_Delegate_ContentChanged_Handler);

			Trace.WriteLine("SubtitleEditor: Created annotation view. Text: " + anno.Text);
		}

		private Annotation CreateNewAnnotation()
		{	//initialize a new annotation object
			Annotation anno = new Annotation();

			anno.Parent = pnlAnnotations;
			anno.Culture = m_Model.Culture;
			anno.Font = m_SelectedFont;

			//Hack for setting right size - scrollbar, number of annotation views
			if (pnlAnnotationsBG.VerticalScroll.Visible == true)
			{	//width = Title panel width - Title panel width - Annotations view client width 
				// This reduces to pnlAnnotations.ClientSize.Width, which leaves room for the
				// scrollbar. The width is chosen only here; existing rows are not resized.
				anno.Size = new Size(pnlTitle.Width - (pnlTitle.Width - pnlAnnotations.ClientSize.Width), pnlTitle.Height);
			}
			else
			{	//width = Title panel width
				anno.Size = new Size(pnlTitle.Width, pnlTitle.Height);
			}
			return anno;
		}

		private delegate void delegateCultureChanged(string a_Culture);
		/// <summary>
		/// Invoke waits for the UI thread, so the culture is set when this returns.
		/// </summary>
		private void CultureChanged(string a_Culture)
		{			
			if (this.InvokeRequired)			
			{	//make invoke if diffrenent thread
				this.Invoke(new delegateCultureChanged(CultureChanged), new object[] { a_Culture });
				return;
			}
			Trace.WriteLine("Subtitle CultureChanged " + a_Culture);

			LOCAL.Culture = a_Culture;
			this.LoadLocalizations();

			//change language in annotation views
			foreach (Annotation anno in Annotations)
			{	//pass new language to each view
				anno.Culture = a_Culture;
				anno.View.CultureChanged(a_Culture);
			}
		}

		private void LoadLocalizations()
		{	
			this.Text = LOCAL.GetString("TitleText", "Subtitles");

			//caption
			lblCaption.Text = LOCAL.GetString("CaptionText", "Subtitle editor");
			lblInfo.Text = LOCAL.GetString("EditorInfo", "Add, edit or remove subtitles and images.");

			//ok and cancel buttons
			btnApply.Text = LOCAL.GetString("btnApplyText", "Apply");
			btnOK.Text = LOCAL.GetString("btnOKText", "OK");
            
            //any time texts
			btnAddFileText.Text = "";
			ttip.SetToolTip(btnAddFileText, LOCAL.GetString("btnAddFromFileTooltip", "Add subtitles from a text file. Adding starts from the active subtitle line"));

            btnClearSelected.Text = "";
			btnClearSelected.Enabled = false;
			ttip.SetToolTip(btnClearSelected, LOCAL.GetString("btnClearAnnotationsTooltip", "Clear selected subtitles"));

            btnDelete.Text = "";
			btnDelete.Enabled = false;
			ttip.SetToolTip(btnDelete, LOCAL.GetString("btnRemoveAnnotationsTooltip", "Remove selected subtitles"));

            btnSetSubtitle.Text = LOCAL.GetString("btnSetSubtitleText", "Set Subtitle");
			ttip.SetToolTip(btnSetSubtitle, LOCAL.GetString("btnSetSubtitleTooltip", "Click to set the start time to an active annotation"));

			//tab texts
			this.tabCtrl.TabPages[0].Text = LOCAL.GetString("TabSubtitlesText", "Edit subtitles");
			this.tabCtrl.TabPages[1].Text = LOCAL.GetString("TabOptionsText", "Options");

			//subtitles title
			chkSubtitleTitle.Text = LOCAL.GetString("chkSubtitleText", "Subtitle");
			ttip.SetToolTip(chkSubtitleTitle, LOCAL.GetString("chkSubtitleTextTooltip", "Click to select/deselect all subtitles"));
			

            lblPlay.Text = LOCAL.GetString("lblPlayText", "Play");
			lblEnd.Text = LOCAL.GetString("lblDurationText", "End");
			lblStart.Text = LOCAL.GetString("lblStartText", "Start");
			
            //options - font
			gbFont.Text = LOCAL.GetString("gbFontText", "Current font");
			btnFont.Text = LOCAL.GetString("btnSelectFontText", "Select font");

			//options - separator
			gbSeparator.Text = LOCAL.GetString("gbSeparatorText", "Text file import");
			lblSeparator.Text = LOCAL.GetString("lblSeparatorText", "Characters that separate subtitles within text files");
        }

		/// <summary>
		/// Keeps Index equal to the list position and stacks the views VIEW_HEIGHT apart, so the
		/// third row sits at 2 * VIEW_HEIGHT. Must run after any insert or removal, before Index is
		/// used again.
		/// </summary>
		private void LocateAnnotationViews()
		{	//relocate all annotation views
			pnlAnnotations.Height = Annotations.Count * CONSTANT.VIEW_HEIGHT;
			pnlAnnotationsBG.Refresh();
			int position = 0;
			int index = 0;

			foreach (Annotation anno in Annotations)
			{	//change position and index after change
				anno.Index = index;
				anno.View.Location = new Point(0, position);
				position += CONSTANT.VIEW_HEIGHT;
				index++;
			}
		}

		private void HighLightAnnotation(Annotation anno)
		{	//highlight only one annotation in annotations view
			foreach (Annotation annon in Annotations)
			{
				if (anno.Equals(annon))
				{	//set one active
					annon.View.Highlight = true;
					ActiveAnnotation = anno;
				}
				else
				{
					annon.View.Highlight = false;
				}
			}					
			pnlAnnotationsBG.ScrollControlIntoView(ActiveAnnotation.View.pnlBG);	
		}

		/// <summary>
		/// If no row has the index, every highlight is cleared and ActiveAnnotation keeps its
		/// previous value.
		/// </summary>
		private void HighLightAnnotation(int index)
		{	//set annotation at index to active
			foreach (Annotation anno in Annotations)
			{	
				if (anno.Index == index)
				{	//set one active
					anno.View.Highlight = true;
					ActiveAnnotation = anno;
				}
				else
				{
					anno.View.Highlight = false;
				}
			}
			pnlAnnotationsBG.ScrollControlIntoView(ActiveAnnotation.View.pnlBG);
		}

		/// <summary>
		/// Used while closing; leaves the list empty.
		/// </summary>
		private void RemoveAllAnnotations()
		{	//remove and dispose all annotations
			foreach (Annotation anno in Annotations)
			{
				anno.View.Dispose();
				anno.View = null;
			}
			Annotations.Clear();
		}

		/// <summary>
		/// Disposed views of checked rows leave the panel, and the rest keep their order. At least
		/// one row always remains: an empty list gets a new startup row, and if the highlighted row
		/// was removed, the first row is highlighted.
		/// </summary>
		private void RemoveCheckedAnnotations()
		{	//remove checked annotation views, but keep the stuff free to use again
			ArrayList tmpAnnotations = new ArrayList();
			Annotation tmpActiveAnno = null;
			foreach (Annotation anno in Annotations)
			{	//check annotations
				if (anno.View.CheckBoxSelect.Checked)
				{	//throw away checked views
					anno.View.Dispose();
					anno.View = null;
				}
				else
				{	//keep unchecked views
					tmpAnnotations.Add(anno);
				}				
			}
			Annotations.Clear();

			//put remaining annotations back and find out which one is active
			foreach (Annotation anno in tmpAnnotations)
			{
				Annotations.Add(anno);
				if (anno.View.Highlight == true)
				{	//we need newest reference, old is disposed already
					tmpActiveAnno = anno;
				}
			}

			if (Annotations.Count == 0)
			{	//there is nothing to show, create a new annotation
				tmpActiveAnno = CreateStartupAnnotation();
			}
			else if (tmpActiveAnno == null)
			{	//no one activated, choose first
				tmpActiveAnno = (Annotation)Annotations[0];
			}

			// Unchecking the header also runs its handler, which disables Clear and Delete.
			chkSubtitleTitle.Checked = false;
			LocateAnnotationViews();
			HighLightAnnotation(tmpActiveAnno);

			m_SavingNeeded = true;
		}

		/// <summary>
		/// Checked rows keep their place and stay checked; only their text, image and both times
		/// are reset.
		/// </summary>
		private void ClearCheckedAnnotations()
		{	//remove checked annotation views, but keep the stuff free to use again
			foreach (Annotation anno in Annotations)
			{	//check annotations
				if (anno.View.CheckBoxSelect.Checked == true)
				{	//delete checked row
					anno.View.txtText.Text = "";
					anno.Image = null;
					anno.ImageFile = null;

					anno.View.ImageChanged();

					anno.View.txtStart.Text = anno.View.longTimetoString(0);
					anno.View.txtEnd.Text = anno.View.longTimetoString(0);
				}
			}
			        
			//handle uncheck all backup
			this.CheckBoxSelect_CheckedChanged(null, null);
			
			//save this change
			m_SavingNeeded = true;
		}

		/// <summary>
		/// Returns null only when the dialog is canceled. The open dialog requires an existing
		/// file, while the save dialog does not. Both start in the stored subtitle folder.
		/// </summary>
		private FileInfo SelectTextFile(bool OpenForSave)
		{	//returns null if user cancels or file is not found		
			//open or save dialog
			FileDialog openFile;
			if (!OpenForSave)
			{	//user selection
				openFile = new OpenFileDialog();
			}
			else
			{	//save
				openFile = new SaveFileDialog();	
			}
						
			string SubRipFiles = LOCAL.GetString("dlgSubRipFiles","SubRip Files") + " (*.SRT;*)|*.SRT|" ;
			string TxtFiles = LOCAL.GetString("dlgTextFiles","Text Files") + " (*.TXT;*.RTF;*)|*.TXT;*.RTF;";
			string dFiles = SubRipFiles + TxtFiles;

			openFile.InitialDirectory = Subtitle.Settings.GetSubtitleFolder();
			openFile.Title = LOCAL.GetString("dlgSelectSubtitleFile", "Select subtitle file");
			openFile.FileName = "";
			if (!OpenForSave)
			{	//just one file, multiselect not allowed
				((OpenFileDialog)openFile).Multiselect = false;
			}
			openFile.Filter = dFiles;
			
			if (!OpenForSave)
			{	//check that readable file exists
				openFile.CheckFileExists = true;
			}
			
			if (openFile.ShowDialog() == DialogResult.Cancel)
			{	//user canceled
				return null;
			}
			return new FileInfo(openFile.FileName);
		}

		private FileInfo SelectImageFile()
		{	//returns null if user cancels or file is not found
			//open dialog
			OpenFileDialog openFile = new OpenFileDialog();
			
			string dscr = LOCAL.GetString("dlgImageFiles", "Image Files") + " (*.BMP;*.JPG;*.GIF;*.PNG;*.ICO)|*.BMP;*.JPG;*.GIF;*.PNG;*.ICO";

			openFile.InitialDirectory = Settings.GetImageFolder();			
			openFile.Title = LOCAL.GetString("dlgSelectImageFile", "Select image file");
			openFile.FileName = "";
			openFile.Multiselect = false;
			openFile.Filter = dscr;
			openFile.CheckFileExists = true;
			if (openFile.ShowDialog() == DialogResult.Cancel)
			{	//user canceled
				return null;
			}
			return new FileInfo(openFile.FileName);
		}

		/// <summary>
		/// Reads the whole file as UTF-8 through File.OpenText, then splits it into rows inserted
		/// at the active index.
		/// </summary>
		private bool AddTextsFromFileToActiveAnnotation(FileInfo fi)
		{	//add texts from selected plain text file to annotation							
			if (fi == null)
			{
	            Trace.WriteLine("SubtitleEditor: Object null exception in AddTextsFromFileToActiveAnnotation");
                return false;
	        }
	        if (fi.Exists == false)
	        {
	            Trace.WriteLine("SubtitleEditor: File not found exception in AddTextsFromFileToActiveAnnotation");
                return false;
	        }
	        
            string line = "";            

            StreamReader stream = null;
		    try
		    {	//read whole file to a string
				using (stream = File.OpenText(fi.FullName))
				{
					
					line = stream.ReadToEnd();
					stream.Close();
				}				
		    }
		    catch(Exception xcp)
		    {
			    if (stream != null)
				    stream.Close();
			    Trace.WriteLine("SubtitleEditor: Opening file caused exception: " + xcp.Message);
			    return false;
		    }

			if (fi.Extension.Equals(".rtf", StringComparison.InvariantCultureIgnoreCase) == true)
			{	//convert rtf-text to ordinary text
                this.txtRtfConverter.Rtf = line;
                line = this.txtRtfConverter.Text;
		        line = line.Replace("\r", "");
            }
            if (fi.Extension.Equals(".txt", StringComparison.InvariantCultureIgnoreCase) == true)
            {	//get rid of carriage returns
                // Removing CR leaves single LF line breaks; files with other extensions keep their
                // CR characters.
                line = line.Replace("\r", "");
            }

            // An empty file adds nothing and reports failure.
            if (line.Length == 0)
            {	//nothing to parse
                return false;
            }
			//parse by the given delimiters
			string[] splittedLine = ParseTextToArray(line);
			if (splittedLine.Length == 0)	
			{
				return false;
			}


			//add new annotations after currently selected one
			int source = ActiveAnnotation.Index;
			int target = ActiveAnnotation.Index;
		    
			foreach (string newText in splittedLine)
			{	//create annotations by pieces
				Annotation anno = CreateNewAnnotation();
				anno.Text = newText;
				anno.Index = source;

				CreateAnnotationView(anno);
				Annotations.Insert(anno.Index, anno);
				source++;
			}
		    
			LocateAnnotationViews();
			HighLightAnnotation(target);
			return true;
		}

		private string[] ParseTextToArray(string text)
		{	//Parse arbitrary text to array of strings. Split characters come from 
			//separator string. If split character is hexadecimal value it must have
			//form %HH.
			//Separator character lists can have several 'unofficial' separator characters
			//after '%' type formattign characters as long as they fit to form parsed correctly.

			List<string> resultTextList = new List<string>();

			int nCharStart = 0, nIndex = 0;
			string newStr = "", strBuilder = "";

			// The separators come from m_Delimiters, the last applied list, not from unsaved text
			// in txtSeparator.
			List<char> splitterList = this.GetDelimiterCharList();

			foreach (char parse in text)
			{
				if (splitterList.Contains(parse))
				{
					// The separator stays at the end of its piece: "a;b" split on ';' gives "a;"
					// and "b".
					newStr = text.Substring(nCharStart, nIndex - nCharStart + 1);
					nCharStart = nIndex + 1;
					resultTextList.Add(newStr);
					strBuilder = "";
				}
				else
				{	//parse character by character
					strBuilder = strBuilder + parse.ToString();
				}
				nIndex++;
			}
			//handle tail end
			resultTextList.Add(strBuilder);
			return resultTextList.ToArray();
		}

		private List<char> GetDelimiterCharList()
		{	//this char list can be translated from given delimiter string
			List<char> separators = new List<char>();
			// Each piece after a '%' holds a two-character hex code followed by optional literal
			// characters. For example, "%2C;" splits into "" and "2C;", which adds ';' and then
			// the character with code 0x2C. The text before the first '%' is handled the same way,
			// so it is read as a code without any '%'.
			string[] strSeparator = m_Delimiters.Split('%');
			
			int i = 0, k = 0;
			char literal = ' ';
			for (i = 0; i < strSeparator.Length; i++)
			{	
				// Characters past the first two go into the list before the code itself, in their
				// order, skipping duplicates.
				if (strSeparator[i].Length > 2)
				{	//add 'unofficial' characters inside % values					
					for (k = 2; k < strSeparator[i].Length; k++)
					{
						literal = strSeparator[i][k];
						if (separators.Contains(literal) == false)
							separators.Add(literal);
					}
			
					//validate separator
					strSeparator[i] = strSeparator[i].Substring(0, 2);
				}

				// A piece of zero or one character, such as the empty piece before a leading '%',
				// adds nothing.
				if (strSeparator[i].Length <= 1)
				{	//this item is discarded - skip it
					Trace.WriteLine("SubtitleEditor: Delimeter discarded, length < 2 ");
					continue;					
				}
				
				//parse this item
				int nHexValue = HexstringToInt(strSeparator[i]);
				// A code whose value is 0, or that is not made of hex digits only, has its two
				// characters added as literal separators instead.
				if (nHexValue == 0)
				{	//not a hex token
					string strtmp = strSeparator[i];
					foreach (char ch in strtmp.ToCharArray())
					{
						if (separators.Contains(ch) == false)
						{
							separators.Add(ch);
						}
					}
				}
				else
				{
					char newchar = Convert.ToChar(nHexValue);
					if (separators.Contains(newchar) == false)
						separators.Add(newchar);
				}
			}
			return separators;
		}

		/// <summary>
		/// Returns false when a '%' is not followed by two hex digits; every other character is
		/// accepted. For example, "%2C;" passes, while "%2" and "x%G1" fail.
		/// </summary>
		private bool VerifyDelimiterInput()
		{	//verify that delimiter input has right form and characters are legal.
			//Separator character lists can have several 'unofficial' separator characters
			//after '%' type formattign characters as long as they fit to form parsed correctly.
			//function returns true if pattern is ok	
			string pattern = this.txtSeparator.Text;
			int nCharStart = 0;
	

			foreach (char control in pattern)
			{	//verify control-characters
				if (control.Equals('%'))
				{	//check that valid number is following
					// A '%' at index i needs indexes i + 1 and i + 2 inside the pattern, so i + 2
					// must be at most Length - 1.
					if (nCharStart + 2 > pattern.Length - 1)
					{	//can't have enought digits in the end of pattern
						return false;
					}
					char[] number = pattern.Substring(nCharStart + 1, 2).ToCharArray();
					if ((Char.IsNumber(number[0]) == false) && (Uri.IsHexDigit(number[0]) == false))
					{	//not a hex digit
						return false;
					}
					if ((Char.IsNumber(number[1]) == false) && (Uri.IsHexDigit(number[1]) == false))
					{	//not a hex digit
						return false;
					}
				}
				nCharStart++;
			}
			return true;
		}

		/// <summary>
		/// Collects all digits of a string and converts them to a number
		/// </summary>
		/// <param name="value">String to be converted</param>
		/// <returns>Number made of the digits, 0 if there are none</returns>
		public static int Val(string value)
		{	//join digit groups together
			// All digit runs are joined before parsing, so "a1b2" gives 12 and so does "1:2". More
			// digits than fit in an int make int.Parse throw OverflowException.
			string digits = string.Empty;
			foreach (Match match in Regex.Matches(value, "\\d+"))
			{
				digits += match.ToString();
			}
			if (digits == string.Empty)
			{	//no digits found
				return 0;
			}
			return int.Parse(digits);
		}

		/// <summary>
		/// Parses as hex only if every character is a hex digit. For example, "2C" gives 44 and
		/// "2G" gives 0.
		/// </summary>
		private int HexstringToInt(string value)
		{	//returns 0 if string is not a hexadecimal number
			foreach (char ch in value)
			{
				if (Uri.IsHexDigit(ch) == false)
				{
					return 0;
				}
			}
			return (int)long.Parse(value, System.Globalization.NumberStyles.HexNumber);
		}

		/// <summary>
		/// Every call stops the timer first, so a new message gets the full tmrStatus interval;
		/// empty text never starts it. Refresh paints the label at once, before any following step
		/// that holds the UI thread.
		/// </summary>
		private void WriteStatus(string text, bool Hilight, bool bClearAutomaticly)
		{	//show status text, highlighted errors in red
			tmrStatus.Enabled = false;
			lblStatus.Text = text;
			if (Hilight)
			{
				lblStatus.ForeColor = Color.Red;
			}
			else
			{
				lblStatus.ForeColor = CONSTANT.COLOR_STATUS;
			}
			if (lblStatus.Text.Length > 0)
			{
				if (bClearAutomaticly)
				{	//status text is cleared by timer
					tmrStatus.Enabled = true;
				}
			}
			lblStatus.Refresh();
		}

        /// <summary>
        /// A hidden RichTextBox used only to convert between RTF and plain text. Its Text or Rtf is
        /// read right after being set, so its contents are not kept between uses.
        /// </summary>
        private System.Windows.Forms.RichTextBox txtRtfConverter = new RichTextBox();
        
        /// <summary>
        /// Position in milliseconds at which playing of current annotation is stopped
        /// </summary>
        long m_PlayerStopPos = 0;
        /// <summary>
        /// Current position read from player
        /// </summary>
	    long m_PlayerPos = 0;
		
        bool m_bDiscardChanges = false;
        /// <summary>
        /// List containing current player annotations
        /// </summary>
	    List<IPlayerAnnotation> m_PlayerAnnotations = null;
	    #endregion

	    #region Public members

        public string Culture
        {
            set
            {
                m_Culture = value;
                this.CultureChanged(m_Culture);
            }
            get
            {
                return m_Culture;
            }
        }

        public bool HasChanged
        {
            get
            {
                return this.m_SavingNeeded;
            }
        }

		/// <summary>
		/// Saves the Editor changes if user has any changes unsaved or makes new ones
		/// </summary>
		public void Save()
		{
			ApplyChanges();
		}

		/// <summary>
		/// Using this function you can close subtitle editor from the outside event handler.
		/// If changes are made, an dialog is shown to the user asking changes to be left unsaved.
		/// </summary>
		/// <param name="a_bDiscardChanges">True if changes are wanted to be discarded</param>
		public void Close(bool a_bDiscardChanges)
		{
			// Set before Close, so FormClosing skips the unsaved-changes question when discarding.
			this.m_bDiscardChanges = a_bDiscardChanges;
			this.Close();
		}

        public delegate void delegateSubtitlesReady(List<IPlayerAnnotation> a_Annotations);
        /// <summary>
        /// Event raised when apply or OK button is pressed with all subtitles and images
        /// available in a container.
        /// </summary>
        public event delegateSubtitlesReady m_eSubtitlesReady;

        #endregion

        #region Windows generated code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditorView));
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabCtrl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.btnSaveFileText = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.pnlAnnotationsBG = new System.Windows.Forms.Panel();
            this.pnlAnnotations = new System.Windows.Forms.Panel();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblPlay = new System.Windows.Forms.Label();
            this.lblEnd = new System.Windows.Forms.Label();
            this.lblStart = new System.Windows.Forms.Label();
            this.chkSubtitleTitle = new System.Windows.Forms.CheckBox();
            this.btnSetSubtitle = new System.Windows.Forms.Button();
            this.btnClearSelected = new System.Windows.Forms.Button();
            this.btnAddFileText = new System.Windows.Forms.Button();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.gbSeparator = new System.Windows.Forms.GroupBox();
            this.txtSeparator = new System.Windows.Forms.TextBox();
            this.lblSeparator = new System.Windows.Forms.Label();
            this.gbFont = new System.Windows.Forms.GroupBox();
            this.btnFont = new System.Windows.Forms.Button();
            this.lblFont = new System.Windows.Forms.Label();
            this.pnlCaption = new System.Windows.Forms.Panel();
            this.lblInfo = new System.Windows.Forms.Label();
            this.lblCaption = new System.Windows.Forms.Label();
            this.tmrStatus = new System.Windows.Forms.Timer(this.components);
            this.dlgFont = new System.Windows.Forms.FontDialog();
            this.pnlBottom.SuspendLayout();
            this.tabCtrl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.pnlAnnotationsBG.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.gbSeparator.SuspendLayout();
            this.gbFont.SuspendLayout();
            this.pnlCaption.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.lblStatus);
            this.pnlBottom.Controls.Add(this.btnApply);
            this.pnlBottom.Controls.Add(this.btnOK);
            this.pnlBottom.Location = new System.Drawing.Point(12, 389);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(529, 60);
            this.pnlBottom.TabIndex = 0;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(27, 17);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(56, 13);
            this.lblStatus.TabIndex = 2;
            this.lblStatus.Text = "lblStatus";
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(208, 17);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(102, 26);
            this.btnApply.TabIndex = 1;
            this.btnApply.Text = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(316, 17);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(102, 26);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // tabCtrl
            // 
            this.tabCtrl.Controls.Add(this.tabPage1);
            this.tabCtrl.Controls.Add(this.tabPage2);
            this.tabCtrl.Location = new System.Drawing.Point(12, 63);
            this.tabCtrl.Name = "tabCtrl";
            this.tabCtrl.SelectedIndex = 0;
            this.tabCtrl.Size = new System.Drawing.Size(529, 320);
            this.tabCtrl.TabIndex = 1;
            this.tabCtrl.Visible = false;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.btnSaveFileText);
            this.tabPage1.Controls.Add(this.btnDelete);
            this.tabPage1.Controls.Add(this.pnlAnnotationsBG);
            this.tabPage1.Controls.Add(this.pnlTitle);
            this.tabPage1.Controls.Add(this.btnSetSubtitle);
            this.tabPage1.Controls.Add(this.btnClearSelected);
            this.tabPage1.Controls.Add(this.btnAddFileText);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(521, 294);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // btnSaveFileText
            // 
            this.btnSaveFileText.Location = new System.Drawing.Point(110, 27);
            this.btnSaveFileText.Name = "btnSaveFileText";
            this.btnSaveFileText.Size = new System.Drawing.Size(88, 22);
            this.btnSaveFileText.TabIndex = 9;
            this.btnSaveFileText.Text = "btnSaveFileText";
            this.btnSaveFileText.UseVisualStyleBackColor = true;
            this.btnSaveFileText.Click += new System.EventHandler(this.btnSaveFileText_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(260, 27);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(56, 22);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.Text = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // pnlAnnotationsBG
            // 
            this.pnlAnnotationsBG.AutoScroll = true;
            this.pnlAnnotationsBG.Controls.Add(this.pnlAnnotations);
            this.pnlAnnotationsBG.Location = new System.Drawing.Point(12, 94);
            this.pnlAnnotationsBG.Name = "pnlAnnotationsBG";
            this.pnlAnnotationsBG.Size = new System.Drawing.Size(482, 190);
            this.pnlAnnotationsBG.TabIndex = 4;
            // 
            // pnlAnnotations
            // 
            this.pnlAnnotations.Location = new System.Drawing.Point(11, 13);
            this.pnlAnnotations.Name = "pnlAnnotations";
            this.pnlAnnotations.Size = new System.Drawing.Size(418, 160);
            this.pnlAnnotations.TabIndex = 0;
            this.pnlAnnotations.TabStop = true;
            // 
            // pnlTitle
            // 
            this.pnlTitle.Controls.Add(this.lblPlay);
            this.pnlTitle.Controls.Add(this.lblEnd);
            this.pnlTitle.Controls.Add(this.lblStart);
            this.pnlTitle.Controls.Add(this.chkSubtitleTitle);
            this.pnlTitle.Location = new System.Drawing.Point(12, 59);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(482, 24);
            this.pnlTitle.TabIndex = 3;
            // 
            // lblPlay
            // 
            this.lblPlay.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPlay.Location = new System.Drawing.Point(391, 5);
            this.lblPlay.Name = "lblPlay";
            this.lblPlay.Size = new System.Drawing.Size(68, 13);
            this.lblPlay.TabIndex = 3;
            this.lblPlay.Text = "lblPlay";
            this.lblPlay.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblEnd
            // 
            this.lblEnd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEnd.Location = new System.Drawing.Point(308, 5);
            this.lblEnd.Name = "lblDuration";
            this.lblEnd.Size = new System.Drawing.Size(74, 13);
            this.lblEnd.TabIndex = 2;
            this.lblEnd.Text = "lblDuration";
            // 
            // lblStart
            // 
            this.lblStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStart.Location = new System.Drawing.Point(245, 7);
            this.lblStart.Name = "lblStart";
            this.lblStart.Size = new System.Drawing.Size(78, 16);
            this.lblStart.TabIndex = 1;
            this.lblStart.Text = "lblStart";
            // 
            // chkSubtitleTitle
            // 
            this.chkSubtitleTitle.AutoSize = true;
            this.chkSubtitleTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSubtitleTitle.Location = new System.Drawing.Point(11, 4);
            this.chkSubtitleTitle.Name = "chkSubtitleTitle";
            this.chkSubtitleTitle.Size = new System.Drawing.Size(115, 17);
            this.chkSubtitleTitle.TabIndex = 0;
            this.chkSubtitleTitle.TabStop = false;
            this.chkSubtitleTitle.Text = "chkSubtitleTitle";
            this.chkSubtitleTitle.UseVisualStyleBackColor = true;
            // 
            // btnSetSubtitle
            // 
            this.btnSetSubtitle.Location = new System.Drawing.Point(322, 27);
            this.btnSetSubtitle.Name = "btnSetSubtitle";
            this.btnSetSubtitle.Size = new System.Drawing.Size(172, 22);
            this.btnSetSubtitle.TabIndex = 2;
            this.btnSetSubtitle.Text = "btnSetSubtitle";
            this.btnSetSubtitle.UseVisualStyleBackColor = true;
            // 
            // btnClearSelected
            // 
            this.btnClearSelected.Location = new System.Drawing.Point(204, 27);
            this.btnClearSelected.Name = "btnClearSelected";
            this.btnClearSelected.Size = new System.Drawing.Size(56, 22);
            this.btnClearSelected.TabIndex = 1;
            this.btnClearSelected.Text = "btnClearSelected";
            this.btnClearSelected.UseVisualStyleBackColor = true;
            this.btnClearSelected.Click += new System.EventHandler(this.btnClearSelected_Click);
            // 
            // btnAddFileText
            // 
            this.btnAddFileText.Location = new System.Drawing.Point(12, 27);
            this.btnAddFileText.Name = "btnAddFileText";
            this.btnAddFileText.Size = new System.Drawing.Size(88, 22);
            this.btnAddFileText.TabIndex = 0;
            this.btnAddFileText.Text = "btnAddFileText";
            this.btnAddFileText.UseVisualStyleBackColor = true;
            this.btnAddFileText.Click += new System.EventHandler(this.btnAddFileText_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.gbSeparator);
            this.tabPage2.Controls.Add(this.gbFont);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(521, 294);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // gbSeparator
            // 
            this.gbSeparator.Controls.Add(this.txtSeparator);
            this.gbSeparator.Controls.Add(this.lblSeparator);
            this.gbSeparator.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbSeparator.Location = new System.Drawing.Point(29, 120);
            this.gbSeparator.Name = "gbSeparator";
            this.gbSeparator.Size = new System.Drawing.Size(466, 84);
            this.gbSeparator.TabIndex = 1;
            this.gbSeparator.TabStop = false;
            this.gbSeparator.Text = "gbSeparator";
            // 
            // txtSeparator
            // 
            this.txtSeparator.Location = new System.Drawing.Point(265, 34);
            this.txtSeparator.Name = "txtSeparator";
            this.txtSeparator.Size = new System.Drawing.Size(170, 20);
            this.txtSeparator.TabIndex = 1;
            this.txtSeparator.Text = "txtSeparator";
            // 
            // lblSeparator
            // 
            this.lblSeparator.AutoSize = true;
            this.lblSeparator.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSeparator.Location = new System.Drawing.Point(18, 37);
            this.lblSeparator.Name = "lblSeparator";
            this.lblSeparator.Size = new System.Drawing.Size(63, 13);
            this.lblSeparator.TabIndex = 0;
            this.lblSeparator.Text = "lblSeparator";
            // 
            // gbFont
            // 
            this.gbFont.Controls.Add(this.btnFont);
            this.gbFont.Controls.Add(this.lblFont);
            this.gbFont.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbFont.Location = new System.Drawing.Point(29, 33);
            this.gbFont.Name = "gbFont";
            this.gbFont.Size = new System.Drawing.Size(466, 69);
            this.gbFont.TabIndex = 0;
            this.gbFont.TabStop = false;
            this.gbFont.Text = "gbFont";
            // 
            // btnFont
            // 
            this.btnFont.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFont.Location = new System.Drawing.Point(318, 27);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new System.Drawing.Size(117, 23);
            this.btnFont.TabIndex = 1;
            this.btnFont.Text = "btnFont";
            this.btnFont.UseVisualStyleBackColor = true;
            this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
            // 
            // lblFont
            // 
            this.lblFont.AutoSize = true;
            this.lblFont.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFont.Location = new System.Drawing.Point(18, 32);
            this.lblFont.Name = "lblFont";
            this.lblFont.Size = new System.Drawing.Size(38, 13);
            this.lblFont.TabIndex = 0;
            this.lblFont.Text = "lblFont";
            // 
            // pnlCaption
            // 
            this.pnlCaption.Controls.Add(this.lblInfo);
            this.pnlCaption.Controls.Add(this.lblCaption);
            this.pnlCaption.Location = new System.Drawing.Point(16, 9);
            this.pnlCaption.Name = "pnlCaption";
            this.pnlCaption.Size = new System.Drawing.Size(521, 51);
            this.pnlCaption.TabIndex = 2;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(26, 23);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(35, 13);
            this.lblInfo.TabIndex = 1;
            this.lblInfo.Text = "lblInfo";
            // 
            // lblCaption
            // 
            this.lblCaption.AutoSize = true;
            this.lblCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaption.Location = new System.Drawing.Point(23, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(72, 15);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "lblCaption";
            // 
            // tmrStatus
            // 
            this.tmrStatus.Interval = 3000;
            this.tmrStatus.Tick += new System.EventHandler(this.tmrStatus_Tick);
            // 
            // EditorView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(569, 475);
            this.Controls.Add(this.pnlCaption);
            this.Controls.Add(this.tabCtrl);
            this.Controls.Add(this.pnlBottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EditorView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "EditorView";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditorView_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EditorView_FormClosed);
            this.Load += new System.EventHandler(this.EditorView_Load);
            this.LocationChanged += new System.EventHandler(this.EditorView_LocationChanged);
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.tabCtrl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.pnlAnnotationsBG.ResumeLayout(false);
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.gbSeparator.ResumeLayout(false);
            this.gbSeparator.PerformLayout();
            this.gbFont.ResumeLayout(false);
            this.gbFont.PerformLayout();
            this.pnlCaption.ResumeLayout(false);
            this.pnlCaption.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
    }
}
