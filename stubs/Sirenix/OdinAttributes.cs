// Stand-in for Sirenix Odin Inspector attributes (editor-only markers, no runtime effect).
using System;

namespace Sirenix.OdinInspector {
    public enum InlineEditorModes { SmallPreview }
    public enum ButtonSizes { Small }
    public enum InfoMessageType { Info, Warning }
    public enum TitleAlignments { Left }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute {
        /// <summary>
        /// This stub ignores every argument and stores nothing. Odin's BoxGroupAttribute keeps the
        /// group name, the label flags and the order, and its inspector drawer reads them.
        /// </summary>
        public BoxGroupAttribute (string group, bool showLabel = true, bool centerLabel = false, float order = 0) { }
    }
    public class ToggleGroupAttribute : Attribute { public ToggleGroupAttribute (string toggleMemberName) { } }
    public class DisplayAsStringAttribute : Attribute { }
    public class LabelTextAttribute : Attribute { public LabelTextAttribute (string text) { } }
    public class HideLabelAttribute : Attribute { }
    public class InlineEditorAttribute : Attribute {
        public InlineEditorAttribute (InlineEditorModes mode) { }
        public float PreviewWidth { get; set; }
        public float PreviewHeight { get; set; }
    }
    public class ButtonAttribute : Attribute {
        public ButtonAttribute () { }
        public ButtonAttribute (ButtonSizes size) { }
    }
    public class ValueDropdownAttribute : Attribute { public ValueDropdownAttribute (string memberName) { } }
    public class ShowIfAttribute : Attribute { public ShowIfAttribute (string memberName, bool animate = true) { } }
    public class OnValueChangedAttribute : Attribute { public OnValueChangedAttribute (string methodName) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InfoBoxAttribute : Attribute {
        public InfoBoxAttribute (string message, InfoMessageType type = InfoMessageType.Info) { }
    }
    public class TableListAttribute : Attribute { }
    public class TableColumnWidthAttribute : Attribute { public TableColumnWidthAttribute (int width) { } }
    public class MinMaxSliderAttribute : Attribute { public MinMaxSliderAttribute (float min, float max) { } }
    public class EnumToggleButtonsAttribute : Attribute { }
    public class TitleAttribute : Attribute {
        public TitleAttribute (string title, string subtitle = null, TitleAlignments alignment = TitleAlignments.Left,
            bool horizontalLine = true, bool bold = true) { }
    }
}
