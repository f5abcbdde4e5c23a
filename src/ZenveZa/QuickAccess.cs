using UnityEngine;

namespace ZenveZa.QuickAccess
{
    /// <summary>
    /// The player's plane: the object carrying the SgkPlayerController (null while there is none).
    /// </summary>
    public class Player
    {
        private static SgkPlayerController move;

        public static SgkPlayerController Move
        {
            get
            {
                if (move == null) move = Object.FindObjectOfType<SgkPlayerController>();
                return move;
            }
        }

        public static GameObject gameObject
        {
            get { return Move != null ? Move.gameObject : null; }
        }

        public static Transform transform
        {
            get { return Move != null ? Move.transform : null; }
        }
    }
}

// The same Player for scripts outside ZenveZa that write QuickAccess.Player.
namespace QuickAccess
{
    public class Player : ZenveZa.QuickAccess.Player
    {
    }
}
