/*
 * Moves the object across the horizontal plane every frame, driven by the Vertical and Horizontal
 * input axes and scaled by speed and frame time.
 */
using UnityEngine;

namespace PSXShaderKit
{
    public class PSXExample_CameraMovement : MonoBehaviour
    {
        public float speed = 0.5f;
        
        private void Start()
        {
            
        }
        
        private void Update()
        {
            // Move
            transform.position += new Vector3(transform.forward.x, 0f, transform.forward.z) * Input.GetAxis("Vertical") * speed * Time.deltaTime;
            // Zeroing Y keeps movement level, but the flattened vector is not renormalized, so
            // horizontal speed drops as the transform pitches up or down.
            transform.position += new Vector3(transform.right.x, 0f, transform.right.z) * Input.GetAxis("Horizontal") * speed * Time.deltaTime;
        }
    }
}
