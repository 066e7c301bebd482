/*
 * Tool item asset naming the resource type it harvests, its damage and its attack cue.
 */
using UnityEngine;

namespace StrongerTogether
{
    [CreateAssetMenu(fileName = "ToolItem", menuName = "Scriptable Objects/Tool Item")]
    public class ToolItem : Item
    {
        public ResourceType resourceType;
        public int damage = 1;

        public AudioCue attackCue;
    }
}
