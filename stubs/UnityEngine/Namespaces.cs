// Stand-in for the Unity namespaces src/ imports but uses nothing from: they only need to exist.
namespace UnityEngine.Animations { internal static class Present { } }
namespace UnityEngine.Rendering { internal static class Present { } }
namespace UnityEngine.Serialization { internal static class Present { } }
namespace UnityEngine.Assertions { internal static class Present { } }
