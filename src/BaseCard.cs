namespace fenmevan
{
	// what the decade boards add up to, kept in ggd.basecard
	public static class BaseCard
	{
		public const int Not = 0;
		public const int Five = 1;
		public const int Spider = 2;
		public const int BlackJack = 3;
	}
}
