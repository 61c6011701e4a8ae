using UnityEngine;

public class iPhoneXTopUIAdjustment : MonoBehaviour
{
    public float xAdjustment = -40f;

    // Start is called before the first frame update
    void Start()
    {
        // Shifts local x by xAdjustment, 40 units left by default, only when iPhoneX() returns
        // true.
        if(iPhoneX())
        {
            transform.localPosition += new Vector3(xAdjustment, 0f, 0f);
        }
    }
    
    bool iPhoneX()
    {
        return false;
    }
}
