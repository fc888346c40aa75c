namespace fenmevan
{
	// values of Data.state and Data.stop in the cross and cube boards
	public static class FreeTableaus
	{
		public const int None = 0;
		public const int Level2 = 1;
	}
}
