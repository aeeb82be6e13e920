/*
 * Wraps Unity's mouse-button queries so that ClearInput can make every one of them report false
 * for a short time. The static flag is cleared by the countdown in LateUpdate.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    static int ClearCounter = 0;
    static bool InputCleared = false;

    public static bool GetMouseButtonDown(int mouseButton)
    {
        if (InputCleared)
            return false;
        return Input.GetMouseButtonDown(mouseButton);
    }

    public static bool GetMouseButtonUp(int mouseButton)
    {
        if (InputCleared)
            return false;
        return Input.GetMouseButtonUp(mouseButton);
    }

    public static bool GetMouseButton(int mouseButton)
    {
        if (InputCleared)
            return false;
        return Input.GetMouseButton(mouseButton);
    }

    public static void ClearInput()
    {
        InputCleared = true;
        // Example: called during Update, that frame's LateUpdate drops the count to 1 and the next
        // frame's drops it to 0, so input stays blocked through the next frame's Update.
        ClearCounter = 2;
    }

    void LateUpdate()
    {
        if (ClearCounter > 0)
            ClearCounter--;
        if (ClearCounter <= 0 && InputCleared)
            InputCleared = false;
    }
}
