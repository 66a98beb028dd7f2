/*
 * Defines the player contract the subtitle client holds: starting playback at a position,
 * stopping, and setting or querying subtitle annotations, plus events for position changes,
 * completed annotation lists and annotation updates.
 */
using System;
using System.Collections.Generic;
using NCommon;

namespace Subtitle
{
    public delegate void delegatePlayerPositionChanged(Int64 currentPos);
    public delegate void delegateAnnotationListComplete(List<NCommon.IPlayerAnnotation> annotations);
    public delegate void delegateAnnotationsUpdated();

    public interface PlayerInterface
    {
        event delegatePlayerPositionChanged OnPlayerPositionChanged;
        event delegateAnnotationListComplete OnAnnotationListComplete;
        event delegateAnnotationsUpdated OnAnnotationsUpdated;

        void SetSubtitleAnnotations(List<IPlayerAnnotation> a_Annotations);
        void QuerySubtitleAnnotations();
        void PlayerPlay(Int64 a_StartPosition);
        void PlayerStop();
    }
}
