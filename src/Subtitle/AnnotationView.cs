/*
 * Builds and runs one editable subtitle row inside a WinForms parent: a selection checkbox, a rich
 * text box, an image icon on its own panel, masked start and end time boxes and a play button,
 * laid out left to right. Create must run first; it stores the Annotation in the row panel's Tag,
 * and every handler and property afterwards reads the Annotation from there. Text edits and image
 * removal are written straight into the Annotation. Navigation, focus, image, play and
 * content-change requests are raised as events for the owning editor to act on. Times are shown as
 * hh:mm:ss,fff built from millisecond values, and Dispose releases the controls and bitmaps the
 * row made.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using StudentLocalization;
using System.Diagnostics;

namespace Subtitle {

  class AnnotationView : IDisposable {
    /// <summary>
    /// The owner subscribes to these events. KeyDown, GotFocus, AddImage, RemoveImage and
    /// ContentChanged are invoked without a null check, so they need a handler before the user can
    /// touch the row.
    /// </summary>
    public delegate void Delegate_AddImage(Annotation anno);
    public delegate void Delegate_ContentChanged();
    public delegate void Delegate_GotFocus(Annotation anno);
    public delegate void Delegate_KeyDown(Keys key, string text, Annotation anno);
    public delegate void Delegate_PlayAnnotation(Annotation anno);
    public delegate void Delegate_RemoveImage(Annotation anno);

    private bool disposed;
    /// <summary>
    /// Column widths, row height and highlight colour used to lay out and tint this row.
    /// </summary>
    private Constants CONSTANT = new Constants();
    private bool hilighted = false;
    public Panel pnlBG;
    private CheckBox chkSelect;
    public RichTextBox txtText;
    public Font screenFont;
    private Panel pnlIcoBG; // used for ico background.. color change when image is added/removed
    private PictureBox picIco;
    public MaskedTextBox txtStart;
    public MaskedTextBox txtEnd;
    public PictureBox picPlay;
    /// <summary>
    /// Both play bitmaps are made in Create; the grey copy is shown while the end time parses to
    /// zero, and Dispose frees both.
    /// </summary>
    private Bitmap picPlayActive;
    private Bitmap picPlayDisabled;
    private ToolTip ttip = new ToolTip();
    private StudentLocalization.Localization LOCAL = new StudentLocalization.Localization();
    public event Delegate_KeyDown Delegate_KeyDown_Handler;
    public event Delegate_GotFocus Delegate_GotFocus_Handler;
    public event Delegate_AddImage Delegate_AddImage_Handler;
    public event Delegate_RemoveImage Delegate_RemoveImage_Handler;
    public event Delegate_PlayAnnotation Delegate_PlayAnnotation_Handler;
    public event Delegate_ContentChanged Delegate_ContentChanged_Handler;
    /// <summary>
    /// These flags carry an unshifted Enter from txtText_KeyDown to txtText_KeyPress, so the press
    /// that would insert a line break can be swallowed.
    /// </summary>
    private bool last_key_was_enter = false;
    private bool shift_is_down = false;

    /// <summary>
    /// Menu opened on the icon once an image is set: change, remove or preview. Its item texts are
    /// filled in by CultureChanged.
    /// </summary>
    MenuItem mnuImageChange = new MenuItem();
    MenuItem mnuImageRemove = new MenuItem();
    MenuItem mnuImagePreview = new MenuItem();
    ContextMenu mnuImage = new ContextMenu();

    // convert the bitmap to grayscale
    public static Bitmap MakeGrayscale(Bitmap original) {
      //create a blank bitmap the same size as original
      Bitmap newBitmap = new Bitmap(original.Width, original.Height);

      //get a graphics object from the new image
      Graphics g = Graphics.FromImage(newBitmap);

      //create the grayscale ColorMatrix
      ColorMatrix colorMatrix = new ColorMatrix(
         new float[][]
         {
              new float[] {0.8f, 0.8f, 0.8f, 0, 0},
              new float[] {0.8f, 0.8f, 0.8f, 0, 0},
              new float[] {0.8f, 0.8f, 0.8f, 0, 0},
              new float[] {0,     0,     0,     1, 0},
              new float[] {0,     0,     0,     0, 1}
         });

      //create some image attributes
      ImageAttributes attributes = new ImageAttributes();

      //set the color matrix attribute
      attributes.SetColorMatrix(colorMatrix);

      //draw the original image on the new image
      //using the grayscale color matrix
      g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
                  0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);

      //dispose the Graphics object
      g.Dispose();
      // The matrix sets each of R, G and B to 0.8 times the sum of the three inputs, clamped to
      // full, and leaves alpha alone. For example, 0.2, 0.1, 0.1 becomes 0.32 in every channel,
      // and any pixel whose channels sum to 1.25 or more turns white, so the result is a pale
      // grey. The caller owns the returned bitmap.
      return newBitmap;
    }

    /// <summary>
    /// Builds the row only once: if pnlBG already exists the call does nothing. anno.Parent and
    /// anno.Size must be set beforehand. Each control is placed from the edge of the one before it,
    /// so reordering the blocks below changes the layout.
    /// </summary>
    public void Create(Annotation anno) {
      if (pnlBG == null) {
        mnuImage.MenuItems.Add(mnuImageChange);
        mnuImageChange.Click += new EventHandler(mnuImageChange_Click);
        mnuImage.MenuItems.Add(mnuImageRemove);
        mnuImageRemove.Click += new EventHandler(mnuImageRemove_Click);
        mnuImage.MenuItems.Add(mnuImagePreview);
        mnuImagePreview.Click += new EventHandler(mnuImagePreview_Click);

        pnlBG = new Panel();
        anno.Parent.Controls.Add(pnlBG);
        pnlBG.Parent = anno.Parent;
        pnlBG.Size = anno.Size;
        pnlBG.BorderStyle = BorderStyle.None;
        pnlBG.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        // Every handler reads the Annotation back from this Tag, so it must be set before any
        // event can fire.
        pnlBG.Tag = anno;
        pnlBG.TabStop = true;

        chkSelect = new CheckBox();
        pnlBG.Controls.Add(chkSelect);
        chkSelect.Parent = pnlBG;
        chkSelect.Text = "";
        chkSelect.Width = 20;
        // Centres the checkbox vertically in the row panel.
        chkSelect.Location = new Point(5, (pnlBG.Height - chkSelect.Height) / 2);
        chkSelect.TabStop = false;

        txtText = new RichTextBox();
        pnlBG.Controls.Add(txtText);
        txtText.Parent = pnlBG;
        txtText.Text = anno.Text;
        // The editing box always uses a fixed 8 pt font; the annotation's own font is only kept in
        // screenFont.
        txtText.Font = new Font("Microsoft Sans Serif", 8, FontStyle.Regular);
        screenFont = anno.Font;
        txtText.Location = new Point(chkSelect.Left + chkSelect.Width, chkSelect.Top + 2);
        // The text box takes whatever width is left after the duration, icon, play and start
        // columns. For example, a 600 px parent with the box at left 25 gives 600 - 80 - 22 - 60 -
        // 80 - 25 = 333 px.
        txtText.Size = new Size(txtText.Parent.Width - CONSTANT.COLWIDTH_DURATION - CONSTANT.COLWIDTH_ICON - CONSTANT.COLWIDTH_PLAY - CONSTANT.COLWIDTH_START - txtText.Left, chkSelect.Height - 4);
        txtText.BorderStyle = BorderStyle.FixedSingle;
        txtText.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        txtText.Multiline = true;
        txtText.KeyPress += new KeyPressEventHandler(txtText_KeyPress);
        txtText.KeyDown += new KeyEventHandler(txtText_KeyDown);
        txtText.GotFocus += new EventHandler(Control_GotFocus);
        txtText.TextChanged += new EventHandler(txtText_TextChanged);
        // Each row takes three tab slots, text, start and end, so index 4 gives 12, 13 and 14; the
        // Location setter recomputes these.
        txtText.TabIndex = anno.Index * 3;

        pnlIcoBG = new Panel();
        pnlBG.Controls.Add(pnlIcoBG);
        pnlIcoBG.Parent = pnlBG;
        pnlIcoBG.Size = new Size(CONSTANT.COLWIDTH_ICON, CONSTANT.VIEW_HEIGHT);
        pnlIcoBG.Location = new Point(txtText.Left + txtText.Width, chkSelect.Top);
        // At build time the icon background follows ImageFile, while ImageChanged later decides by
        // Image.
        if (anno.ImageFile == null) {
          pnlIcoBG.BackColor = Color.Transparent;
        } else {
          pnlIcoBG.BackColor = Color.LightGreen;
        }
        pnlIcoBG.Anchor = AnchorStyles.Right;
        pnlIcoBG.GotFocus += new EventHandler(Control_GotFocus);

        picIco = new PictureBox();
        pnlIcoBG.Controls.Add(picIco);
        picIco.Parent = pnlIcoBG;
        // The icon bitmap is loaded from the first embedded resource whose name ends with this
        // file name.
        picIco.Image = new Bitmap(GetEmbeddedResource("InsertPictureHS.png"));
        picIco.SizeMode = PictureBoxSizeMode.AutoSize;
        // Centres the icon inside its background panel.
        picIco.Location = new Point((picIco.Parent.Width - picIco.Width) / 2, (picIco.Parent.Height - picIco.Height) / 2);
        picIco.BackColor = Color.Transparent;
        picIco.GotFocus += new EventHandler(Control_GotFocus);
        picIco.MouseClick += picIco_MouseClick;
        picIco.ContextMenu = mnuImage;

        txtStart = new MaskedTextBox();
        pnlBG.Controls.Add(txtStart);
        txtStart.Parent = pnlBG;
        txtStart.Size = new Size(CONSTANT.COLWIDTH_START, txtText.Height);
        txtStart.Location = new Point(pnlIcoBG.Left + pnlIcoBG.Width + 3, 1);
        txtStart.BorderStyle = BorderStyle.FixedSingle;
        txtStart.Anchor = AnchorStyles.Right;
        txtStart.TabIndex = txtText.TabIndex + 1;
        txtStart.TextAlign = HorizontalAlignment.Center;
        txtStart.GotFocus += new EventHandler(Control_GotFocus);
        // The mask allows digits only in hh:mm:ss,fff. With '0' as the prompt character, unfilled
        // positions show as zeros and can be typed over, and overwrite mode makes each digit
        // replace the one under the caret.
        txtStart.Mask = "00:00:00,000";
        txtStart.PromptChar = '0';
        txtStart.AllowPromptAsInput = true;
        txtStart.InsertKeyMode = InsertKeyMode.Overwrite;
        txtStart.Text = longTimetoString(anno.StartPos);
        txtStart.KeyUp += new KeyEventHandler(timeInput_KeyUp);

        txtEnd = new MaskedTextBox();
        pnlBG.Controls.Add(txtEnd);
        txtEnd.Parent = pnlBG;
        txtEnd.Size = txtStart.Size;
        txtEnd.Location = new Point(txtStart.Left + txtStart.Width + 2, txtStart.Top);
        txtEnd.BorderStyle = BorderStyle.FixedSingle;
        txtEnd.Anchor = AnchorStyles.Right;
        txtEnd.TextAlign = HorizontalAlignment.Center;
        txtEnd.TabIndex = txtText.TabIndex + 2;
        txtEnd.GotFocus += new EventHandler(Control_GotFocus);
        txtEnd.Mask = "00:00:00,000";
        txtEnd.PromptChar = '0';
        txtEnd.AllowPromptAsInput = true;
        txtEnd.InsertKeyMode = InsertKeyMode.Overwrite;
        txtEnd.KeyUp += new KeyEventHandler(timeInput_KeyUp);

        picPlay = new PictureBox();
        pnlBG.Controls.Add(picPlay);
        picPlay.Parent = pnlBG;
        picPlayActive = new Bitmap(GetEmbeddedResource("PlayHS.png"));
        // The grey copy is derived from the active bitmap, so the two always match in size.
        picPlayDisabled = MakeGrayscale(picPlayActive);
        picPlay.Image = picPlayDisabled;
        picPlay.SizeMode = PictureBoxSizeMode.AutoSize;
        // The play icon sits half a play column in from the right edge, less 8 px, and is centred
        // vertically on the end box.
        picPlay.Location = new Point(picPlay.Parent.Width - CONSTANT.COLWIDTH_PLAY / 2 - 8, txtEnd.Top + (txtEnd.Height - picPlay.Height) / 2);
        picPlay.BackColor = Color.Transparent;
        picPlay.Anchor = AnchorStyles.Right;
        picPlay.GotFocus += new EventHandler(Control_GotFocus);
        picPlay.Click += new EventHandler(picPlay_Click);

        // The end box holds the absolute end, start plus duration. For example, a start of 5000
        // and a duration of 2500 show as 00:00:07,500.
        txtEnd.Text = longTimetoString(anno.Duration + anno.StartPos);

        // Localization has to be set up before CultureChanged fills in the tooltips and menu
        // texts.
        LOCAL.Init("StudyLocalization", Application.StartupPath);
        CultureChanged(anno.Culture);
        ttip.ShowAlways = true;

        // Links the Annotation back to this view, so the owner can reach the row from the entry.
        anno.View = this;
        // The TextChanged handler is attached only after the end text is set, so this direct call
        // decides the first state of the play icon.
        txtEnd_TextChanged(null, null);
        txtEnd.TextChanged += new EventHandler(txtEnd_TextChanged);
      }
    }

    /// <summary>
    /// This follows an unshifted Enter handled in txtText_KeyDown, which runs first for every key
    /// and resets the flag. The key press is swallowed so no line break goes in.
    /// </summary>
    void txtText_KeyPress(object sender, KeyPressEventArgs e) {
      if (last_key_was_enter && !shift_is_down) {
        e.Handled = true;
        shift_is_down = false;
      }

    }

    /// <summary>
    /// ContentChanged is raised for every key, arrows included. Keys that leave the row are passed
    /// on: Enter without Shift, Back or Left at the start, Delete or Right at the end, and Up and
    /// Down. Back, Delete and Left send the whole text; Right, Up and Down send an empty string.
    /// A Delete passed on is marked handled, so the text box does not delete again in the joined text.
    /// </summary>
    private void txtText_KeyDown(object sender, KeyEventArgs e) {

      // Raised first for every key, before any routing below.
      Delegate_ContentChanged_Handler();
      string text = "";
      Annotation anno = (Annotation) pnlBG.Tag;
      // Cleared on every key, so KeyPress swallows only the press that directly follows an
      // unshifted Enter.
      last_key_was_enter = false;

      switch (e.KeyCode) {
        case Keys.Return:
          if (e.Modifiers != Keys.Shift) {
            // Splits at the caret: the part after it goes to the handler, and this box keeps the
            // part before it. For example, "Hello world" with the caret at 5 sends " world" and
            // leaves "Hello".
            text = txtText.Text.Substring(txtText.SelectionStart);
            Delegate_KeyDown_Handler(e.KeyCode, text, anno);
            if (txtText.TextLength > 0) {
              txtText.Text = txtText.Text.Substring(0, txtText.SelectionStart);
              // Puts the caret at the end of the shortened text.
              txtText.SelectionStart = txtText.TextLength;
            }
            last_key_was_enter = true;
            shift_is_down = false;
          } else {
            // Shift+Enter sets this flag, so KeyPress lets the line break through into the text.
            shift_is_down = true;
          }
          break;
        case Keys.Back:
          text = txtText.Text;
          // Backspace is passed on only at the very start of the text, where it would join this
          // row with the one before.
          if (txtText.SelectionStart == 0) {
            Delegate_KeyDown_Handler(e.KeyCode, text, anno);
          }
          break;
        case Keys.Delete:
          text = txtText.Text;
          if (txtText.SelectionStart == txtText.TextLength) {
            Delegate_KeyDown_Handler(e.KeyCode, text, anno);
            e.Handled = true;
          }
          break;
        case Keys.Up:
        case Keys.Down:
          // Up and Down are always passed on, with an empty text, whatever the caret position.
          Delegate_KeyDown_Handler(e.KeyCode, text, anno);
          break;
        case Keys.Left:
          if (txtText.SelectionStart == 0) {
            text = txtText.Text;
            Delegate_KeyDown_Handler(e.KeyCode, text, anno);
          }
          break;
        case Keys.Right:
          if (txtText.SelectionStart == txtText.TextLength) {
            Delegate_KeyDown_Handler(e.KeyCode, text, anno);
          }
          break;
      }
    }

    void picPlay_Click(object sender, EventArgs e) {
      Annotation anno = (Annotation)pnlBG.Tag;
      // Play needs an end time that parses to non-zero. txtEnd_TextChanged uses the same test
      // for the icon.
      if (SubtitleForm.EditorView.TimeStringToLong(txtEnd.Text) != 0 && Delegate_PlayAnnotation_Handler != null) {
        Delegate_PlayAnnotation_Handler(anno);
      }
    }

    void txtText_TextChanged(object sender, EventArgs e) {
      Annotation anno = (Annotation)pnlBG.Tag;
      // Keeps Annotation.Text in step with every change, including those made by the Enter split
      // above.
      anno.Text = txtText.Text;
    }

    void Control_GotFocus(object sender, EventArgs e) {
      Annotation anno = (Annotation)pnlBG.Tag;
      // A focus change on any control in the row reports this row's Annotation to the owner.
      Delegate_GotFocus_Handler(anno);
    }

    void txtEnd_TextChanged(object sender, EventArgs e) {
      // An end box reading 00:00:00,000, or anything else that parses to zero, shows the grey play
      // icon.
      if (SubtitleForm.EditorView.TimeStringToLong(txtEnd.Text) != 0) {
        picPlay.Image = picPlayActive;
      } else {
        picPlay.Image = picPlayDisabled;
      }
    }

    void picIco_MouseClick(object sender, MouseEventArgs e) {
      Annotation anno = (Annotation)pnlBG.Tag;
      // With no image, a left click asks the owner to add one; with an image set, a left click
      // opens the change, remove and preview menu. A right click opens that menu in either case
      // through the ContextMenu property.
      if (anno.Image == null) {
        if (e.Button == MouseButtons.Left) {
          Delegate_AddImage_Handler(anno);
        }
      } else {
        if (e.Button == MouseButtons.Left) {
          mnuImage.Show(picIco, picIco.Location);
        }
      }
    }

    void mnuImageChange_Click(object sender, EventArgs e) {
      Annotation anno = (Annotation)pnlBG.Tag;
      Delegate_AddImage_Handler(anno);
    }

    void mnuImageRemove_Click(object sender, EventArgs e) {
      Annotation anno = (Annotation)pnlBG.Tag;
      // Image and ImageFile are cleared before ImageChanged runs, so the icon colour and tooltip
      // reflect the removal before the owner is told.
      anno.Image = null;
      anno.ImageFile = null;
      ImageChanged();
      Delegate_RemoveImage_Handler(anno);
    }

    void mnuImagePreview_Click(object sender, EventArgs e) {
      Annotation anno = (Annotation)pnlBG.Tag;
      try {
        // Opens the image file with the shell's default handler; any exception, including a
        // missing ImageFile, is only traced.
        System.Diagnostics.Process.Start(anno.ImageFile.FullName);
      } catch (Exception ex) {
        Trace.WriteLine("SubtitleEditor: ImagePreview caused exception: " + ex.Message);
      }
    }

    void timeInput_TypeValidationCompleted(object sender, TypeValidationEventArgs e) {
      MaskedTextBox mtb = (MaskedTextBox)sender;
      mtb.Text = mtb.Text.Trim();
      int a = mtb.Text.IndexOf(':'); // find first delimiter pos
      if (mtb.Text.Substring(0, a).Trim().Length < 2) {
        e.Cancel = true;
      }
      string tmpStr = mtb.Text.Substring(a + 1, mtb.Text.Length - a - 1);
      if (tmpStr.Length < 2) {
        e.Cancel = true;
      }
      if (SubtitleForm.EditorView.Val(tmpStr) > 59) {
        e.Cancel = true;
      }
    }

    void timeInput_KeyUp(object sender, KeyEventArgs e) {
      try {
        MaskedTextBox mtb = (MaskedTextBox)sender;
        // KeyData includes modifier bits. Top-row digit keys have codes equal to '0' to '9' and
        // count as numeric, while keypad digits map to other characters. A value past the char
        // range makes Convert.ToChar throw, and the catch below logs it.
        if (char.IsNumber(Convert.ToChar((int)e.KeyData))) {
          Delegate_ContentChanged_Handler();
        } else if (e.KeyCode == Keys.Add) {
          // Plus on the keypad adds 1000 to the parsed time and rewrites the box; longTimetoString
          // reads that as one second, so 00:00:05,500 becomes 00:00:06,500.
          long lTime = SubtitleForm.EditorView.TimeStringToLong(mtb.Text);
          lTime = lTime + 1000;
          mtb.Text = longTimetoString(lTime);
          Delegate_ContentChanged_Handler();
        } else if (e.KeyCode == Keys.Subtract) {
          long lTime = SubtitleForm.EditorView.TimeStringToLong(mtb.Text);
          // A result below zero gives negative TimeSpan parts that fail every positive test in
          // longTimetoString. For example, 500 - 1000 = -500 shows as 00:00:00,000.
          lTime = lTime - 1000;
          mtb.Text = longTimetoString(lTime);
          Delegate_ContentChanged_Handler();
        }
      } catch (Exception ex) {
        Trace.WriteLine("Subtitle timeInput_KeyUp() Exception occured: " + ex.ToString());
      }
    }

    /// <summary>
    /// Moving the row also recomputes its tab slots from the current Index, so rows that were
    /// renumbered and then moved keep their tab order.
    /// </summary>
    public Point Location {
      get { return pnlBG.Location; }
      set {
        pnlBG.Location = value;
        Annotation anno = (Annotation)pnlBG.Tag;
        txtText.TabIndex = anno.Index * 3;
        txtStart.TabIndex = txtText.TabIndex + 1;
        txtEnd.TabIndex = txtText.TabIndex + 2;
      }
    }

    public bool Highlight {
      get { return hilighted; }
      set {
        hilighted = value;
        if (hilighted) {
          // A highlighted row gets the constant highlight colour; otherwise the panel goes back to
          // transparent.
          pnlBG.BackColor = CONSTANT.COLOR_ANNO_HILIGHT;
        } else {
          pnlBG.BackColor = Color.Transparent;
        }
      }
    }

    public int TextSelectionStart {
      get { return txtText.SelectionStart; }
      // Setting the caret position also gives the text box focus.
      set { txtText.SelectionStart = value; txtText.Focus(); }
    }

    public CheckBox CheckBoxSelect {
      get { return chkSelect; }
    }

    // ##### aux. functions #####
    private Stream GetEmbeddedResource(string a_ResourceName) {
      // The first resource name that ends with the given name wins; null is returned when none
      // matches.
      string[] names = Assembly.GetExecutingAssembly().GetManifestResourceNames();
      for (int lp = 0; lp < names.Length; lp++) {
        if (names[lp].EndsWith(a_ResourceName)) {
          return Assembly.GetExecutingAssembly().GetManifestResourceStream(names[lp]);
        }
      }
      return null;
    }

    private void UpdateImageTooltiptext() {
      // The icon tooltip follows whether the Annotation currently has an Image.
      if (((Annotation)pnlBG.Tag).Image == null) {
        ttip.SetToolTip(picIco, LOCAL.GetString("picIcoTooltipAdd", "Click to Add an image"));
      } else {
        ttip.SetToolTip(picIco, LOCAL.GetString("picIcoTooltipChange", "Click to Change/Remove or Preview the image"));
      }
    }

    /// <summary>
    /// Re-applies every tooltip and context-menu text under the given culture, and can be called
    /// again after Create to switch language.
    /// </summary>
    public void CultureChanged(string a_Culture) {
      LOCAL.Culture = a_Culture;
      UpdateImageTooltiptext();
      ttip.SetToolTip(picPlay, LOCAL.GetString("picPlayTooltip", "Click to play from the start of this subtitle"));
      string increaseInfo = LOCAL.GetString("txtIncreaseInfoTooltip", "Value can be increased by pressing + key and decreased by - key");
      ttip.SetToolTip(txtStart, LOCAL.GetString("txtStartTooltip", "Click to edit start time") + "\n" + increaseInfo);
      // The end box's tooltip is read from the duration key, while the box itself holds start plus
      // duration.
      ttip.SetToolTip(txtEnd, LOCAL.GetString("txtDurationTooltip", "Click to edit duration time") + "\n" + increaseInfo);
      ttip.SetToolTip(chkSelect, LOCAL.GetString("chkSelectTooltip", "Click to select"));
      mnuImageChange.Text = LOCAL.GetString("mnuImageChange", "Change image");
      mnuImageRemove.Text = LOCAL.GetString("mnuImageRemove", "Remove image");
      mnuImagePreview.Text = LOCAL.GetString("mnuImagePreview", "Preview image");
    }

    /// <summary>
    /// Call after setting or clearing anno.Image, so the icon background and tooltip match it.
    /// </summary>
    public void ImageChanged() {
      if (((Annotation)pnlBG.Tag).Image == null) {
        pnlIcoBG.BackColor = Color.Transparent;
      } else {
        pnlIcoBG.BackColor = Color.LightGreen;
      }
      UpdateImageTooltiptext();
    }

    public string longTimetoString(long time) {
      // One millisecond is 10000 ticks, so the input is read as milliseconds.
      TimeSpan t = new TimeSpan(time * 10000);
      System.Globalization.NumberFormatInfo ni = new System.Globalization.NumberFormatInfo();
      ni.NumberDecimalDigits = 0;

      // Each part is zero-padded by hand: two digits for hours, minutes and seconds, three for
      // milliseconds. For example, 3723045 gives 01:02:03,045. TimeSpan.Hours wraps at 24, so 25
      // hours shows as 01.
      string ret = (t.Hours > 9 ? t.Hours.ToString(ni) + ":" : t.Hours > 0 ? "0" + t.Hours.ToString(ni) + ":" : "00:") +
                   (t.Minutes > 9 ? t.Minutes.ToString(ni) + ":" : t.Minutes > 0 ? "0" + t.Minutes.ToString(ni) + ":" : "00:") +
                   (t.Seconds > 9 ? t.Seconds.ToString(ni) + "," : t.Seconds > 0 ? "0" + t.Seconds.ToString(ni) + "," : "00,") +
                   (t.Milliseconds > 99 ? t.Milliseconds.ToString(ni) : t.Milliseconds > 9 ? "0" + t.Milliseconds.ToString(ni) : t.Milliseconds > 0 ? "00" + t.Milliseconds.ToString(ni) : "000");
      return ret;
    }

    // The bulk of the clean-up code is implemented in Dispose(bool disposing) function.
    public void Dispose() {

      // Frees the controls and bitmaps, then stops the finalizer from running for this object.
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    // If disposing equals true, the method has been called directly
    // or indirectly by a user's code. Managed and unmanaged resources
    // can be disposed.
    // If disposing equals false, the method has been called by the
    // runtime from inside the finalizer and you should not reference
    // other objects. Only unmanaged resources can be disposed.
    private void Dispose(bool disposing) {
      // Check to see if Dispose has already been called.
      if (!this.disposed) {
        // If disposing equals true, dispose all managed
        // and unmanaged resources.
        if (disposing) {
          // dispose all managed resources.
          txtEnd.TypeValidationCompleted -= new TypeValidationEventHandler(timeInput_TypeValidationCompleted);
          txtStart.TypeValidationCompleted -= new TypeValidationEventHandler(timeInput_TypeValidationCompleted);
          txtText.Dispose();
          txtStart.Dispose();
          txtEnd.Dispose();
          chkSelect.Dispose();
          // The icon bitmap was created in Create, so it is freed here along with its PictureBox.
          picIco.Image.Dispose();
          picIco.Dispose();
          picPlay.Dispose();
          picPlayActive.Dispose();
          picPlayDisabled.Dispose();
          ttip.Dispose();
          pnlIcoBG.Dispose();
          // The panel is detached from its parent and its Annotation reference is dropped before
          // it is disposed.
          pnlBG.Parent = null;
          pnlBG.Tag = null;
          pnlBG.Dispose();
        }
      }
      // Marks the view as disposed, so a second Dispose does nothing.
      disposed = true;
    }
  }
}
