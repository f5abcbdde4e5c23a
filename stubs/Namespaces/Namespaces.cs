// Stand-ins for namespaces the game imports but uses nothing from: one hidden type each so the using directives resolve.
namespace Rewired { internal static class UsedByImportOnly { } }
namespace MoreMountains.NiceVibrations { internal static class UsedByImportOnly { } }
namespace MoreMountains.CorgiEngine { internal static class UsedByImportOnly { } }
namespace AppsFlyerSDK { internal static class UsedByImportOnly { } }
namespace Facebook.Unity { internal static class UsedByImportOnly { } }
namespace RSUtils { internal static class UsedByImportOnly { } }
namespace BulletEngine { internal static class UsedByImportOnly { } }
namespace ChronosExtension { internal static class UsedByImportOnly { } }
namespace Sandbox.Common { internal static class UsedByImportOnly { } }
namespace Sandbox.Level { internal static class UsedByImportOnly { } }
namespace Sgk { internal static class UsedByImportOnly { } }
namespace DG.Tweening.Plugins.Options { internal static class UsedByImportOnly { } }
namespace Plugins.TinyTeam.UI { internal static class UsedByImportOnly { } }
namespace Spine.Unity.Examples { internal static class UsedByImportOnly { } }
namespace IronSourceJSON { internal static class UsedByImportOnly { } }
namespace UnityEngine.Serialization { internal static class UsedByImportOnly { } }
