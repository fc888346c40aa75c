// Stand-in for Google Play's licensing library (LVL): a licence server that always refuses.
namespace Google.Android.Vending.Licensing
{
	public enum PolicyResponse
	{
		NotLicensed = 561
	}

	public enum LicenseCheckerErrorCode
	{
	}

	public partial interface ILicenseCheckerCallback
	{
		void DontAllow(PolicyResponse reason);
	}

	public partial interface IPolicy
	{
	}

	public partial class StrictPolicy : IPolicy
	{
		public StrictPolicy()
		{
		}
	}

	public partial class LicenseChecker
	{
		/// <summary>Virtual milliseconds the refusing "server" takes to answer.</summary>
		internal const long ReplyDelayMs = 100;

		private bool destroyed;

		public LicenseChecker(global::Android.Content.Context context, IPolicy policy, string encodedPublicKey)
		{
		}

		public void CheckAccess(ILicenseCheckerCallback callback)
		{
			if (callback == null)
			{
				return;
			}
			StandIn.Looper.Post(() =>
			{
				if (!destroyed)
				{
					callback.DontAllow(PolicyResponse.NotLicensed);
				}
			}, ReplyDelayMs);
		}

		public void OnDestroy()
		{
			destroyed = true;
		}
	}
}
