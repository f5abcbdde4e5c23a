// Enums formatted by ZeroFormatter.DynamicObjectSegments; each underlying type is the one its formatter writes.
public enum MyGlobal
{
    /// <summary>
    /// MyGlobal sits in the global namespace, outside Sandbox.Shared, with int members 0 and 1.
    /// </summary>
    A,
    B
}

namespace Sandbox.Shared
{
    public enum StandardEnum
    {
        A,
        B
    }

    /// <summary>
    /// InnerClassA.InnerEnum and InnerClassB.InnerEnum are separate types with the same members;
    /// only the class around each tells them apart.
    /// </summary>
    public class InnerClassA
    {
        public enum InnerEnum
        {
            A,
            B
        }
    }

    public class InnerClassB
    {
        public enum InnerEnum
        {
            A,
            B
        }
    }

    public enum OutSideEnum
    {
        A,
        B
    }

    public enum InsideEnum
    {
        A,
        B
    }

    /// <summary>
    /// The sbyte base keeps Sex to one signed byte: Male is 0, Female is 1.
    /// </summary>
    public enum Sex : sbyte
    {
        Male,
        Female
    }

    public enum CharacterType
    {
        A,
        B
    }
}

namespace Sandbox.Shared.Bar
{
    public enum MogeMoge
    {
        A,
        B
    }

    public enum MogeMoge2
    {
        A,
        B
    }
}
