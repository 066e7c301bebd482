/*
 * Defines the resource kinds and a breakable resource. When its interaction completes, it adds its
 * drop to the Storage-tagged inventory, plays a break cue, tells its spawner so a replacement can
 * be scheduled, and destroys itself. Fragile resources need no tool; the others need the unit's
 * equipped tool to match the resource type.
 */
using UnityEngine;

namespace StrongerTogether {
    public enum ResourceType {
        Fragile,
        Stone,
        Wood,
        Animal
    }

    public class ResourceController : Interactable
    {
        [SerializeField] private ResourceType resourceType;
        [SerializeField] private ItemStack resourceDrop;

        [SerializeField] private AudioCue breakCue;

        public ResourceSpawner parentSpawner { get; set; }

        private void Awake()
        {
            OnComplete += (_) =>
            {
                GameObject.FindGameObjectWithTag("Storage").GetComponent<Storage>().AddItem(resourceDrop.item, resourceDrop.count);
                AudioManager.PlayCue(breakCue, transform.position);
                // parentSpawner is set by ResourceSpawner.AttemptPlace, so a resource placed some
                // other way leaves it unset here.
                parentSpawner.ResourceDestroyed(transform.position);
                Destroy(gameObject);
            };
        }

        public override bool CanInteract(ColonyUnitAI aiUnit)
        {
            if (resourceType == ResourceType.Fragile)
            {
                return true; // resource requires no tool
            }

            if (aiUnit.TryGetComponent(out Equipment equipment))
            {
                if (equipment.EquippedTool != null && equipment.EquippedTool.resourceType == resourceType)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
