// Stand-in for Mono.Android's Java.Lang types the app uses (Object, JavaSystem, Math, ICharSequence).
using System;

namespace Java.Lang
{
	public partial class Object : IDisposable
	{
		public Object()
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		public static implicit operator Object(string value) => value == null ? null : new Boxed(value);

		public static implicit operator Object(int value) => new Boxed(value);

		public static explicit operator string(Object value) => value?.ToString();

		public static explicit operator int(Object value)
		{
			if (value is Boxed b && b.Value is int i)
			{
				return i;
			}
			return int.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
		}

		internal sealed class Boxed : Object
		{
			internal readonly object Value;

			internal Boxed(object value)
			{
				Value = value;
			}

			public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);

			public override bool Equals(object obj) => obj is Boxed b ? Equals(Value, b.Value) : false;

			public override int GetHashCode() => Value?.GetHashCode() ?? 0;
		}
	}

	public partial interface ICharSequence
	{
	}

	public static partial class JavaSystem
	{
		internal const long Epoch = 1577836800000L;

		public static long CurrentTimeMillis() => Epoch + StandIn.Looper.Now;
	}

	public sealed partial class Math
	{
		private Math()
		{
		}
	}

	internal sealed class JavaString : Object, ICharSequence
	{
		private readonly string value;

		internal JavaString(string value)
		{
			this.value = value ?? "";
		}

		public override string ToString() => value;
	}
}
