/*
 * Horizontal scrolling menu: items lie on axis 0 (x), and the horizontal layout callback calls
 * SetEditorLayout.
 */
namespace VelraVel.Common.Runtime.Gui.Layouts
{
    public class ScrollingMenuLayoutHorizontal : ScrollingMenuLayout
    {
        public override int LayoutAxis => 0;

        public override void SetLayoutHorizontal()
        {
            SetEditorLayout();
        }
    }
}
