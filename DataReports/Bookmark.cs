using System;
using System.ComponentModel;

namespace DataReports
{
    /// <summary>
    /// Bookmark template of the report: every printed copy of Target becomes an outline node,
    /// titled with the copy's value. The template's position in BookmarkTemplates is its level.
    /// </summary>
    public class Bookmark
    {
        private obtaDexControl _target_pm;
        private string _text_pm;
        internal int level;

        public Bookmark()
        {
            _text_pm = string.Empty;
        }

        public Bookmark(obtaDexControl target, string text)
        {
            _target_pm = target;
            _text_pm = text;
        }

        /// <summary>The control whose printed copies are bookmarked.</summary>
        public obtaDexControl Target
        {
            get { return _target_pm; }
            set { _target_pm = value; }
        }

        /// <summary>Title of the parent node made when a deeper level starts without one.</summary>
        public string Text
        {
            get { return _text_pm; }
            set { _text_pm = value; }
        }
    }
}
