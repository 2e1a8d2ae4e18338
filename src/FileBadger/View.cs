using System.Windows.Forms;
using Caching;

namespace FileBadger
{
    /// <summary>
    /// A tool window of the main window (the log and the help). Keys reach the window's own
    /// KeyDown handler before its controls.
    /// </summary>
    public class View : Form
    {
        internal object Model;
        internal object Config;

        public View()
        {
            KeyPreview = true;
        }

        internal virtual void RefreshActiveState() { }

        internal virtual void ApplyTooltipSettings() { }

        // Applies the font size setting, which the help's zoom follows.
        internal void RenewZoomFactor()
        {
            Formatting.ApplyProgramColors(this);
        }
    }

    internal class HistoryLogPresenter { }

    internal class ConfigSection { }

    /// <summary>
    /// A dialog kept within its MinimumSize and MaximumSize.
    /// </summary>
    public class LimitSizingForm : Form { }
}
