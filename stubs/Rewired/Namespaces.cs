// Stand-in for the Rewired input library's attributes and the namespaces the game imports: not Rewired.
using System;

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionIdFieldInfo : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PlayerIdFieldInfo : Attribute
    {
        public string friendlyName;
    }
}

// The game names these namespaces in using directives only; a namespace exists for the compiler
// only when it holds a type.
namespace Rewired.Data { internal static class NamespaceMarker { } }
namespace Rewired.Data.Mapping { internal static class NamespaceMarker { } }
namespace Rewired.Data.Mapping.Extension { internal static class NamespaceMarker { } }
namespace Rewired.Platforms { internal static class NamespaceMarker { } }
namespace Rewired.UI { internal static class NamespaceMarker { } }
namespace Rewired.UI.ControlMapper { internal static class NamespaceMarker { } }
namespace Rewired.Utils { internal static class NamespaceMarker { } }
namespace Rewired.Utils.Classes.Data { internal static class NamespaceMarker { } }
namespace Rewired.ComponentControls { internal static class NamespaceMarker { } }
namespace Rewired.ComponentControls.Data { internal static class NamespaceMarker { } }
namespace Rewired.Examples { internal static class NamespaceMarker { } }
