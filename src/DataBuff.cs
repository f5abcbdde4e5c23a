/*
 * Holds shared buff settings in a ScriptableObject asset: durations, state icons and colors, and
 * one icon plus one value for each buff kind. The Vietnamese headers label the groups in the
 * inspector.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "DataProperty", menuName = "DataEntity/Create Data Buff", order = 1)]
public class DataBuff : ScriptableObject
{
    [Header("Thông số Buff")]
    public int timeSecondBuff;
    public int timeSecondWaitBuff;

    /// <summary>
    /// Odin draws this sprite as a 100 by 100 preview in the inspector, and the same holds for
    /// every sprite field in this file.
    /// </summary>
    [Sirenix.OdinInspector.InlineEditor(InlineEditorModes.SmallPreview, PreviewHeight = 100, PreviewWidth = 100)]
    public Sprite imgIconNotBuff;
    [Sirenix.OdinInspector.InlineEditor(InlineEditorModes.SmallPreview, PreviewHeight = 100, PreviewWidth = 100)]
    public Sprite imgBuffReady;
    [Sirenix.OdinInspector.InlineEditor(InlineEditorModes.SmallPreview, PreviewHeight = 100, PreviewWidth = 100)]
    public Sprite imgBuffNotReady;
    /// <summary>
    /// Going by their names, these two colors set the tint for the active state and for the waiting
    /// state.
    /// </summary>
    public Color colorActiveBuff;
    public Color colorWaitBuff;

    [Header("Nam châm")]
    [Sirenix.OdinInspector.InlineEditor(InlineEditorModes.SmallPreview, PreviewHeight = 100, PreviewWidth = 100)]
    public Sprite iconBuffMagnetic;
    /// <summary>
    /// This value is the range of the magnet buff.
    /// </summary>
    public int rangeBuffMagnetic;

    [Header("Tăng max đạn khi bắt đầu level")]
    [Sirenix.OdinInspector.InlineEditor(InlineEditorModes.SmallPreview, PreviewHeight = 100, PreviewWidth = 100)]
    public Sprite iconBuffMaxPowerDamage;
    /// <summary>
    /// Per its header, this value is the bullet power level granted at the start of a level.
    /// </summary>
    public int levelBuffMaxPowerDamage;

    [Header("Tăng thời gian buff shield")]
    [Sirenix.OdinInspector.InlineEditor(InlineEditorModes.SmallPreview, PreviewHeight = 100, PreviewWidth = 100)]
    public Sprite iconBuffUpDurationShield;
    /// <summary>
    /// Per its header, this value adds to the shield buff's duration.
    /// </summary>
    public int durationBuffShield;

    [Header("Tăng Gem theo hệ số. Kết thúc level")]
    [Sirenix.OdinInspector.InlineEditor(InlineEditorModes.SmallPreview, PreviewHeight = 100, PreviewWidth = 100)]
    public Sprite iconBuffDoubleGems;
    /// <summary>
    /// Per its header, this value is the gem coefficient applied when a level ends.
    /// </summary>
    public int numberBuffExtraGems;
}
