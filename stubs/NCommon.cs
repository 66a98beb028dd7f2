// Stand-in for the maker's NCommon library: the annotation types that the editor and the video
// player exchange. Only the members that the editor calls.
using NSubtitles;

namespace NCommon
{
    public enum TAnnotationType { EImage, ESubtitles }

    public enum TAVQTrackType { ENone }

    public interface IPlayerAnnotation
    {
        TAnnotationType iType { get; set; }
        string iData { get; set; }
        long iStartPos { get; set; }
        long iPeriod { get; set; }
        string iFilename { get; set; }
        CSubtitles iSubtitles { get; set; }
    }

    public class CPlayerAnnotation : IPlayerAnnotation
    {
        public TAnnotationType iType { get; set; }
        // Strings start empty: the editor puts iData into RichTextBox.Rtf, which refuses null.
        public string iData { get; set; } = string.Empty;
        public long iStartPos { get; set; }
        public long iPeriod { get; set; }
        public string iFilename { get; set; } = string.Empty;
        public CSubtitles iSubtitles { get; set; }
        public string iLabel { get; set; } = string.Empty;
        public int iGuiSlot { get; set; }
        public TAVQTrackType iAVQTrackType { get; set; }
    }
}
