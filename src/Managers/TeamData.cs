using Others.Enums;

namespace Managers
{
    // simple structure that holds the data for the user who is controlling a given team
    // the data that is stored here is:
    // a.) whether or not the team this class is attached to is being controlled by an active player
    // b.) the device that the player is using to control the team
    public struct TeamData
    {
        /// <summary>
        /// Not marked Serializable, so Unity neither saves nor shows it; default means not user
        /// controlled.
        /// </summary>
        public bool isUserControlled;
        public ControllingDevice controllingDevice;
        public int controllingJoyStick;
    };
}
