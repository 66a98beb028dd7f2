// The rules, branches and error paths that the jobs rest on.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NCommon;
using Subtitle;
using SubtitleForm;
using Xunit;

public class RuleTests : EditorTests
{
    [Fact]
    public void TimeStringsAndDigitsAreRead()
    {
        // One hour, two minutes, three seconds and 450 ms add up as 3600000 + 120000 + 3000 + 450
        // = 3723450.
        Assert.Equal(3723450, EditorView.TimeStringToLong("01:02:03,450"));
        // Blank fields count as zero and the fraction " 5" is read as 50 ms, so the result is 12 s
        // plus 50 ms.
        Assert.Equal(12050, EditorView.TimeStringToLong("  :  :12, 5"));
        // With only two fields, the second one counts as minutes, so "00:01" gives 60000.
        Assert.Equal(60000, EditorView.TimeStringToLong("00:01"));
        Assert.Equal(0, EditorView.TimeStringToLong("00:00:01,0000"));
        // Val keeps only the digits, so "a1b2" reads as 12, and a string with no digits reads as
        // 0.
        Assert.Equal(12, EditorView.Val("a1b2"));
        Assert.Equal(0, EditorView.Val("x"));
    }

    [Fact]
    public void SeparatorListIsCheckedAndSplitsImportedText()
    {
        using (Editor e = new Editor())
        {
            TextBox separators = e.Get<TextBox>("txtSeparator");
            // The box turns pink while its text holds an invalid percent code. It returns to the
            // window colour once every code, such as %2C for a comma, is valid.
            separators.Text = "x%G1";
            Assert.Equal(Color.Pink, separators.BackColor);
            separators.Text = "%2C;";
            Assert.Equal(SystemColors.Window, separators.BackColor);
            e.Click("btnApply");

            Editor.AnswerFile(File("in.txt", "a,b;c.d\r\ne"));
            e.Click("btnAddFileText");
            // Each piece ends with the separator that split it. The full stop no longer splits,
            // the CRLF inside a piece becomes "\n", and an empty last row remains.
            Assert.Equal(new[] { "a,", "b;", "c.d\ne", "" }, e.Texts);
        }
    }

    [Fact]
    public void DefaultSeparatorsSplitRtfAtStopsAndLineBreaks()
    {
        using (Editor e = new Editor())
        {
            Editor.AnswerFile(File("in.rtf", @"{\rtf1\ansi One. Two\par Three}"));
            e.Click("btnAddFileText");
            // With the default separators, the text splits after a full stop and after a \par,
            // which ends its piece as "\n".
            Assert.Equal(new[] { "One.", " Two\n", "Three", "" }, e.Texts);
        }
    }

    [Fact]
    public void AnEmptyFileAddsNothing()
    {
        using (Editor e = new Editor())
        {
            Editor.AnswerFile(File("empty.txt", ""));
            e.Click("btnAddFileText");
            Assert.Equal(new[] { "" }, e.Texts);
            // Importing nothing leaves the editor unchanged and OK still enabled.
            Assert.False(e.Client.HasChanged);
            Assert.True(e.Get<Button>("btnOK").Enabled);
        }
    }

    [Fact]
    public void InvalidSeparatorsAreNeverStored()
    {
        using (Editor e = new Editor())
        {
            e.Get<TextBox>("txtSeparator").Text = "%Z";
            Editor.AnswerButton("Yes");
            e.Click("btnApply");
            // An invalid list is not saved whether the prompt is answered Yes or No. Only the
            // first Apply adds an entry to Ready.
            Assert.Null(Settings.GetSeparatorString());
            Assert.Single(e.Ready);

            e.Get<TextBox>("txtSeparator").Text = "%Y";
            Editor.AnswerButton("No");
            e.Click("btnApply");
            Assert.Null(Settings.GetSeparatorString());
            Assert.Single(e.Ready);
            Assert.True(e.Client.HasChanged);
        }
    }

    [Fact]
    public void ApplyWithoutChangesHandsNothingOn()
    {
        using (Editor e = new Editor(Subtitles(0L, 1000L, "One")))
        {
            e.Click("btnApply");
            // Apply with no edits adds nothing to Ready.
            Assert.Empty(e.Ready);
        }
    }

    [Fact]
    public void RowsWithImagesStayWhenTheirTextIsJoinedAway()
    {
        using (Editor e = new Editor(Subtitles(1000L, 2000L, "One"), Image(ImageFile("a.png"), 3000, 1000), Subtitles(3000L, 4000L, "Two")))
        {
            RichTextBox two = e.Rows[1].View.txtText;
            two.SelectionStart = 0;
            // Backspace at the start of row 1 moves its text onto the end of row 0.
            Editor.Key(two, Keys.Back);
            Assert.Equal(new[] { "OneTwo", "", "" }, e.Texts);
            // Row 1 lost its text, but it stays in place, empty, because it holds an image.
            Assert.NotNull(e.Rows[1].Image);

            e.Rows[1].View.txtText.Text = "Three";
            RichTextBox one = e.Rows[0].View.txtText;
            one.SelectionStart = one.TextLength;
            // Delete at the end of row 0 pulls in the next row's text in the same way.
            Editor.Key(one, Keys.Delete);
            Assert.Equal(new[] { "OneTwoThree", "", "" }, e.Texts);
            Assert.NotNull(e.Rows[1].Image);
        }
    }

    [Fact]
    public void ReopeningListsWhatApplyGaveThePlayer()
    {
        List<IPlayerAnnotation> saved;
        using (Editor e = new Editor(Image(ImageFile("b.png"), 2000, 1000), Subtitles(2000L, 3000L, "Pic", 500L, 0L, "Open")))
        {
            e.Rows[0].View.txtText.Text = "First";
            Editor.Key(e.Rows[0].View.txtText, Keys.End);
            e.Click("btnOK");
            saved = e.Player.Annotations;
        }
        // The annotations that OK handed to the player are loaded back into a new editor.
        using (Editor e = new Editor(saved.ToArray()))
        {
            // Trailing line breaks are trimmed before the texts are compared.
            Assert.Equal(new[] { "First", "Pic", "" }, e.Texts.ConvertAll(t => t.TrimEnd('\n')));
            Assert.Equal(3500, Time(e.Rows[0].View.txtEnd));
            Assert.NotNull(e.Rows[1].Image);
        }
    }
}
