namespace fenmevan
{
	// values of Data.state in the domino boards
	public static class BoardStates
	{
		public const int idle = 0;
	}
}
