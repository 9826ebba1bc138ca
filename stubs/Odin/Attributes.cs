// Stand-in for Odin Inspector (Sirenix.OdinInspector): the inspector attributes that the game puts on its data.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All)] public class ShowInInspectorAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class ReadOnlyAttribute : Attribute { }
}
