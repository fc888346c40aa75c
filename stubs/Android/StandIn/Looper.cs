// Stand-in for Android's main looper: one UI queue on a virtual clock (milliseconds) that the host drives.
using System;
using System.Collections.Generic;
using System.Threading;

namespace StandIn
{
	public static class Looper
	{
		private struct Item
		{
			internal long Due;
			internal long Seq;
			internal Action Work;
			internal bool Background;
		}

		private static readonly object gate = new object();
		private static readonly List<Item> queue = new List<Item>();
		private static long now;
		private static long seq;
		private static int uiThreadId = Thread.CurrentThread.ManagedThreadId;

		/// <summary>Most virtual time one RunUntilIdle call may spend (guards against endless re-posting).</summary>
		public static long IdleLimitMs { get; set; } = 10 * 60 * 1000;

		/// <summary>The virtual clock in milliseconds since the start.</summary>
		public static long Now
		{
			get
			{
				lock (gate)
				{
					return now;
				}
			}
		}

		/// <summary>Number of queued items that keep RunUntilIdle running (endless animations excluded).</summary>
		public static int PendingForeground
		{
			get
			{
				lock (gate)
				{
					int n = 0;
					foreach (Item i in queue)
					{
						if (!i.Background)
						{
							n++;
						}
					}
					return n;
				}
			}
		}

		/// <summary>True on the UI thread: the thread that first used the looper, or the last to call BindToCurrentThread.</summary>
		public static bool IsUiThread => Thread.CurrentThread.ManagedThreadId == uiThreadId;

		/// <summary>Makes the calling thread the UI thread.</summary>
		public static void BindToCurrentThread()
		{
			uiThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		/// <summary>Queues work to run delayMs after the current virtual time. Safe from any thread.</summary>
		public static void Post(Action work, long delayMs = 0)
		{
			Post(work, delayMs, false);
		}

		/// <summary>Queues work; background work (frames of endless animations) runs in time order but does not keep RunUntilIdle going.</summary>
		public static void Post(Action work, long delayMs, bool background)
		{
			if (work == null)
			{
				return;
			}
			lock (gate)
			{
				Item item = new Item { Due = now + Math.Max(0, delayMs), Seq = seq++, Work = work, Background = background };
				int i = queue.Count;
				while (i > 0 && (queue[i - 1].Due > item.Due))
				{
					i--;
				}
				queue.Insert(i, item);
			}
		}

		/// <summary>Removes every queued item and sets the clock back to 0.</summary>
		public static void Reset()
		{
			lock (gate)
			{
				queue.Clear();
				now = 0;
			}
		}

		private static bool TakeNext(long limit, bool needForeground, out Action work)
		{
			lock (gate)
			{
				work = null;
				if (queue.Count == 0 || queue[0].Due > limit)
				{
					return false;
				}
				if (needForeground)
				{
					bool any = false;
					foreach (Item i in queue)
					{
						if (!i.Background && i.Due <= limit)
						{
							any = true;
							break;
						}
					}
					if (!any)
					{
						return false;
					}
				}
				Item first = queue[0];
				queue.RemoveAt(0);
				if (first.Due > now)
				{
					now = first.Due;
				}
				work = first.Work;
				return true;
			}
		}

		/// <summary>Runs queued work in time order, moving the clock forward instead of waiting, until nothing
		/// (but endless animations) is left, or IdleLimitMs of virtual time has passed. Returns true when idle.</summary>
		public static bool RunUntilIdle()
		{
			long limit = Now + IdleLimitMs;
			while (TakeNext(limit, true, out Action work))
			{
				work();
			}
			return PendingForeground == 0;
		}

		/// <summary>Runs everything due within the next ms milliseconds in time order, then sets the clock to that time.</summary>
		public static void Advance(long ms)
		{
			long target = Now + Math.Max(0, ms);
			while (TakeNext(target, false, out Action work))
			{
				work();
			}
			lock (gate)
			{
				if (now < target)
				{
					now = target;
				}
			}
		}
	}
}
