// Stand-in for Android.Views.IViewParent (Mono.Android): the type of View.Parent.
namespace Android.Views
{
	public partial interface IViewParent
	{
	}
}
