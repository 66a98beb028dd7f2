// Stand-in for the video player that hosts the editor: no video, only a position that runs on
// with real time while playing, and the video's annotation list. Prints each play and stop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using NCommon;
using Subtitle;

namespace Stubs
{
    public class StandInPlayer : PlayerInterface
    {
        public event delegatePlayerPositionChanged OnPlayerPositionChanged;
        public event delegateAnnotationListComplete OnAnnotationListComplete;
        public event delegateAnnotationsUpdated OnAnnotationsUpdated;

        /// <summary>The video's annotations, as the editor gets them and hands them back.</summary>
        public List<IPlayerAnnotation> Annotations = new List<IPlayerAnnotation>();

        readonly object m_Lock = new object();
        readonly Stopwatch m_Clock = new Stopwatch();
        Timer m_Timer;
        long m_Start;

        public bool Playing { get { lock (m_Lock) { return m_Timer != null; } } }

        public long Position { get { lock (m_Lock) { return m_Start + m_Clock.ElapsedMilliseconds; } } }

        public void QuerySubtitleAnnotations()
        {
            if (OnAnnotationListComplete != null)
                OnAnnotationListComplete(Annotations);
        }

        public void SetSubtitleAnnotations(List<IPlayerAnnotation> a_Annotations)
        {
            Annotations = a_Annotations;
            if (OnAnnotationsUpdated != null)
                OnAnnotationsUpdated();
        }

        /// <summary>Plays from a_StartPosition, telling the position at once and five times a second.</summary>
        public void PlayerPlay(long a_StartPosition)
        {
            lock (m_Lock)
            {
                if (m_Timer != null)
                    m_Timer.Dispose();
                m_Start = a_StartPosition;
                m_Clock.Restart();
                m_Timer = new Timer(delegate { Tick(); }, null, 200, 200);
            }
            Console.WriteLine("Player: play from " + a_StartPosition);
            Tick();
        }

        public void PlayerStop()
        {
            long position;
            lock (m_Lock)
            {
                if (m_Timer == null)
                    return;
                m_Timer.Dispose();
                m_Timer = null;
                position = m_Start += m_Clock.ElapsedMilliseconds;
                m_Clock.Reset();
            }
            Console.WriteLine("Player: stop at " + position);
        }

        void Tick()
        {
            if (Playing && OnPlayerPositionChanged != null)
                OnPlayerPositionChanged(Position);
        }
    }
}
