using UnityEngine;
using UnityEngine.UI;

public class ScalingImage : MonoBehaviour
{
    float startedRandomTime;

    // Start is called before the first frame update
    void Start()
    {
        // A random phase between 0 and pi keeps instances out of step; the scale swings between
        // 0.9 and 1.1.
        startedRandomTime = Random.Range(0, Mathf.PI * 100f) / 100f;
    }

    // Update is called once per frame
    void Update()
    {
        transform.localScale = Vector3.one * 1f * (1f + 0.1f * Mathf.Sin(Time.time - startedRandomTime));
    }
}
