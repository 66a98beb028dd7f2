/*
 * Supplies colours, column widths, the row height and a separator string as instance fields;
 * AnnotationView keeps its own copy to size, place and highlight each row.
 */
namespace Subtitle {
  public class Constants {
    public System.Drawing.Color COLOR_BOTTOM_BG = System.Drawing.Color.FromArgb(202, 224, 244);
    public System.Drawing.Color COLOR_ANNO_HILIGHT = System.Drawing.Color.FromArgb(254, 213, 211);
    public System.Drawing.Color COLOR_STATUS = System.Drawing.Color.FromArgb(85, 141, 194);
    public int COLWIDTH_PLAY = 60;
    public int COLWIDTH_DURATION = 80;
    public int COLWIDTH_START = 80;
    public int COLWIDTH_ICON = 22;
    public int VIEW_HEIGHT = 22;
    public string DefaultSeparators = ".,:;%0A";
  }
}
