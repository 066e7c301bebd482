/*
 * Base class for anything workers can be sent to. Selecting it attaches a marker and queues it in
 * the ColonyManager backlog. Each Interact adds one unit of progress. On reaching targetProgress
 * it fires OnComplete with the acting unit, clears the selection and awards XP to the colony
 * through that unit. Subclasses decide who may work on it through CanInteract and react via
 * OnComplete and OnInteract.
 */
using System;
using UnityEngine;

namespace StrongerTogether
{
    public abstract class Interactable : MonoBehaviour
    {
        [SerializeField] 
        private int targetProgress = 10;
        [SerializeField] 
        private int xpOnComplete = 5;
        [SerializeField] 
        private bool isSelectable = true;
        
        protected Action<ColonyUnitAI> OnComplete;
        protected Action OnInteract;
        public bool IsSelected { get; private set; }
        
        protected int progress;
        protected ColonyManager colonyManager;
        private GameObject selectionInstance;
        
        private void Start()
        {
            colonyManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ColonyManager>();
        }

        /// <summary>
        /// Select 
        /// </summary>
        public void Select(GameObject selectionPrefab)
        {
            if (!isSelectable) return;
            
            if (!IsSelected)
            {
                IsSelected = true;
                
                // The marker is parented to this object, so it moves and is destroyed along with
                // it.
                selectionInstance = Instantiate(selectionPrefab, transform);
                
                GameObject.FindGameObjectWithTag("GameManager").GetComponent<ColonyManager>().AddInteractable(this);
            }
        }
        
        /// <summary>
        /// Deselect interactable instance
        /// </summary>
        public void Deselect()
        {
            if (!isSelectable) return;
            if (!IsSelected) return;
            // Deselecting only works while the task is still queued. Once a unit has pulled it,
            // the selection and progress stay.
            if (!GameObject.FindGameObjectWithTag("GameManager").GetComponent<ColonyManager>().BacklogInteractable.Contains(this)) return;

            IsSelected = false;
                
            Destroy(selectionInstance);
                
            GameObject.FindGameObjectWithTag("GameManager").GetComponent<ColonyManager>().RemoveInteractable(this);
        }
        
        /// <summary>
        ///  Validation for interaction actions
        /// </summary>
        public abstract bool CanInteract(ColonyUnitAI aiUnit);
            
        /// <summary>
        /// Trigger the interaction action
        /// </summary>
        public void Interact(ColonyUnitAI aiUnit)
        {
            progress++;

            // With targetProgress 10, the tenth call completes the task. Because the test is >=, a
            // later call would fire completion again; ColonyUnitAI avoids this by dropping a task
            // once IsComplete is true.
            if (progress >= targetProgress)
            {
                // Handlers may call Destroy, but Unity defers destruction to the end of the frame,
                // so the lines below still run.
                OnComplete?.Invoke(aiUnit);
                IsSelected = false;
                if(selectionInstance != null) Destroy(selectionInstance);
            
                aiUnit.OnTaskComplete(xpOnComplete);
            }

            // OnInteract fires on every hit, including the one that completes the task.
            OnInteract?.Invoke();
        }

        public bool IsComplete()
        {
            return progress >= targetProgress;
        }
    }
}
