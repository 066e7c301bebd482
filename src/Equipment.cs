/*
 * Holds the tool a unit carries and mirrors it on a sprite renderer: equipping sets and shows the
 * tool's sprite, removing hides it, and the hit sound depends on whether a tool is held.
 */
using UnityEngine;

namespace StrongerTogether
{
    public class Equipment : MonoBehaviour
    {
        [SerializeField] 
        private SpriteRenderer equipmentRenderer;
        [SerializeField]
        private ToolItem defaultTool;
        [SerializeField]
        private AudioCue noToolAttackCue;

        public ToolItem EquippedTool { get; private set; }

        private void Awake()
        {
            if (defaultTool != null) EquipTool(defaultTool);
            // Without a default tool the renderer is hidden, so an empty hand shows none of the
            // prefab's sprite.
            if (EquippedTool == null) equipmentRenderer.enabled = false;
        }

        public void EquipTool(ToolItem toolItem)
        {
            EquippedTool = toolItem;
            equipmentRenderer.sprite = EquippedTool.sprite;
            equipmentRenderer.enabled = true;
        }

        public void RemoveEquipped()
        {
            EquippedTool = null;
            equipmentRenderer.enabled = false;
        }

        public void PlayHitCue()
        {
            // A held tool plays its own attack cue; an empty hand falls back to noToolAttackCue.
            if (EquippedTool != null) AudioManager.PlayCue(EquippedTool.attackCue, transform.position);
            else AudioManager.PlayCue(noToolAttackCue, transform.position);
        }
    }
}
