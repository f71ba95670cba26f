namespace MisaNo.UI.Primitive
{
	/// <summary>
	/// Takes a two-finger pinch: Start with the centre and finger distance, Move as they change,
	/// End when the fingers lift.
	/// </summary>
	public interface IPinchHandler
	{
		void Start(PointF center, double dist);
		void Move(PointF center, double dist);
		void End();
	}
}
