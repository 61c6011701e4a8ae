/*
 * Spins the RectTransform about z by rotatingSpeed degrees per second; a negative speed turns it
 * the other way.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotatingImage : MonoBehaviour
{
    public float rotatingSpeed = 1f;

    RectTransform rectTransform;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        rectTransform.Rotate(new Vector3(0, 0, Time.deltaTime * rotatingSpeed));
    }
}
