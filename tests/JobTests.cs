// One test for each job of the editor, through the editor as Client opens it on the stand-in player.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using NCommon;
using NSubtitles;
using Stubs;
using Subtitle;
using Xunit;

/// <summary>
/// Each test opens its Editor in a using block, so the editor is closed and pumped before the base
/// class clears the stored settings and deletes the test's folder.
/// </summary>
public class JobTests : EditorTests
{
    [Fact]
    public void OpenListsThePlayersAnnotationsSortedAndMerged()
    {
        IPlayerAnnotation image = Image(ImageFile("a.png"), 5000, 2000);
        IPlayerAnnotation gone = Image(Path.Combine(Folder, "gone.png"), 9000, 1000);
        // The subtitles are given out of order, and the image starts at 5000, together with
        // "Later"; gone.png names a file that is never made.
        using (Editor e = new Editor(image, gone, Subtitles(5000L, 7000L, "Later", 1000L, 2000L, "Earlier")))
        {
            // Rows come back sorted by start, the image shares the row of the subtitle starting at
            // 5000, and the list ends in an empty row.
            Assert.Equal(new[] { "Earlier", "Later", "" }, e.Texts);
            Assert.Null(e.Rows[0].Image);
            Assert.NotNull(e.Rows[1].Image);
            // Time boxes hold milliseconds: 5000 to 7000 is the span of "Later", and also the
            // image's start plus its 2000 ms period.
            Assert.Equal(5000, Time(e.Rows[1].View.txtStart));
            Assert.Equal(7000, Time(e.Rows[1].View.txtEnd));
            Assert.Equal(new Point(30, 40), e.View.Location);
            Assert.True(e.View.Visible);
        }
        Assert.Throws<ArgumentNullException>(() => new Client(null, Point.Empty, "en"));
        Assert.Throws<ArgumentNullException>(() => new Client(new StandInPlayer(), Point.Empty, null));
    }

    [Fact]
    public void KeysSplitJoinAndMoveBetweenRows()
    {
        using (Editor e = new Editor())
        {
            RichTextBox first = e.Rows[0].View.txtText;
            first.Text = "Hello world";
            first.SelectionStart = 5;
            // Enter with the caret at 5 splits "Hello world" into "Hello" and " world", and the
            // new second row becomes the active one.
            Editor.Key(first, Keys.Return);
            Assert.Equal(new[] { "Hello", " world" }, e.Texts);
            Assert.Same(e.Rows[1], e.Active);

            // Shift+Enter, unlike Enter, adds no row.
            Editor.Key(e.Rows[1].View.txtText, Keys.Return | Keys.Shift);
            Assert.Equal(2, e.Rows.Count);

            Editor.Key(e.Rows[1].View.txtText, Keys.Up);
            Assert.Same(e.Rows[0], e.Active);
            Editor.Key(first, Keys.Down);
            Assert.Same(e.Rows[1], e.Active);

            e.Rows[1].View.txtText.SelectionStart = 0;
            // Backspace with the caret at the start of a row joins that row onto the row above.
            Editor.Key(e.Rows[1].View.txtText, Keys.Back);
            Assert.Equal(new[] { "Hello world" }, e.Texts);

            first.SelectionStart = first.TextLength;
            Editor.Key(first, Keys.Return);
            Assert.Equal(new[] { "Hello world", "" }, e.Texts);
            e.Rows[1].View.txtText.Text = "again";
            first.SelectionStart = first.TextLength;
            // Delete goes through WndProc, where the box would also carry the key out itself;
            // "Hello worldagain" shows that the rows were joined and no character was lost.
            Editor.KeyMessage(first, Keys.Delete);
            Assert.Equal(new[] { "Hello worldagain" }, e.Texts);
        }
    }

    [Fact]
    public void TimeBoxesStepBySecondsAndEnablePlay()
    {
        using (Editor e = new Editor())
        {
            AnnotationView row = e.Rows[0].View;
            Bitmap active = Editor.Get<Bitmap>(row, "picPlayActive");
            Assert.Equal(0, Time(row.txtStart));
            // With start and end both 0, the play icon does not show the active bitmap.
            Assert.NotSame(active, row.picPlay.Image);

            row.txtStart.Text = "00:00:01,250";
            // The plus key steps the box by a second: 1250 ms becomes 2250.
            Editor.Key(row.txtStart, Keys.Add);
            Assert.Equal(2250, Time(row.txtStart));
            Assert.Equal("00:00:15,500", row.longTimetoString(15500));
            Editor.Key(row.txtEnd, Keys.Add);
            Assert.Equal(1000, Time(row.txtEnd));
            // An end of 1000 is enough to make the icon active, though it lies before the start of
            // 2250; stepping it back to 0 makes it inactive again.
            Assert.Same(active, row.picPlay.Image);
            Editor.Key(row.txtEnd, Keys.Subtract);
            Assert.Equal(0, Time(row.txtEnd));
            Assert.NotSame(active, row.picPlay.Image);
            Assert.True(e.Client.HasChanged);
        }
    }

    [Fact]
    public void SetSubtitleStampsThePlayersPosition()
    {
        using (Editor e = new Editor(Subtitles(1000L, 2000L, "One")))
        {
            // Play then stop leaves the player at 12500 plus the few milliseconds between the two
            // calls, so the stamped times below get 100 ms of slack.
            e.Player.PlayerPlay(12500);
            e.Player.PlayerStop();
            e.Click("btnSetSubtitle");
            Assert.Equal(2, e.Rows.Count);
            Assert.Same(e.Rows[1], e.Active);
            Editor.Pump(600);

            e.Player.PlayerPlay(15000);
            e.Player.PlayerStop();
            e.Click("btnSetSubtitle");
            // The first click stamped this row's start and the second its end; that end also
            // becomes the next row's start, and a third row is added and made active.
            long start = Time(e.Rows[0].View.txtStart), end = Time(e.Rows[0].View.txtEnd);
            Assert.InRange(start, 12500, 12600);
            Assert.InRange(end, 15000, 15100);
            Assert.Equal(end, Time(e.Rows[1].View.txtStart));
            Assert.Equal(3, e.Rows.Count);
            Assert.Same(e.Rows[2], e.Active);

            e.Click("btnApply");
            // Apply hands over one list whose first annotation carries the stamped times.
            CSubtitles subtitles = Assert.Single(e.Ready)[0].iSubtitles;
            Assert.Equal(start, subtitles[0].Begin.Time);
            Assert.Equal(end, subtitles[0].End.Time);
        }
    }

    [Fact]
    public void PlayIconPlaysOneRow()
    {
        using (Editor e = new Editor(Subtitles(1000L, 1300L, "One")))
        {
            // A click on the play icon starts the player at the row's start of 1000.
            Editor.Raise(e.Rows[0].View.picPlay, "OnClick", EventArgs.Empty);
            Assert.True(e.Player.Playing);
            Assert.InRange(e.Player.Position, 1000, 1250);
            // Waits up to 40 × 50 ms for the editor to stop the player at the row's end.
            for (int i = 0; i < 40 && e.Player.Playing; i++)
                Editor.Pump(50);
            Assert.False(e.Player.Playing);
            // The stop lands at or after the end of 1300; the 400 ms of slack allows for the
            // player's 200 ms ticks and the pumping.
            Assert.InRange(e.Player.Position, 1300, 1700);
        }
    }

    [Fact]
    public void ImageCellAddsAndRemovesAnImage()
    {
        string image = ImageFile("b.png");
        using (Editor e = new Editor())
        {
            AnnotationView row = e.Rows[0].View;
            PictureBox icon = Editor.Get<PictureBox>(row, "picIco");
            // The answer is set up before the click, because the file dialog is modal and the
            // click returns only after the timer has answered it.
            Editor.AnswerFile(image);
            Editor.Raise(icon, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Assert.Equal(image, e.Rows[0].ImageFile.FullName);
            Assert.Equal(Color.LightGreen, Editor.Get<Panel>(row, "pnlIcoBG").BackColor);
            Assert.Equal(Folder, Settings.GetImageFolder());

            e.Click("btnApply");
            Assert.Equal(TAnnotationType.EImage, Assert.Single(e.Ready)[0].iType);

            Editor.Get<MenuItem>(row, "mnuImageRemove").PerformClick();
            Assert.Null(e.Rows[0].Image);
            Assert.Null(e.Rows[0].ImageFile);
            Assert.Equal(Color.Transparent, Editor.Get<Panel>(row, "pnlIcoBG").BackColor);
            e.Click("btnApply");
            // With the image removed and no text, the second Apply hands over an empty list.
            Assert.Empty(e.Ready[1]);
        }
    }

    [Fact]
    public void CheckedRowsAreClearedAndDeleted()
    {
        using (Editor e = new Editor(Image(ImageFile("c.png"), 1000, 1000), Subtitles(1000L, 2000L, "One", 3000L, 4000L, "Two")))
        {
            CheckBox header = e.Get<CheckBox>("chkSubtitleTitle");
            e.Rows[0].View.CheckBoxSelect.Checked = true;
            // One checked row of several puts the header box in its indeterminate state.
            Assert.Equal(CheckState.Indeterminate, header.CheckState);
            e.Click("btnClearSelected");
            // Clearing empties the checked row's text, image and times, but keeps the row.
            Assert.Equal(new[] { "", "Two", "" }, e.Texts);
            Assert.Null(e.Rows[0].Image);
            Assert.Equal(0, Time(e.Rows[0].View.txtStart));
            Assert.Equal(0, Time(e.Rows[0].View.txtEnd));

            e.Click("btnDelete");
            Assert.Equal(new[] { "Two", "" }, e.Texts);
            // With no row left checked, the header clears and Delete is disabled.
            Assert.Equal(CheckState.Unchecked, header.CheckState);
            Assert.False(e.Get<Button>("btnDelete").Enabled);

            header.Checked = true;
            Assert.True(e.Rows.All(a => a.View.CheckBoxSelect.Checked));
            e.Click("btnDelete");
            // Checking the header checks every row; deleting them all still leaves one empty row.
            Assert.Equal(new[] { "" }, e.Texts);
        }
    }

    [Fact]
    public void ImportedFilesGoInAtTheActiveRow()
    {
        // The second block has two text lines and ends at 01:02:05,250, which is (62 × 60 + 5) ×
        // 1000 + 250 = 3725250 ms.
        string srt = File("in.srt", "1\r\n00:00:01,000 --> 00:00:03,500\r\nFirst\r\n\r\n2\r\n01:02:03,000 --> 01:02:05,250\r\nSecond\r\nline\r\n");
        using (Editor e = new Editor())
        {
            Editor.AnswerFile(srt);
            e.Click("btnAddFileText");
            // The two text lines stay in one row, joined with a line feed.
            Assert.Equal(new[] { "First", "Second\nline", "" }, e.Texts);
            Assert.Equal(1000, Time(e.Rows[0].View.txtStart));
            Assert.Equal(3500, Time(e.Rows[0].View.txtEnd));
            Assert.Equal(3725250, Time(e.Rows[1].View.txtEnd));
            Assert.Equal(Folder, Settings.GetSubtitleFolder());

            Editor.AnswerFile(File("in.txt", "Three. Four"));
            e.Click("btnAddFileText");
            // A plain text file is cut after each separator, which stays with the text before it,
            // and its rows go in at the top, before "First".
            Assert.Equal(new[] { "Three.", " Four", "First", "Second\nline", "" }, e.Texts);
        }
    }

    [Fact]
    public void ExportWritesSubRipOrPlainText()
    {
        using (Editor e = new Editor(Subtitles(1000L, 2500L, "One", 3000L, 4000L, "Two")))
        {
            string srt = Path.Combine(Folder, "out.srt");
            Editor.AnswerFile(srt);
            e.Click("btnSaveFileText");
            CSubtitles saved = new CSubtitles(srt);
            Assert.Equal(2, saved.Count);
            Assert.Equal(1000, saved[0].Begin.Time);
            Assert.Equal(2500, saved[0].End.Time);
            Assert.Equal("Two", saved[1].Text);

            string txt = Path.Combine(Folder, "out.txt");
            Editor.AnswerFile(txt);
            e.Click("btnSaveFileText");
            // A .txt gets one line per row, the text only, with no times.
            Assert.Equal(new[] { "One", "Two" }, System.IO.File.ReadAllLines(txt));
        }
    }

    [Fact]
    public void FontDialogAndSeparatorListAreShown()
    {
        using (Editor e = new Editor())
        {
            e.Get<TabControl>("tabCtrl").SelectedIndex = 1;
            Editor.AnswerFontSize("14");
            e.Click("btnFont");
            // The size picked in the dialog ends up in the selected font, and the font label ends
            // with it.
            Assert.Equal(14, e.Get<Font>("m_SelectedFont").Size);
            Assert.EndsWith(" 14", e.Get<Label>("lblFont").Text);

            TextBox separators = e.Get<TextBox>("txtSeparator");
            Assert.Equal(".,:;%0A", separators.Text);
            separators.Text = "%0";
            // A "%0" without a second digit marks the box pink; "%0D;" is accepted and restores
            // the window colour.
            Assert.Equal(Color.Pink, separators.BackColor);
            separators.Text = "%0D;";
            Assert.Equal(SystemColors.Window, separators.BackColor);
        }
    }

    [Fact]
    public void ApplyHandsTheRowsToTheHostAndStoresTheOptions()
    {
        string image = ImageFile("d.png");
        using (Editor e = new Editor(Image(image, 2000, 1500), Subtitles(2000L, 3500L, "Pic", 5000L, 0L, "Open end")))
        {
            e.Get<TextBox>("txtSeparator").Text = ";";
            // With Forward off the list is not passed to the player, so btnOK stays disabled until
            // the test hands it over by hand.
            e.Forward = false;
            e.Click("btnApply");
            Assert.False(e.Get<Button>("btnOK").Enabled);
            List<IPlayerAnnotation> ready = Assert.Single(e.Ready);
            e.Player.SetSubtitleAnnotations(ready);
            Assert.True(e.Get<Button>("btnOK").Enabled);
            // The image and the "Pic" subtitle share a row, yet come back as two annotations: the
            // image first, then one annotation holding both subtitles.
            Assert.Equal(2, ready.Count);
            Assert.Equal(TAnnotationType.EImage, ready[0].iType);
            Assert.Equal(image, ready[0].iFilename);
            Assert.Equal(2000, ready[0].iStartPos);
            Assert.Equal(1500, ready[0].iPeriod);
            CSubtitles subtitles = ready[1].iSubtitles;
            Assert.Equal(TAnnotationType.ESubtitles, ready[1].iType);
            Assert.Equal("Pic", Plain(subtitles[0].Text));
            Assert.Equal(3500, subtitles[0].End.Time);
            Assert.Equal(5000, subtitles[1].Begin.Time);
            // The open-ended subtitle, 5000 to 0, comes back ending at 8000, 3000 ms after its
            // begin.
            Assert.Equal(8000, subtitles[1].End.Time);
            Assert.Equal(";", Settings.GetSeparatorString());
            Assert.False(e.Client.HasChanged);

            e.Rows[0].View.txtText.Text = "Changed";
            // End is sent so that the editor sees a key on the changed text; OK then applies once
            // more and closes.
            Editor.Key(e.Rows[0].View.txtText, Keys.End);
            e.Click("btnOK");
            Assert.Equal(2, e.Ready.Count);
            Assert.True(e.Disposed);
        }
    }

    [Fact]
    public void ClosingAsksAboutUnsavedChanges()
    {
        using (Editor e = new Editor())
        {
            Editor.Key(e.Rows[0].View.txtText, Keys.A);
            // A key in a row marks a change, so closing asks first; answering No keeps the editor
            // open.
            Editor.AnswerButton("No");
            e.View.Close();
            Editor.Pump();
            Assert.False(e.Disposed);
            Assert.True(e.View.Visible);

            // Close(true) closes without a question, disposes the client and lets go of the
            // player.
            e.Client.Close(true);
            Editor.Pump();
            Assert.True(e.Disposed);
            Assert.Null(e.Client.m_PlayerInterface);
        }
    }

    [Fact]
    public void SettingsComeBackInTheNextEditor()
    {
        using (Editor e = new Editor())
        {
            Assert.Equal(".,:;%0A", e.Get<TextBox>("txtSeparator").Text);
            Assert.Equal(SystemFonts.DefaultFont, e.Get<Font>("m_SelectedFont"));
            e.Get<TextBox>("txtSeparator").Text = "%2C;";
            e.Get<TabControl>("tabCtrl").SelectedIndex = 1;
            Editor.AnswerFontSize("20");
            e.Click("btnFont");
            e.Click("btnApply");
        }
        using (Editor e = new Editor())
        {
            Assert.Equal("%2C;", e.Get<TextBox>("txtSeparator").Text);
            Assert.Equal(20, e.Get<Font>("m_SelectedFont").Size);
            Assert.EndsWith(" 20", e.Get<Label>("lblFont").Text);
        }
    }

    [Fact]
    public void CultureLabelsTheEditorAndItsRows()
    {
        // The fi texts are written next to the program, where the editor looks them up; keys left
        // out, such as btnOK's, keep their English text.
        string file = Path.Combine(Application.StartupPath, "StudyLocalization.fi.resources");
        using (ResourceWriter writer = new ResourceWriter(file))
        {
            writer.AddResource("btnApplyText", "Käytä");
            writer.AddResource("picPlayTooltip", "Toista");
        }
        try
        {
            using (Editor e = new Editor("fi"))
            {
                Assert.Equal("Käytä", e.Get<Button>("btnApply").Text);
                // Switching culture relabels the open editor, keeps the separator and font label
                // filled, and marks no change.
                e.Client.Culture = "en";
                Assert.Equal("Apply", e.Get<Button>("btnApply").Text);
                Assert.Equal(".,:;%0A", e.Get<TextBox>("txtSeparator").Text);
                Assert.NotEqual("", e.Get<Label>("lblFont").Text);
                Assert.False(e.Client.HasChanged);

                e.Client.Culture = "fi";
                AnnotationView row = e.Rows[0].View;
                Assert.Equal("Käytä", e.Get<Button>("btnApply").Text);
                Assert.Equal("Toista", Editor.Get<ToolTip>(row, "ttip").GetToolTip(row.picPlay));
                Assert.Equal("OK", e.Get<Button>("btnOK").Text);
            }
        }
        finally
        {
            System.IO.File.Delete(file);
        }
    }

    [Fact]
    public void HostSeesTheEditorsState()
    {
        using (Editor e = new Editor())
        {
            Assert.NotNull(e.Client.View);
            Assert.True(e.Client.Enabled);
            e.Client.Enabled = false;
            Assert.False(e.View.Enabled);
            e.Client.Enabled = true;

            Assert.False(e.Client.HasChanged);
            e.Rows[0].View.txtText.Text = "Saved";
            Editor.Key(e.Rows[0].View.txtText, Keys.End);
            Assert.True(e.Client.HasChanged);
            // Save acts as Apply does: the list goes to the host and the change mark is cleared.
            e.View.Save();
            Assert.Equal("Saved", Plain(Assert.Single(e.Ready)[0].iSubtitles[0].Text));
            Assert.False(e.Client.HasChanged);
        }
    }
}
