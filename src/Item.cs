/*
 * Defines an item asset type with a sprite, creatable from the editor's asset menu.
 */
using UnityEngine;

namespace StrongerTogether
{
    [CreateAssetMenu(fileName = "Item", menuName = "Scriptable Objects/Item")]
    public class Item : ScriptableObject
    {
        public Sprite sprite;
    }
}
