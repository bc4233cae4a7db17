/*
 * Vertical scrolling menu: items lie on axis 1 (y), and the vertical layout callback calls
 * SetEditorLayout.
 */
namespace VelraVel.Common.Runtime.Gui.Layouts
{
    public class ScrollingMenuLayoutVertical : ScrollingMenuLayout
    {
        public override int LayoutAxis => 1;

        public override void SetLayoutVertical()
        {
            SetEditorLayout();
        }
    }
}
