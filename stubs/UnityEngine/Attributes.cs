// Stand-in for Unity's Inspector/serialization attributes (markers only).
using System;

namespace UnityEngine {
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute (string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute (string tooltip) { } }
    /// <summary>
    /// Unlike Unity's RangeAttribute, which keeps min and max as public fields, this stub drops
    /// them.
    /// </summary>
    public class RangeAttribute : Attribute { public RangeAttribute (float min, float max) { } }
    public class RequireComponent : Attribute { public RequireComponent (Type type) { } }
    public class CreateAssetMenuAttribute : Attribute {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
