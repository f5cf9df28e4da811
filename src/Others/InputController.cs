/*
 * Turns a device, a controller index and a logical input name into a CrossPlatformInputManager
 * query, so callers can ask for "Horizontal" or "Sprint" without knowing which device drives the
 * player. Keyboard queries pass the name through unchanged. Any other device prefixes the name
 * with JoyStickOne for id 0 or JoyStickTwo for id 1. The three static query methods share no state
 * and never touch the instance, so they work whether or not Awake has run. The Instance property
 * holds whichever component last ran Awake or was assigned.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace Others
{
    //This class controls either keyboard input or joystick input.
    public class InputController : MonoBehaviour
    {
        private static InputController instance;

        public static InputController Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        /// <summary>
        /// Each Awake overwrites the static reference, so with several of these components in a
        /// scene the last one to wake is the one Instance returns.
        /// </summary>
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// For a non-keyboard device only "Horizontal" and "Vertical" are mapped; for example id 1
        /// with axis "Vertical" reads "JoyStickTwoVertical".
        /// </summary>
        public static float GetAxis(Enums.ControllingDevice device, int id, string axis)
        {
            if(device == Enums.ControllingDevice.keyboard)
            {
                return CrossPlatformInputManager.GetAxis(axis);
            }
            else
            {
                // Ids other than 0 and 1, and axis names other than the two mapped ones, fall
                // through every branch to the final return.
                if(id == 0)
                {
                    if(axis == "Horizontal")
                    {
                        return CrossPlatformInputManager.GetAxis("JoyStickOneHorizontal");
                    }
                    else if(axis == "Vertical")
                    {
                        return CrossPlatformInputManager.GetAxis("JoyStickOneVertical");
                    }
                }
                else if(id == 1)
                {
                    if (axis == "Horizontal")
                    {
                        return CrossPlatformInputManager.GetAxis("JoyStickTwoHorizontal");
                    }
                    else if (axis == "Vertical")
                    {
                        return CrossPlatformInputManager.GetAxis("JoyStickTwoVertical");
                    }
                }
            }
            // Zero is returned instead of an error for any device, id and axis combination the
            // mapping does not cover.
            return 0.0f;
        }

        /// <summary>
        /// Held-state query: for joysticks, "Shoot/Tackle", "Pass/Press" and "Sprint" map to their
        /// JoyStickOne or JoyStickTwo names, e.g. id 0 with "Sprint" reads "JoyStickOneSprint"; any
        /// other combination returns false.
        /// </summary>
        public static bool GetButton(Enums.ControllingDevice device, int id, string button)
        {
            if (device == Enums.ControllingDevice.keyboard)
            {
                return CrossPlatformInputManager.GetButton(button);
            }
            else
            {
                if (id == 0)
                {
                    if (button == "Shoot/Tackle")
                    {
                        return CrossPlatformInputManager.GetButton("JoyStickOneShoot/Tackle");
                    }
                    else if (button == "Pass/Press")
                    {
                        return CrossPlatformInputManager.GetButton("JoyStickOnePass/Press");
                    }
                    else if (button == "Sprint")
                    {
                        return CrossPlatformInputManager.GetButton("JoyStickOneSprint");
                    }
                }
                else if (id == 1)
                {
                    if (button == "Shoot/Tackle")
                    {
                        return CrossPlatformInputManager.GetButton("JoyStickTwoShoot/Tackle");
                    }
                    else if (button == "Pass/Press")
                    {
                        return CrossPlatformInputManager.GetButton("JoyStickTwoPass/Press");
                    }
                    else if (button == "Sprint")
                    {
                        return CrossPlatformInputManager.GetButton("JoyStickTwoSprint");
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pressed-this-frame query; for joysticks only "Shoot/Tackle" and "Pass/Press" are mapped,
        /// so "Sprint" or any other name returns false here, even though GetButton maps Sprint.
        /// </summary>
        public static bool GetButtonDown(Enums.ControllingDevice device, int id, string button)
        {
            if (device == Enums.ControllingDevice.keyboard)
            {
                return CrossPlatformInputManager.GetButtonDown(button);
            }
            else
            {
                if (id == 0)
                {
                    if (button == "Shoot/Tackle")
                    {
                        return CrossPlatformInputManager.GetButtonDown("JoyStickOneShoot/Tackle");
                    }
                    else if (button == "Pass/Press")
                    {
                        return CrossPlatformInputManager.GetButtonDown("JoyStickOnePass/Press");
                    }
                }
                else if (id == 1)
                {
                    if (button == "Shoot/Tackle")
                    {
                        return CrossPlatformInputManager.GetButtonDown("JoyStickTwoShoot/Tackle");
                    }
                    else if (button == "Pass/Press")
                    {
                        return CrossPlatformInputManager.GetButtonDown("JoyStickTwoPass/Press");
                    }
                }
            }
            return false;
        }
    }
}
