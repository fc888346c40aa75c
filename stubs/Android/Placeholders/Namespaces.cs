// Stand-in placeholders: Android/Java namespaces that the app names only in `using` lines (nothing in them is used).

namespace Android.Database
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Hardware
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Locations
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Nfc
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Nfc.Tech
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Opengl
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Preferences
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Provider
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Renderscripts
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Telecom
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Text.Format
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Text.Method
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Text.Util
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Transition
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Views.InputMethods
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Android.Webkit
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Java.IO
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Java.Interop
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Java.Lang.Reflect
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Java.Nio
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Java.Security.Spec
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Java.Util.Concurrent
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Java.Util.Jar
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Java.Util.Zip
{
	internal static class NamespacePlaceholder
	{
	}
}
