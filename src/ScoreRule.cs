namespace fenmevan
{
	// values of Data.score, as the other boards read them: 1 standard, 2 Vegas (-52), 3 Vegas carrying Stat.vegas
	public static class ScoreRule
	{
		public const int Standart = 1;
		public const int VegasCumulative = 2;
		public const int VegasStandart = 3;
	}
}
