// Sub-namespaces of the library that the app names in `using` lines; nothing in them is called.
namespace mUtils.file { internal static class Placeholder { } }
namespace mUtils.Layout { internal static class Placeholder { } }
namespace mUtils.Sample { internal static class Placeholder { } }
namespace mUtils.Crypto { internal static class Placeholder { } }
namespace mUtils.VM { internal static class Placeholder { } }
namespace mUtils.Network { internal static class Placeholder { } }
namespace mUtils.Notification { internal static class Placeholder { } }
namespace mUtils.UI { internal static class Placeholder { } }
namespace mUtils.UI.Fragment { internal static class Placeholder { } }
namespace mUtils.UI.Bluetooth { internal static class Placeholder { } }
namespace mUtils.UI.App { internal static class Placeholder { } }
namespace mUtils.UI.Settings { internal static class Placeholder { } }
