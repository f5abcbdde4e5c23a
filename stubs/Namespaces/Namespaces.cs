// Stand-ins for namespaces the game imports but uses nothing from: one hidden type each so the using directives resolve.
namespace Rewired { internal static class UsedByImportOnly { } }
namespace MoreMountains.NiceVibrations { internal static class UsedByImportOnly { } }
namespace MoreMountains.CorgiEngine { internal static class UsedByImportOnly { } }
namespace AppsFlyerSDK { internal static class UsedByImportOnly { } }
namespace Facebook.Unity { internal static class UsedByImportOnly { } }
namespace RSUtils { internal static class UsedByImportOnly { } }
namespace BulletEngine { internal static class UsedByImportOnly { } }
namespace ChronosExtension { internal static class UsedByImportOnly { } }
namespace Sandbox { internal static class UsedByImportOnly { } }
namespace Sandbox.Common { internal static class UsedByImportOnly { } }
namespace Sandbox.Level { internal static class UsedByImportOnly { } }
namespace Sgk { internal static class UsedByImportOnly { } }
