// Stand-in helper for the host's screen dump: draws one view alone (its background, then OnDraw), not its children.
using Android.Graphics;

namespace Android.Views
{
	public partial class View
	{
		internal void DrawSelfForDump(Canvas canvas)
		{
			var bg = Background;
			if (bg != null)
			{
				bg.SetBounds(0, 0, Width, Height);
				bg.Draw(canvas);
			}
			OnDraw(canvas);
		}
	}
}
