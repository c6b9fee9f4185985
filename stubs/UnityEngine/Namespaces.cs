// Stand-in for Unity modules the game only names in using directives (UnityEngine.AI,
// UnityEngine.Assertions, UnityEngine.Profiling, Unity.Profiling, Unity.Collections): each namespace
// holds one internal marker so that the directive resolves; none of their services is offered.
namespace UnityEngine.AI { internal static class ModuleMarker { } }
namespace UnityEngine.Assertions { internal static class ModuleMarker { } }
namespace UnityEngine.Profiling { internal static class ModuleMarker { } }
namespace Unity.Profiling { internal static class ModuleMarker { } }
namespace Unity.Collections { internal static class ModuleMarker { } }
