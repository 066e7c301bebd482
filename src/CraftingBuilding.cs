using UnityEngine;

namespace StrongerTogether
{
    /// <summary>
    /// A building that turns stored material into an item: a tool is equipped on the worker and
    /// uses up the building, while anything else goes into storage.
    /// </summary>
    public class CraftingBuilding : Interactable
    {
        [SerializeField]
        private ItemStack craftedItem;
        [SerializeField]
        private ItemStack requiredMaterial;

        private Storage storage;
        private bool isPaid;

        private void Awake()
        {
            OnComplete += (aiUnit) =>
            {
                if (craftedItem.item is ToolItem)
                {
                    // Equip on holder
                    aiUnit.GetComponent<Equipment>().EquipTool(craftedItem.item as ToolItem);

                    // Destroy instance
                    Destroy(gameObject);
                }
                else
                {
                    // Give item to storage
                    storage.AddItem(craftedItem.item, craftedItem.count);
                    isPaid = false;
                }
            };
        }

        private void Start()
        {
            storage = GameObject.FindGameObjectWithTag("Storage").GetComponent<Storage>();
        }

        public override bool CanInteract(ColonyUnitAI aiUnit)
        {
            if (storage == null) return false;

            bool hasMaterial = isPaid || storage.HasItem(requiredMaterial.item, requiredMaterial.count);
            // Only units with empty hands may craft here, so a tool is never replaced; the
            // material is taken when a unit first takes the task, and not again when a unit that
            // died returns it.
            bool hasEquipped = aiUnit.GetComponent<Equipment>().EquippedTool == null;

            if (hasMaterial && hasEquipped && !isPaid)
            {
                storage.RemoveItem(requiredMaterial.item, requiredMaterial.count);
                isPaid = true;
            }
            
            return hasMaterial && hasEquipped;
        }
    }
}
