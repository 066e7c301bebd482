/*
 * Triggers the victory display on the main camera's HUD when started.
 */
using UnityEngine;

namespace StrongerTogether {
    public class Victory : MonoBehaviour
    {
        private void Start()
        {
            Camera.main.GetComponent<HUDController>().TriggerVictory();
        }
    }
}
