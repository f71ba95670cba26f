// Stand-in for FFImageLoading.Work.ITransformation (the FFImageLoading library is not served here):
// a change applied to a loaded image, told apart by its key.
namespace FFImageLoading.Work
{
	public interface ITransformation
	{
		string Key { get; }
	}
}
