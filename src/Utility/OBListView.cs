using System.Windows.Forms;

namespace LanriLin.Utility
{
    public class OBListView : ListView
    {
        /// <summary>
        /// Only message 71 (WM_WINDOWPOSCHANGED, sent when the control is moved or resized) is
        /// acted on; every message, that one included, still goes to the base handler.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            switch (message.Msg)
            {
                case 71:
                    if ((View == View.Details) && (Columns.Count > 0))
                    {
                        // Width -2 sizes the last column to fill the rest of the view; setting it
                        // each time this message arrives keeps it stretched after the control is
                        // resized. Not on WM_PAINT: the new width repaints the list, which under
                        // Mono paints again without end.
                        Columns[Columns.Count - 1].Width = -2;
                    }
                    break;
            }

            base.WndProc(ref message);
        }
    }
}
