/*
 * Reads the joystick names Unity reports when the component wakes, prints each one, and exposes
 * the array and the component through properties.
 */
using UnityEngine;

namespace Managers
{
    public class JoyStickManager : MonoBehaviour
    {
        private static JoyStickManager instance;
        private string[] connectedJoyPads;

        public static JoyStickManager Instance { get => instance; }
        public string[] ConnectedJoyPads { get => connectedJoyPads; set => connectedJoyPads = value; }

        private void Awake()
        {
            instance = this;
            // This is a single snapshot taken in Awake; pads connected later appear only if
            // ConnectedJoyPads is reassigned.
            connectedJoyPads = Input.GetJoystickNames();
            for (var i = 0; i < connectedJoyPads.Length; i++)
            {
                print(connectedJoyPads[i]);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
