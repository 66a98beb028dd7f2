/*
 * Wraps an editor form for subtitle annotations. The constructor checks its arguments, opens the
 * form at the given location, and passes the form's annotation lists on through this object's own
 * event. Culture, Enabled and HasChanged pass through to the form, with fallbacks when there is no
 * form. Closing the form disposes the client, which drops its player reference, and then raises
 * the disposed event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using SubtitleForm;
using NCommon;

namespace Subtitle
{
    public class Client : IDisposable
    {
        #region Delegates
        public delegate void delegateDispose();
        public delegate void delegateSubtitlesReady(List<IPlayerAnnotation> a_Annotations);
        #endregion

        #region Events
        /// <summary>
        /// Raised after the editor form has closed and Dispose has run, so subscribers see a client
        /// that has already released its player reference.
        /// </summary>
        public event delegateDispose m_eDisposed;
        /// <summary>
        /// Passes on each annotation list the form reports; does nothing unless someone subscribes.
        /// </summary>
        public event delegateSubtitlesReady m_eSubtitlesReady;
        #endregion

        #region Private Variables
        private Point m_Location = new Point(0, 0);
        private string m_Culture = "en";

        private EditorView m_EditorView = null;
        private bool disposed = false;
        #endregion

        #region Public Variables
        /// <summary>
        /// Set by the constructor and cleared to null by Dispose, so callers must not rely on it
        /// after the form closes.
        /// </summary>
        public PlayerInterface m_PlayerInterface;
        #endregion

        #region Constructor/Destructor
        public Client(PlayerInterface playerInterface, Point location, string culture)
        {
            if (playerInterface == null)
            {
                System.Diagnostics.Trace.WriteLine("SubtitleEditor: Constructor exception - playerInterface object = Null");
                throw new System.ArgumentNullException();
            }
            // The player is stored before the culture is checked, so a null culture still throws
            // after this assignment and the object is never returned.
            m_PlayerInterface = playerInterface;

            m_Location = location;

            if (culture == null)
            {
                System.Diagnostics.Trace.WriteLine("SubtitleEditor: Constructor exception - culture object = Null");
                throw new System.ArgumentNullException();
            }
            m_Culture = culture;


            // The view is always null on a fresh instance, so this branch runs on every
            // construction; the form receives this client and is shown non-modally.
            if (m_EditorView == null)
            {
                m_EditorView = new EditorView(this);
                m_EditorView.Location = m_Location;
                m_EditorView.FormClosed += new FormClosedEventHandler(m_EditorView_FormClosed);

                // Both handlers are attached before Show, so the form is wired up by the time it
                // becomes visible.
                m_EditorView.m_eSubtitlesReady += new EditorView.delegateSubtitlesReady(m_EditorView_m_eSubtitlesReady);

                m_EditorView.Show();
            }

            System.Diagnostics.Trace.WriteLine("SubtitleEditor: Client created");
        }

        void m_EditorView_m_eSubtitlesReady(List<IPlayerAnnotation> a_Annotations)
        {
            // Checks for subscribers because raising an event with none attached would throw a
            // NullReferenceException.
            if (m_eSubtitlesReady != null)
            {
                m_eSubtitlesReady(a_Annotations);
            }
        }

        void m_EditorView_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Dispose runs before the event, so subscribers see the disposed state; the disposed
            // flag makes any repeat Dispose call do nothing.
            Dispose();
            if (m_eDisposed != null)
            {
                m_eDisposed();
            }
        }
     
        #endregion

        #region Public Properties

        public string Culture
        {
            get
            {
                return m_Culture;
            }
            set
            {
                m_Culture = value;
                // The value is kept even without a view, but it reaches the form only when one
                // exists.
                if (m_EditorView != null)
                {
                    m_EditorView.Culture = value;
                }
            }
        }

        public bool Enabled
        {
            get
            {
                // Without a view the editor counts as disabled, and the setter silently ignores
                // the value.
                if (m_EditorView == null)
                {
                    return false;
                }
                else
                {
                    return m_EditorView.Enabled;
                }
            }

            set
            {
                if (m_EditorView != null)
                {
                    m_EditorView.Enabled = value;
                }
            }
        }

        public EditorView View
        {
            get
            {
                return m_EditorView;
            }
        }

        public bool HasChanged
        {
            get
            {
                // Short-circuits to false when there is no view, so it never touches a missing
                // form.
                return (null != m_EditorView && m_EditorView.HasChanged);
            }
        }

        #endregion

        #region Public methods

        public void Close(bool a_bDiscardChanges)
        {
            // Forwards the discard flag to the form's own Close overload.
            m_EditorView.Close(a_bDiscardChanges);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);            
        }

        #endregion
    
        #region Private methods

        private void Dispose(bool disposing)
        {
            // Guards against repeat calls, for example an explicit Dispose followed by the form's
            // close handler: the second call finds disposed true and returns.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Only the player reference is released; the view is kept, so View, Enabled
                    // and HasChanged still reach the form afterwards.
                    if (m_EditorView != null)
                    {
                        m_PlayerInterface = null;

                        System.Diagnostics.Trace.WriteLine("SubtitleEditor: Client disposed");
                    }
                }
                // Set whether or not disposing is true, so any later call does nothing.
                disposed = true;   
            }
        }
        #endregion
    }
}
