/*
 * Shows a name picked at random from a list above an object, placing the UI Toolkit label each
 * frame at the object's world position plus offset, mapped to panel space through the main camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

namespace StrongerTogether
{
    public class DisplayNameHUD : MonoBehaviour
    {
        [SerializeField] 
        private Vector2 offset;
        [SerializeField]
        private List<string> names;

        private UIDocument uiDocument;
        private Label nameLabel;

        private void Awake()
        {
            uiDocument = GetComponent<UIDocument>();
            nameLabel = uiDocument.rootVisualElement.Q<Label>("display-name");
            // The int overload of Random.Range excludes its upper bound, so any entry can be
            // chosen.
            nameLabel.text = names[Random.Range(0, names.Count)];
        }

        private void Update()
        {
            Vector3 nameLabelPosition = (Vector2)transform.position + offset;
            nameLabel.transform.position = RuntimePanelUtils.CameraTransformWorldToPanel(nameLabel.panel, nameLabelPosition, Camera.main);
        }
    }
}
