/*
 * Drives the game HUD. At Awake it builds one info entry per blueprint prefab, showing a key hint,
 * icon and material cost. Every frame it refreshes the colony unit count and XP bar from
 * ColonyManager, and it rebuilds the resource list from the storage inventory. TriggerVictory
 * reveals the victory title.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

namespace StrongerTogether
{
    public class HUDController : MonoBehaviour
    {
        [SerializeField] 
        private VisualTreeAsset resourceStack;
        [SerializeField]
        private VisualTreeAsset blueprintInfo;
        [SerializeField, Space]
        private List<BlueprintController> blueprintPrefabs;
        
        // Refs
        private UIDocument uiDocument;
        private ColonyManager colonyManager;
        private ProgressBar colonyUnitsProgressBar;
        private ScrollView resourceListScrollView;
        private ScrollView blueprintScrollView;
        private Storage storage;

        private void Awake()
        {
            uiDocument = GetComponent<UIDocument>();
            colonyManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ColonyManager>();
            colonyUnitsProgressBar = uiDocument.rootVisualElement.Q<ProgressBar>("colony-units-progress-bar");
            resourceListScrollView = uiDocument.rootVisualElement.Q<ScrollView>("resource-list-scroll-view");
            blueprintScrollView = uiDocument.rootVisualElement.Q<ScrollView>("blueprint-scroll-view");

            // The entries are built once, since they read only prefab data that does not change
            // while the game runs.
            SetupBlueprintInfo();
        }

        private void Start()
        {
            // Start runs before the first Update, so storage is set before UpdateResourceList
            // reads it.
            storage = GameObject.FindGameObjectWithTag("Storage").GetComponent<Storage>();
        }

        private void Update()
        {
            UpdateColonyProgressBar();
            UpdateResourceList();
        }

        public void TriggerVictory()
        {
            uiDocument.rootVisualElement.Q<Label>("victory-title").visible = true;
        }
        
        private void SetupBlueprintInfo()
        {
            // The numbers follow the order of blueprintPrefabs, so the first prefab reads Press 1.
            int keyNumber = 1;
            foreach (BlueprintController blueprintPrefab in blueprintPrefabs)
            {
                VisualElement infoElement = blueprintInfo.CloneTree();
                
                // Add instructions
                infoElement.Q<Label>("instructions-label").text = $"Press {keyNumber} to place\n{blueprintPrefab.DisplayName}";
                keyNumber++;
                
                // Add icon
                infoElement.Q<VisualElement>("blueprint-image").style.backgroundImage = new StyleBackground(blueprintPrefab.Icon);
                
                // Add materials
                infoElement.Q<Label>("materials-label").text = $"{blueprintPrefab.Material.item.name} {blueprintPrefab.Material.count}x";
                
                // Add to scroll view
                blueprintScrollView.Add(infoElement);
            }
        }
        
        private void UpdateColonyProgressBar()
        {
            colonyUnitsProgressBar.title = $"Colony Units: {colonyManager.ColonyUnitCount}";
            // The cast avoids integer division. At 45 XP of 100 the value is 0.45, where integer
            // division would give 0.
            colonyUnitsProgressBar.value = colonyManager.CurrentXP / (float)colonyManager.MaxXP;
        }

        private void UpdateResourceList()
        {
            // The list is cleared and rebuilt every frame, so it always shows current counts and
            // drops empty stacks.
            resourceListScrollView.Clear();

            foreach (ItemStack itemStack in storage.inventory)
            {
                VisualElement resourceStackElement = resourceStack.CloneTree();
                // The label uses the item asset's name.
                resourceStackElement.Q<Label>("label").text = $"{itemStack.item.name} {itemStack.count}x";
                resourceListScrollView.Add(resourceStackElement);
            }
        }
    }
}
