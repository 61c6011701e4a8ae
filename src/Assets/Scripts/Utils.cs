using System;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Utils
{
    private const string SHROUD_TAG = "Shroud";

    public static Color colorWhite = new Color(1f, 1f, 1f);
    public static Color colorRed = new Color(1f, 0.32f, 0.41f);
    public static Color colorBlue = new Color(0.28f, 0.76f, 0.98f);
    public static Color colorGreen = new Color(0.4f, 0.98f, 0.42f);
    public static Color colorPurple = new Color(0.98f, 0.43f, 0.98f);
    public static Color colorYellow = new Color(1f, 1f, 0.48f);
    public static Color colorOrange = new Color(1f, 0.7f, 0.2f);

    public readonly static List<string> listCountryCodes = new List<string>() { "BE", "BG", "CZ", "DK", "DE", "EE", "IE", "EL", "ES", "FR", "HR", "IT", "CY", "LV", "LT", "LU", "HU", "MT", "NL", "AT", "PL", "PT", "RO", "SI", "SK", "FI", "SE", "UK", "GR", "GB" };

    /// <summary>
    /// Shared by both pointer checks so no list is allocated per call. Each call clears it first,
    /// so its contents hold only until the next call.
    /// </summary>
    private static List<RaycastResult> raycastResults = new List<RaycastResult>();

    /// <summary>
    /// 현재 화면 방향이 가로놀이인지 반환한다. (정방형은 세로로 간주)
    /// </summary>
    public static bool IsLandscape()
    {
        // The device orientation counts first: a device held in landscape returns true even when
        // the width does not exceed the height.
        if (
            Input.deviceOrientation == DeviceOrientation.LandscapeLeft || 
            Input.deviceOrientation == DeviceOrientation.LandscapeRight ||
            Screen.width > Screen.height
        )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 현재 IsPointerOverUI 반환. 마우스가 UI위에 있을 경우 true 그 외 false
    /// </summary>
    public static bool IsPointerOverUI()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        raycastResults.Clear();     // NOTE : 이 함수의 경우 ref return 할 수 없으니까 그부분에서 최적화가 약간 안될 수 있는데 그부분은 생각해보기.
        EventSystem.current.RaycastAll(eventData, raycastResults);  // NOTE : 네이티브 콜이라 고성능 최적화 등 별도 조치 없이 범용으로 쓰고 있는데 차후 최적화에서 문제가 발생할 경우 고려가 필요.

        // Any raycast hit counts, whatever raycaster produced it.
        return raycastResults.Count > 0;
    }

    /// <summary>
    /// 현재 UI 위에 마우스가 존재하는지를 리턴한다.
    /// </summary>
    public static bool IsPointerOverShroud()
    {
        bool isShroudTag = false;
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        raycastResults.Clear();     // NOTE : 이 함수의 경우 ref return 할 수 없으니까 그부분에서 최적화가 약간 안될 수 있는데 그부분은 생각해보기.
        EventSystem.current.RaycastAll(eventData, raycastResults);  // NOTE : 네이티브 콜이라 고성능 최적화 등 별도 조치 없이 범용으로 쓰고 있는데 차후 최적화에서 문제가 발생할 경우 고려가 필요.

        foreach (RaycastResult raycastResult in raycastResults)
        {
            // The assignment keeps the last comparison, so the result is true only when the loop
            // broke on a Shroud hit, and false when nothing was hit.
            if (isShroudTag = (raycastResult.gameObject.tag == SHROUD_TAG))
            {
                break;
            }
        }

        return isShroudTag;
    }

    /// <summary>
    /// 네이티브API를 지원하는지 리턴함.
    /// </summary>
    public static bool SupportsNativeReview() {
        bool supported = false;

        return supported;
    }

    /// <summary>
    /// 문자열을 MD5 해쉬값으로 변환합니다.
    /// </summary>
    public static string Md5Sum(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // encrypt bytes
        using System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the encrypted bytes back to a string (base 16)
        string hashString = string.Empty;

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two lowercase hex digits. For example, 10 gives "0a", so the 16
            // bytes of MD5 make 32 characters.
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }

    /// <summary>
    /// t is not clamped, so values outside 0..1 extrapolate. At t = 0.5 the result is 0.25*p0 +
    /// 0.5*p1 + 0.25*p2.
    /// </summary>
    public static Vector3 CalculateQuadraticBezierPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        // B(t) = (1-t)^2 * p_0 + 2 * t * (1-t) * p_1 + t^2 * p_2, 0 < t < 1
        float u = 1 - t;
        Vector3 point = u * u * p0;
        point += 2 * u * t * p1;
        point += t * t * p2;
        return point;
    }

    /// <summary>
    /// At t = 0.5 the four points are weighted 1/8, 3/8, 3/8 and 1/8.
    /// </summary>
    public static Vector3 CalculateCubicBezierPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        // B(t) = (1-t)^3 * P_0 + 3 * (1-t)^2 * t * P_1 + 3 * (1-t) * t^2 * P_2 + t^3 * P_3
        float u = 1 - t;

        // (1-t)^3 * P_0
        Vector3 point = u * u * u * p0;
        // 3 * (1-t)^2 * t * P_1
        point += 3 * u * u * t * p1;
        // 3 * (1-t) * t^2 * P_2
        point += 3 * u * t * t * p2;
        // + t^3 * P_3
        point += t * t * t * p3;
        return point;
    }

    /// <summary>
    /// De Casteljau's algorithm: each pass replaces point i with the blend of i and i+1, so after
    /// Count-1 passes cLi[0] holds the curve point. Null, empty or single-point input returns
    /// Vector3.zero. Three points give the same result as the quadratic version.
    /// </summary>
    public static Vector3 CalculateHigherOrderBezierPoint(ICollection<Vector3> coords, float t)
    {
        Vector3 point = Vector3.zero;

        if (coords != null)
        {
            if (coords.Count > 1)
            {
                float u = 1 - t;

                // Work on a copy so the caller's collection is left unchanged.
                var cLi = new List<Vector3>(coords);
                for (int count = cLi.Count; count > 1; count--)
                {
                    for (int i = 0; i < count - 1; i++)
                    {
                        cLi[i] = u * cLi[i] + t * cLi[i + 1];
                    }
                }

                point = cLi[0];
            }
        }
        return point;
    }

    /// <summary>
    /// Any other colour value falls back to white.
    /// </summary>
    public static Color GetElementColor(ElementColor elementColor)
    {
        if (elementColor == ElementColor.RED)
        {
            return Utils.colorRed;
        }
        else if (elementColor == ElementColor.BLUE)
        {
            return Utils.colorBlue;
        }
        else if (elementColor == ElementColor.GREEN)
        {
            return Utils.colorGreen;
        }
        else if (elementColor == ElementColor.PURPLE)
        {
            return Utils.colorPurple;
        }
        else if (elementColor == ElementColor.YELLOW)
        {
            return Utils.colorYellow;
        }
        else if (elementColor == ElementColor.ORANGE)
        {
            return Utils.colorOrange;
        }

        // NOTE : element는 변화가 없나?
        return Utils.colorWhite;
    }
}
