/*
 * Reads pointer input from the first touch on iPhone and Android, and from mouse button 0 on other
 * platforms. Each query checks the platform first and then reads the matching Unity input API.
 */
using UnityEngine;

namespace Coma.Utility
{
    public static class SBInput
    {
        public static bool isMobile()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
        }

          public static bool IsTouch()
        {
               if (isMobile())
               {
                    // Canceled is the only phase not counted, so a touch also counts in the frame
                    // it ends.
                    return (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Stationary));
               }
               // Held or released this frame, matching the Ended case on touch.
               return Input.GetMouseButton(0) || Input.GetMouseButtonUp(0);
        }

          public static bool IsTouchEnded()
        {
               if (isMobile())
               {
                    return (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended);
               }
               return Input.GetMouseButtonUp(0);
        }

          public static Vector3 GetTouchPoint()
        {
               if (isMobile())
               {
                    // On mobile this needs at least one active touch, since GetTouch(0) is read
                    // without checking touchCount. The Vector2 position becomes a Vector3 with z
                    // 0.
                    return Input.GetTouch(0).position;
               }
               return Input.mousePosition;
        }
    }
}
