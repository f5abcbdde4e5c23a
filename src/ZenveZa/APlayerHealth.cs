/*
 * Abstract MonoBehaviour base whose only shared state is playerCanTakeDamage, true by default.
 */
using UnityEngine;

namespace ZenveZa
{
    public abstract class APlayerHealth : MonoBehaviour
    {
        public bool playerCanTakeDamage = true;
    }
}
