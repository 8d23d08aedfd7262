using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace UnityStandardAssets.SceneUtils
{
    public class PlaceTargetWithMouse : MonoBehaviour
    {
        public GameObject setTargetOn;              // Object to inform if needed.
        public float surfaceOffset = 1.5f; 			// Apply some offset in case you raycast something like the ground.

        /// <summary>
        /// Acts only on the frame the left button goes down.
        /// </summary>
        private void Update()
        {
            if (!Input.GetMouseButtonDown(0))
            {
                return;
            }

            // find out where the raycast meets with a collider
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // No Hit -> no object.
            if (!Physics.Raycast(ray, out hit))
            {
                return;
            }
            // Pushed off the surface along its normal, so on flat ground it sits 1.5 units above
            // the hit point.
            transform.position = hit.point + hit.normal*surfaceOffset;

            // Just in case you want to inform someone about the objects new position.
            if (setTargetOn != null)
            {
                // By default SendMessage logs an error if no component on the target has
                // SetTarget.
                setTargetOn.SendMessage("SetTarget", transform);   
            }
        }
    }
}
