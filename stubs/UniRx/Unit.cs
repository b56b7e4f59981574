// Stand-in for UniRx's Unit (library not available here): the value of an event that carries none.
namespace UniRx
{
	public struct Unit
	{
		public static readonly Unit Default = new Unit();

		public override string ToString()
		{
			return "()";
		}
	}
}
