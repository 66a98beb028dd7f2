/*
 * Holds the state of one subtitle entry: its plain and rich text, start position and duration, an
 * optional image and its file, culture and font, its row index and the parent control its row is
 * placed in. AnnotationView.Create reads these fields to build the row and points View back at
 * that view. The view then writes text edits back into Text and clears Image and ImageFile when
 * the image is removed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using NCommon;

namespace Subtitle {
  class Annotation {
    private Control m_parent;
    private Size m_size;
    private int m_index;
    private Image m_image;
    private AnnotationView m_annotationview;
    private FileInfo m_imagefile;
    private string m_Culture;
    private IPlayerAnnotation m_PlayerAnnotation;
    private Font m_font;
    /// <summary>
    /// The view reads StartPos and Duration as milliseconds, and its end box shows StartPos plus
    /// Duration.
    /// </summary>
    private long m_StartPos;
    private long m_Duration;
    /// <summary>
    /// Text and Rtf start empty rather than null, so a row built for a new entry gets an empty text
    /// box.
    /// </summary>
    private string m_text = "";
    private string m_rtf = "";

    public Control Parent { get { return m_parent; } set { m_parent = value; } }
    public long StartPos { get { return m_StartPos; } set { m_StartPos = value; } }
    public long Duration { get { return m_Duration; } set { m_Duration = value; } }
    public Size Size { get { return m_size; } set { m_size = value; } }
    public Image Image { get { return m_image; } set { m_image = value; } }
    public AnnotationView View { get { return m_annotationview; } set { m_annotationview = value; } }
    public string Text { get { return m_text; } set { m_text = value; } }
    public string Rtf { get { return m_rtf; } set { m_rtf = value; } }
    public int Index { get { return m_index; } set { m_index = value; } }
    public FileInfo ImageFile { get { return m_imagefile; } set { m_imagefile = value; } }
    public string Culture { get { return m_Culture; } set { m_Culture = value; } }
    public IPlayerAnnotation PlayerAnnotation { get { return m_PlayerAnnotation; } set { m_PlayerAnnotation = value; } }
    public Font Font { get { return m_font; } set { m_font = value; } }

  }
}
