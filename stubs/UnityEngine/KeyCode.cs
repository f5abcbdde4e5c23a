// Stand-in for UnityEngine.KeyCode (the keys the game reads, Unity's numbers).
namespace UnityEngine {
    public enum KeyCode {
        Backspace = 8, Escape = 27, Space = 32
    }
}
