/*
 * Bobs the object up and down between MinHeight and MaxHeight on a sine wave of game time, while
 * spinning it about its local Y axis.
 */
using UnityEngine;

namespace PSXShaderKit
{
    public class SpookyOrbFloat : MonoBehaviour
    {
        [SerializeField] private float MinHeight, MaxHeight, RotationSpeed;

        private void Update()
        {
            // The term (sin + 1) * 0.5 maps the sine to 0..1, so one full cycle lasts 2π / 0.65 ≈
            // 9.7 seconds.
            float newHeight = Mathf.Lerp(MinHeight, MaxHeight, (Mathf.Sin(Time.time * 0.65f) + 1) * 0.5f);

            transform.position = new Vector3(transform.position.x, newHeight, transform.position.z);

            transform.Rotate(new Vector3(0, RotationSpeed * Time.deltaTime, 0));
        }
    }
}
