// Stands in for the Unity namespaces that the code only imports (nothing in them is used): each holds one
// internal marker, as a namespace with no type does not reach another assembly.
namespace UnityEngine.UI { internal static class Imported { } }
namespace UnityEngine.Events { internal static class Imported { } }
namespace UnityEngine.EventSystems { internal static class Imported { } }
namespace UnityEngine.SceneManagement { internal static class Imported { } }
namespace UnityEngine.Assertions { internal static class Imported { } }
namespace UnityEngine.Analytics { internal static class Imported { } }
namespace Unity { internal static class Imported { } }
